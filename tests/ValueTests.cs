/*
 * Checks the copy and assignment helpers for the native value classes. Each test writes fields at
 * their byte offsets, copies, and reads the fields back through the accessors. Strings are set
 * through Native.Text. Where the source is destroyed or changed after the copy, the checks show
 * that each copy holds strings of its own. The offsets match the layouts given with the types.
 */
using System;
using System.Text;
using Xunit;

public unsafe class ValueTests
{
	[Fact]
	public void BalanceSettingsCopyValuesAndMode()
	{
		CBlackBalanceSetting* black = Native.New<CBlackBalanceSetting>(32u);
		Module1.Construct(black);
		// Construct(black) alone leaves mode 9999, which the copy must carry over along with the
		// balance values.
		Module1.Construct(Module1.AsBalance(black), 1.5, 2.5, 3.5);
		CBlackBalanceSetting* blackCopy = Module1.Construct(Native.New<CBlackBalanceSetting>(32u), black);
		Assert.Equal(2.5, Module1.GetGreen(Module1.AsBalance(blackCopy)));
		Assert.Equal(9999, (int)Module1.GetMode(blackCopy));

		CWhiteBalanceSetting* white = Native.New<CWhiteBalanceSetting>(32u);
		Module1.Construct(white);
		Module1.Construct(Module1.AsBalance(white), 0.25, 0.5, 0.75);
		*(byte*)((IntPtr)white + 24) = 1;
		CWhiteBalanceSetting* whiteCopy = Module1.Construct(Native.New<CWhiteBalanceSetting>(32u), white);
		Assert.Equal(0.75, Module1.GetBlue(Module1.AsBalance(whiteCopy)));
		Assert.True(Module1.tw(whiteCopy));
	}

	[Fact]
	public void LensCopiesKeepTheirOwnName()
	{
		CObjLens* lens = Native.New<CObjLens>(48u);
		Native.Text(Module1.rh(lens), "UPlanApo 60x");
		*(double*)((IntPtr)lens + 32) = 1.4;
		*(int*)((IntPtr)lens + 40) = (int)EGAMSObjective.EGAMS_OBJD_60;
		*(byte*)((IntPtr)lens + 45) = 1;
		CObjLens* copy = Native.New<CObjLens>(48u);
		// Both copy construction and assignment run, and then the source is destroyed, so the
		// checks below read only the copies' own names.
		Module1.Construct(null, copy, lens);
		CObjLens* assigned = Native.New<CObjLens>(48u);
		Native.Text(Module1.rh(assigned), "old");
		Module1.Assign(assigned, lens);
		Module1.Destroy(lens);

		foreach (CObjLens* value in new[] { (IntPtr)copy, (IntPtr)assigned })
		{
			Assert.Equal("UPlanApo 60x", Native.Read(Module1.rh(value)));
			Assert.Equal(1.4, Module1.ri(value));
			Assert.Equal(EGAMSObjective.EGAMS_OBJD_60, Module1.GetObjective(value));
			Assert.False(Module1.rk(value));
			Assert.True(Module1.rl(value));
		}
	}

	[Fact]
	public void ChannelCopiesKeepTheirOwnNames()
	{
		CColorChannel* channel = Native.New<CColorChannel>(96u);
		*(int*)channel = 3;
		Native.Text(Module1.gd(channel), "DAPI");
		Native.Text(Module1.ge(channel), "Blue");
		Native.Text(Module1.gf(channel), "#0000FF");
		*(int*)((IntPtr)channel + 88) = 2;
		*(byte*)((IntPtr)channel + 92) = 1;
		CColorChannel* copy = Native.New<CColorChannel>(96u);
		Module1.Construct(null, copy, channel);
		CColorChannel* assigned = Native.New<CColorChannel>(96u);
		Module1.Assign(assigned, channel);
		// Destroys the one-element range from channel to channel + 96 before the copies are read.
		Module1.Destroy(null, channel, (CColorChannel*)((IntPtr)channel + 96));

		foreach (CColorChannel* value in new[] { (IntPtr)copy, (IntPtr)assigned })
		{
			Assert.Equal(3, (int)Module1.GetFilter(value));
			Assert.Equal("DAPI", Native.Read(Module1.gd(value)));
			Assert.Equal("Blue", Native.Read(Module1.ge(value)));
			Assert.Equal("#0000FF", Native.Read(Module1.gf(value)));
			Assert.Equal(2, (int)Module1.GetColorType(value));
			Assert.True(Module1.gh(value));
			Assert.False(Module1.gi(value));
		}
	}

	[Fact]
	public void DateTimeAndScaleSettingsCopyTheirFields()
	{
		CDateTimeSettings* date = Native.New<CDateTimeSettings>(208u);
		*(byte*)((IntPtr)date + 2) = 1;
		*(int*)((IntPtr)date + 8) = 4;
		*(double*)((IntPtr)date + 200) = 12.5;
		Native.Text(Module1.gx(date), "yyyy-MM-dd");
		CDateTimeSettings* dateCopy = Module1.Assign(Native.New<CDateTimeSettings>(208u), date);
		// Changing the source's string after Assign must leave the copy's string as it was.
		Native.Text(Module1.gx(date), "changed");
		Assert.True(Module1.go(dateCopy));
		Assert.Equal(4, (int)Module1.GetTimeFormat(dateCopy));
		Assert.Equal(12.5, Module1.gz(dateCopy));
		Assert.Equal("yyyy-MM-dd", Native.Read(Module1.gx(dateCopy)));

		CScaleSettings* scale = Native.New<CScaleSettings>(352u);
		Native.Text(Module1.so(scale), "um");
		*(double*)((IntPtr)scale + 336) = 0.5;
		*(byte*)((IntPtr)scale + 345) = 1;
		// Makes room for two doubles, then sets the end word at 136 to just past two copies of
		// 7.0, which gives size 2.
		Module1.Reserve(Module1.sc(scale), 2u);
		double value = 7.0;
		*(int*)((IntPtr)scale + 136) = (int)Module1.Fill(null, (double*)*(int*)((IntPtr)scale + 132), 2u, &value);
		CScaleSettings* scaleCopy = Module1.Assign(Native.New<CScaleSettings>(352u), scale);
		Assert.Equal("um", Native.Read(Module1.so(scaleCopy)));
		Assert.Equal(0.5, Module1.ss(scaleCopy));
		Assert.True(Module1.su(scaleCopy));
		Assert.Equal(2u, Module1.Size(Module1.sc(scaleCopy)));
		// Different buffers at 132 show that Assign gave the copy a block of its own rather than
		// sharing the source's.
		Assert.NotEqual(*(int*)((IntPtr)scale + 132), *(int*)((IntPtr)scaleCopy + 132));
		Assert.Equal(7.0, *(double*)*(int*)((IntPtr)scaleCopy + 132));
	}

	[Fact]
	public void ZStackCopyTakesTheSecondWord()
	{
		CZStackAcquisition* source = Native.New<CZStackAcquisition>(8u);
		*(int*)source = 1;
		*(int*)((IntPtr)source + 4) = 25;
		// The source's first word is 1, yet the copy's is 0: only the word at 4 carries over.
		CZStackAcquisition* copy = Module1.Assign(Native.New<CZStackAcquisition>(8u), source);
		Assert.Equal(0, *(int*)copy);
		Assert.Equal(25, *(int*)((IntPtr)copy + 4));
	}

	[Fact]
	public void LogicErrorGivesItsMessage()
	{
		std.logic_error* error = Native.New<std.logic_error>(40u);
		fixed (byte* text = Encoding.ASCII.GetBytes("invalid vector<T> subscript\0"))
		{
			// The message string sits at offset 12 inside the 40-byte logic_error, and What must
			// return it unchanged.
			Module1.wd((std.@string*)((IntPtr)error + 12), (sbyte*)text);
		}
		Assert.Equal("invalid vector<T> subscript", new string(Module1.What(error)));
	}
}
