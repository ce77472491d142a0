using System;
using System.IO;

// The host's part: reads a head record, builds the loader for an I/O handler, prints the scale.
internal static unsafe class Program
{
	private static void Main(string[] args)
	{
		byte[] record = File.ReadAllBytes(args[0]);
		LPIOHANDLER__* handler = (LPIOHANDLER__*)Module1.calloc(1u, 64u);
		CLoadGarnetTIF* loader = (CLoadGarnetTIF*)Module1.@new(100u);
		fixed (byte* data = record)
		{
			Module1.Construct(loader, handler, data, (uint)record.Length);
		}
		Console.WriteLine("scale: " + Module1.GetScale(loader));
		Console.WriteLine("last result: " + Module1.iohGetLastError(handler));
		Module1.Destroy(loader);
		Module1.delete(loader);
		Module1.free(handler);
	}
}
