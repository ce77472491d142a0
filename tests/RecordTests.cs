using System;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class RecordTests
{
	private const string Head = "<GarnetHead><RGBCorrectionValue><RedCorrection>12</RedCorrection><GreenCorrection>-3</GreenCorrection><BlueCorrection>7</BlueCorrection></RGBCorrectionValue>"
		+ "<LevelCorrectionValue><bEffect>true</bEffect><dInGamma>1.2</dInGamma><lInHighLight>250</lInHighLight><lInShadow>5</lInShadow><lOutHighLight>240</lOutHighLight><lOutShadow>10</lOutShadow></LevelCorrectionValue>"
		+ "<PixelSize>{0}</PixelSize><Objective>{1}</Objective></GarnetHead>";

	private static CLoadGarnetTIF* Loader(LPIOHANDLER__* handler, double pixelSize, int objective)
	{
		byte[] record = Native.Record(string.Format(System.Globalization.CultureInfo.InvariantCulture, Head, pixelSize, objective));
		fixed (byte* data = record)
		{
			return Module1.qj(Native.New<CLoadGarnetTIF>(100u), handler, data, (uint)record.Length);
		}
	}

	[Fact]
	public void AcquisitionGivesItsStagePosition()
	{
		byte[] record = Native.Record("<GarnetAcquisition><XYStagePositionValue><X>120</X><Y>-45</Y></XYStagePositionValue></GarnetAcquisition>");
		int acquisition;
		fixed (byte* data = record)
		{
			acquisition = (int)Module1.hw(Native.New<CGarnetAcquisition>(4u), data, (uint)record.Length);
		}
		CPosition* position = Module1.ht((CGarnetAcquisition.CImpl*)*(int*)acquisition, Native.New<CPosition>(16u));
		Assert.Equal(120L, Module1.rn(position));
		Assert.Equal(-45L, Module1.ro(position));
		Module1.qz((CGarnetAcquisition**)&acquisition);
		Assert.Equal(0, acquisition);
		Module1.qz((CGarnetAcquisition**)&acquisition);
		Assert.Equal(0, acquisition);
	}

	[Fact]
	public void HeadGivesItsCorrections()
	{
		CLoadGarnetTIF* loader = Loader(null, 0.1, 0);
		CGarnetHead.CImpl* head = (CGarnetHead.CImpl*)*(int*)*(int*)((IntPtr)loader + 96);
		CRGBCorrection* rgb = Module1.iv(head, Native.New<CRGBCorrection>(6u));
		Assert.Equal(new short[] { 12, -3, 7 }, new[] { Module1.rq(rgb), Module1.rr(rgb), Module1.rs(rgb) });
		CGACAMLuminance* level = Module1.iw(head, Native.New<CGACAMLuminance>(32u));
		Assert.True(Module1.hk(level));
		Assert.Equal(1.2, Module1.hl(level));
		Assert.Equal(new[] { 250, 5, 240, 10 }, new[] { Module1.hm(level), Module1.hn(level), Module1.ho(level), Module1.hp(level) });
		Module1.qk(loader);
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
			tiledImage = (int)Module1.te(Native.New<CTiledImageAcquisition>(4u), data, (uint)tiled.Length);
		}
		fixed (byte* data = timeLapse)
		{
			lapse = (int)Module1.tm(Native.New<CTimeLapseAcquisition>(4u), data, (uint)timeLapse.Length);
		}
		Assert.IsType<garnet.TiledImageAcquisition>(GCHandle.FromIntPtr((IntPtr)(*(int*)*(int*)tiledImage)).Target);
		Assert.IsType<garnet.TimeLapseAcquisition>(GCHandle.FromIntPtr((IntPtr)(*(int*)*(int*)lapse)).Target);
		Module1.rc((CTiledImageAcquisition**)&tiledImage);
		Module1.ra((CTimeLapseAcquisition**)&lapse);
		Assert.Equal(0, tiledImage);
		Assert.Equal(0, lapse);
	}

	[Fact]
	public void HandleHoldersFreeTheirHandle()
	{
		int* holder = Native.New<int>(4u);
		Action<IntPtr>[] releases = { t => Module1.il((x*)t), t => Module1.ky((ar*)t), t => Module1.tk((bn*)t), t => Module1.ts((bo*)t), t => Module1.ug((bp*)t) };
		foreach (Action<IntPtr> release in releases)
		{
			*holder = (int)(IntPtr)GCHandle.Alloc(new object());
			release((IntPtr)holder);
			Assert.Equal(0, *holder);
		}
	}

	[Theory]
	[InlineData(0, 1.0)]
	[InlineData(1, 4.0)]
	[InlineData(3, 6.0)]
	[InlineData(99, 4.0)]
	public void ScaleFollowsTheObjective(int objective, double scale)
	{
		CLoadGarnetTIF* loader = Loader(null, 0.1, objective);
		Assert.Equal(scale, Module1.qq(loader), 12);
		Module1.qk(loader);
	}

	[Fact]
	public void ScaleOfAnUnsetPixelSizeIsTheLargestDouble()
	{
		CLoadGarnetTIF* loader = Loader(null, 5E-08, 1);
		Assert.Equal(double.MaxValue, Module1.qq(loader));
		Module1.qk(loader);
	}

	[Fact]
	public void ResultGoesToTheHandler()
	{
		LPIOHANDLER__* handler = (LPIOHANDLER__*)Module1.calloc(1u, 64u);
		*(int*)handler = 7;
		CLoadGarnetTIF* loader = Loader(handler, 0.1, 0);
		Assert.Equal(IOHRESULT.IOERR_NONE, Module1.iohGetLastError(handler));
		Assert.False(Module1.ql(loader, (IOHRESULT)7));
		Assert.Equal((IOHRESULT)7, Module1.iohGetLastError(handler));
		*(int*)((IntPtr)loader + 4) = 0;
		Assert.True(Module1.ql(loader, IOHRESULT.IOERR_NONE));
		Assert.False(Module1.ql(loader, (IOHRESULT)7));
		Assert.Equal((IOHRESULT)7, Module1.iohGetLastError(handler));
		Module1.qk(loader);
	}
}
