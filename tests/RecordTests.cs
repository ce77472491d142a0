/*
 * Checks the record path from end to end. XML text is turned into bytes, handed to the native
 * constructors, and read back through the accessors and the GC handles. Loader builds a head
 * record from a template with a chosen pixel size and objective. It formats them with the
 * invariant culture, so 0.1 is written with a dot, as XmlSerializer expects. The tests then cover
 * the release of each record kind, the handle holders, the mapping from objective to scale, and
 * where results are reported.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class RecordTests
{
	/// <summary>
	/// The {0} and {1} slots take the pixel size and the objective. The other values are fixed so
	/// that the corrections test can compare them.
	/// </summary>
	private const string Head = "<GarnetHead><RGBCorrectionValue><RedCorrection>12</RedCorrection><GreenCorrection>-3</GreenCorrection><BlueCorrection>7</BlueCorrection></RGBCorrectionValue>"
		+ "<LevelCorrectionValue><bEffect>true</bEffect><dInGamma>1.2</dInGamma><lInHighLight>250</lInHighLight><lInShadow>5</lInShadow><lOutHighLight>240</lOutHighLight><lOutShadow>10</lOutShadow></LevelCorrectionValue>"
		+ "<PixelSize>{0}</PixelSize><Objective>{1}</Objective></GarnetHead>";

	private static CLoadGarnetTIF* Loader(LPIOHANDLER__* handler, double pixelSize, int objective)
	{
		byte[] record = Native.Record(string.Format(System.Globalization.CultureInfo.InvariantCulture, Head, pixelSize, objective));
		fixed (byte* data = record)
		{
			return Module1.Construct(Native.New<CLoadGarnetTIF>(100u), handler, data, (uint)record.Length);
		}
	}

	[Fact]
	public void AcquisitionGivesItsStagePosition()
	{
		byte[] record = Native.Record("<GarnetAcquisition><XYStagePositionValue><X>120</X><Y>-45</Y></XYStagePositionValue></GarnetAcquisition>");
		int acquisition;
		fixed (byte* data = record)
		{
			// The returned CGarnetAcquisition address is kept as an int, so Release can take its
			// address and zero it.
			acquisition = (int)Module1.Construct(Native.New<CGarnetAcquisition>(4u), data, (uint)record.Length);
		}
		CPosition* position = Module1.GetXYStagePosition((CGarnetAcquisition.CImpl*)*(int*)acquisition, Native.New<CPosition>(16u));
		Assert.Equal(120L, Module1.GetX(position));
		Assert.Equal(-45L, Module1.GetY(position));
		Module1.Release((CGarnetAcquisition**)&acquisition);
		Assert.Equal(0, acquisition);
		// A second Release, after the first has zeroed the word, must leave it 0 without failing.
		Module1.Release((CGarnetAcquisition**)&acquisition);
		Assert.Equal(0, acquisition);
	}

	[Fact]
	public void HeadGivesItsCorrections()
	{
		CLoadGarnetTIF* loader = Loader(null, 0.1, 0);
		// Follows the loader's word at 96 to the CGarnetHead, and that head's first word to the
		// CImpl: the same two steps GetHeadRecord takes.
		CGarnetHead.CImpl* head = (CGarnetHead.CImpl*)*(int*)*(int*)((IntPtr)loader + 96);
		CRGBCorrection* rgb = Module1.GetRGBCorrection(head, Native.New<CRGBCorrection>(6u));
		Assert.Equal(new short[] { 12, -3, 7 }, new[] { Module1.GetRedCorrection(rgb), Module1.GetGreenCorrection(rgb), Module1.GetBlueCorrection(rgb) });
		CGACAMLuminance* level = Module1.GetLevelCorrection(head, Native.New<CGACAMLuminance>(32u));
		Assert.True(Module1.GetEffect(level));
		Assert.Equal(1.2, Module1.GetInGamma(level));
		Assert.Equal(new[] { 250, 5, 240, 10 }, new[] { Module1.GetInHighLight(level), Module1.GetInShadow(level), Module1.GetOutHighLight(level), Module1.GetOutShadow(level) });
		Module1.Destroy(loader);
		Assert.Equal(0, *(int*)((IntPtr)loader + 96));
	}

	[Fact]
	public void TiledAndTimeLapseRecordsAreBuiltAndReleased()
	{
		byte[] tiled = Native.Record("<TiledImageAcquisition />");
		byte[] timeLapse = Native.Record("<TimeLapseAcquisition />");
		int tiledImage, lapse;
		fixed (byte* data = tiled)
		{
			tiledImage = (int)Module1.Construct(Native.New<CTiledImageAcquisition>(4u), data, (uint)tiled.Length);
		}
		fixed (byte* data = timeLapse)
		{
			lapse = (int)Module1.Construct(Native.New<CTimeLapseAcquisition>(4u), data, (uint)timeLapse.Length);
		}
		Assert.IsType<garnet.TiledImageAcquisition>(GCHandle.FromIntPtr((IntPtr)(*(int*)*(int*)tiledImage)).Target);
		Assert.IsType<garnet.TimeLapseAcquisition>(GCHandle.FromIntPtr((IntPtr)(*(int*)*(int*)lapse)).Target);
		Module1.Release((CTiledImageAcquisition**)&tiledImage);
		Module1.Release((CTimeLapseAcquisition**)&lapse);
		Assert.Equal(0, tiledImage);
		Assert.Equal(0, lapse);
	}

	[Fact]
	public void HandleHoldersFreeTheirHandle()
	{
		int* holder = Native.New<int>(4u);
		// Each holder type gets a fresh handle in the same 4-byte word, and each Destroy must
		// leave the word 0.
		Action<IntPtr>[] releases = { t => Module1.Destroy((x*)t), t => Module1.Destroy((ar*)t), t => Module1.Destroy((bn*)t), t => Module1.Destroy((bo*)t), t => Module1.Destroy((bp*)t) };
		foreach (Action<IntPtr> release in releases)
		{
			*holder = (int)(IntPtr)GCHandle.Alloc(new object());
			release((IntPtr)holder);
			Assert.Equal(0, *holder);
		}
	}

	/// <summary>
	/// The pixel size stays 0.1 and only the objective varies. Objective 99, outside the enum,
	/// gives the same 4.0 as objective 1.
	/// </summary>
	[Theory]
	[InlineData(0, 1.0)]
	[InlineData(1, 4.0)]
	[InlineData(3, 6.0)]
	[InlineData(99, 4.0)]
	public void ScaleFollowsTheObjective(int objective, double scale)
	{
		CLoadGarnetTIF* loader = Loader(null, 0.1, objective);
		Assert.Equal(scale, Module1.GetScale(loader), 12);
		Module1.Destroy(loader);
	}

	[Fact]
	public void ScaleOfAnUnsetPixelSizeIsTheLargestDouble()
	{
		// A pixel size of 5E-08 with objective 1 is expected to give double.MaxValue.
		CLoadGarnetTIF* loader = Loader(null, 5E-08, 1);
		Assert.Equal(double.MaxValue, Module1.GetScale(loader));
		Module1.Destroy(loader);
	}

	[Fact]
	public void ResultGoesToTheHandler()
	{
		// calloc zeroes the handler. Its first int is then set to 7, so that the loader's own
		// reset to IOERR_NONE can be seen.
		LPIOHANDLER__* handler = (LPIOHANDLER__*)Module1.calloc(1u, 64u);
		*(int*)handler = 7;
		CLoadGarnetTIF* loader = Loader(handler, 0.1, 0);
		Assert.Equal(IOHRESULT.IOERR_NONE, Module1.iohGetLastError(handler));
		Assert.False(Module1.SetResult(loader, (IOHRESULT)7));
		Assert.Equal((IOHRESULT)7, Module1.iohGetLastError(handler));
		*(int*)((IntPtr)loader + 4) = 0;
		Assert.True(Module1.SetResult(loader, IOHRESULT.IOERR_NONE));
		Assert.False(Module1.SetResult(loader, (IOHRESULT)7));
		Assert.Equal((IOHRESULT)7, Module1.iohGetLastError(handler));
		Module1.Destroy(loader);
	}
}
