using System.Text;

// Native memory and strings for the tests, made through the host's calls as the host makes them.
internal static unsafe class Native
{
	internal static T* New<T>(uint size) where T : unmanaged
	{
		return (T*)Module1.@new(size);
	}

	internal static std.wstring* Text(std.wstring* s, string text)
	{
		fixed (char* p = text)
		{
			return Module1.wf(s, p);
		}
	}

	internal static string Read(std.wstring* s)
	{
		return new string(Module1.wm(s));
	}

	internal static byte[] Record(string xml)
	{
		return Encoding.UTF8.GetBytes(xml);
	}
}
