/*
 * Exercises the vector helpers on raw 16-byte vectors whose begin, end and capacity words sit at
 * 4, 8 and 12. Doubles builds a vector by reserving room and then filling one value at a time,
 * writing the end word itself from the pointer Fill returns. Values reads the elements from begin
 * up to Size. The tests cover Reserve's limits for each element size, the three Assign cases
 * against size and capacity, range copies that overlap, and the release of owning vectors.
 */
using System;
using Xunit;

public unsafe class VectorTests
{
	// A vector of doubles holding the values given, with room for capacity of them.
	private static std.vector<double>* Doubles(uint capacity, params double[] values)
	{
		std.vector<double>* vector = Native.New<std.vector<double>>(16u);
		Module1.Reserve(vector, capacity);
		double* end = (double*)*(int*)((IntPtr)vector + 4);
		foreach (double value in values)
		{
			double copy = value;
			end = Module1.Fill(vector, end, 1u, &copy);
		}
		*(int*)((IntPtr)vector + 8) = (int)end;
		return vector;
	}

	private static double[] Values(std.vector<double>* vector)
	{
		double[] values = new double[Module1.Size(vector)];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = ((double*)*(int*)((IntPtr)vector + 4))[i];
		}
		return values;
	}

	[Fact]
	public void ReserveFillAndSize()
	{
		std.vector<double>* vector = Native.New<std.vector<double>>(16u);
		Assert.Equal(0u, Module1.Size(vector));
		// Reserving 4 on an empty vector succeeds. After 3 values are filled, the capacity word
		// still sits 32 bytes past begin, that is, 4 × 8.
		Assert.True(Module1.Reserve(vector, 4u));
		double value = 2.5;
		double* begin = (double*)*(int*)((IntPtr)vector + 4);
		*(int*)((IntPtr)vector + 8) = (int)Module1.Fill(vector, begin, 3u, &value);
		Assert.Equal(new[] { 2.5, 2.5, 2.5 }, Values(vector));
		Assert.Equal(32, *(int*)((IntPtr)vector + 12) - (int)begin);
	}

	[Fact]
	public void ReserveOfNothingOrPastTheLimit()
	{
		std.vector<double>* vector = Doubles(2u, 1.0);
		// Reserving 0 returns false and leaves the begin word 0.
		Assert.False(Module1.Reserve(vector, 0u));
		Assert.Equal(0, *(int*)((IntPtr)vector + 4));
		// 536870912 × 8 is 2^32, the first byte count too large for a uint, and Reserve throws
		// there with VectorTooLong's message.
		Assert.Equal("vector<T> too long", Assert.Throws<OverflowException>(() => Module1.Reserve(vector, 536870912u)).Message);
		// The largest count is more than the host can hand out: no smaller block instead, and later blocks still come.
		Module1.Reserve(vector, 536870911u);
		Assert.Equal(0, *(int*)((IntPtr)vector + 4));
		Assert.True(Native.New<double>(8u) != null);
		// The same limit holds for each element size: 8 bytes at 536870912, 4 bytes at 1073741824,
		// 16 bytes at 268435456, and 96 bytes at 44739243, where 44739243 × 96 is the first
		// product past 2^32.
		std.vector<CGACAMAESpeed>* vectors = Native.New<std.vector<CGACAMAESpeed>>(16u);
		Assert.Throws<OverflowException>(() => Module1.Reserve(vectors, 536870912u));
		Assert.Throws<OverflowException>(() => Module1.Reserve((std.vector<EGACAMExpAdjust>*)vectors, 1073741824u));
		Assert.Throws<OverflowException>(() => Module1.Reserve((std.vector<CPosition>*)vectors, 268435456u));
		Assert.Throws<OverflowException>(() => Module1.Reserve((std.vector<CColorChannel>*)vectors, 44739243u));
		Assert.Throws<OverflowException>(() => Module1.Reserve((std.vector<EGACAMAEMode>*)vectors, 1073741824u));
	}

	[Fact]
	public void AssignWithinTheSize()
	{
		std.vector<double>* vector = Doubles(3u, 1.0, 2.0, 3.0);
		int begin = *(int*)((IntPtr)vector + 4);
		// A source of 2 values into a vector of 3: the values are copied into place, and the block
		// at begin is kept.
		Module1.Assign(vector, Doubles(2u, 8.0, 9.0));
		Assert.Equal(new[] { 8.0, 9.0 }, Values(vector));
		Assert.Equal(begin, *(int*)((IntPtr)vector + 4));
	}

	[Fact]
	public void AssignWithinTheCapacity()
	{
		std.vector<double>* vector = Doubles(4u, 1.0);
		int begin = *(int*)((IntPtr)vector + 4);
		// Three values into a capacity of 4 also reuse the buffer.
		Module1.Assign(vector, Doubles(3u, 7.0, 8.0, 9.0));
		Assert.Equal(new[] { 7.0, 8.0, 9.0 }, Values(vector));
		Assert.Equal(begin, *(int*)((IntPtr)vector + 4));
	}

	[Fact]
	public void AssignPastTheCapacity()
	{
		std.vector<double>* vector = Doubles(1u, 1.0);
		std.vector<double>* source = Doubles(3u, 7.0, 8.0, 9.0);
		// Three values into a capacity of 1 need a new block, and it must not be the source's.
		Module1.Assign(vector, source);
		Assert.Equal(new[] { 7.0, 8.0, 9.0 }, Values(vector));
		Assert.NotEqual(*(int*)((IntPtr)source + 4), *(int*)((IntPtr)vector + 4));
	}

	[Fact]
	public void AssignFromEmptyKeepsTheBuffer()
	{
		std.vector<double>* vector = Doubles(2u, 1.0, 2.0);
		int begin = *(int*)((IntPtr)vector + 4);
		// An empty source leaves size 0 with the same buffer.
		Module1.Assign(vector, Native.New<std.vector<double>>(16u));
		Assert.Equal(0u, Module1.Size(vector));
		Assert.Equal(begin, *(int*)((IntPtr)vector + 4));
	}

	[Fact]
	public void RangesCopyForwardAndBackwardOverThemselves()
	{
		double* doubles = Native.New<double>(48u);
		for (int i = 0; i < 4; i++)
		{
			doubles[i] = i + 1;
		}
		// Moving 1, 2, 3 one place to the right over themselves must copy from the back. The
		// result is 1, 1, 2, 3, and the return value is the new start, doubles + 1.
		Assert.True(Module1.CopyBackward(doubles, doubles + 3, doubles + 4) == doubles + 1);
		Assert.Equal(new[] { 1.0, 1.0, 2.0, 3.0 }, new[] { doubles[0], doubles[1], doubles[2], doubles[3] });
		// Copying [1, 4) down to 0 then goes forward, giving 1, 2, 3 and returning the end of the
		// destination, doubles + 3.
		Assert.True(Module1.oh(null, doubles + 1, doubles + 4, doubles) == doubles + 3);
		Assert.Equal(new[] { 1.0, 2.0, 3.0 }, new[] { doubles[0], doubles[1], doubles[2] });

		int* modes = Native.New<int>(16u);
		modes[0] = 5;
		modes[1] = 6;
		// The same backward copy for 4-byte enum elements: 5, 6 shifted by one give 5, 5, 6.
		Module1.CopyBackward((EGACAMExpAdjust*)modes, (EGACAMExpAdjust*)(modes + 2), (EGACAMExpAdjust*)(modes + 3));
		Assert.Equal(new[] { 5, 5, 6 }, new[] { modes[0], modes[1], modes[2] });

		CColorChannel* channels = Native.New<CColorChannel>(288u);
		Native.Text(Module1.gd(channels), "first");
		Native.Text(Module1.gd((CColorChannel*)((IntPtr)channels + 96)), "second");
		// Channels step in 96 bytes. The two names shift up one slot, so slot 2 reads second and
		// slot 1 reads first.
		Module1.CopyBackward(channels, (CColorChannel*)((IntPtr)channels + 192), (CColorChannel*)((IntPtr)channels + 288));
		Assert.Equal("second", Native.Read(Module1.gd((CColorChannel*)((IntPtr)channels + 192))));
		Assert.Equal("first", Native.Read(Module1.gd((CColorChannel*)((IntPtr)channels + 96))));
	}

	[Fact]
	public void ElementCountsAndReleaseOfOwningVectors()
	{
		std.vector<CColorChannel>* channels = Native.New<std.vector<CColorChannel>>(16u);
		Module1.Reserve(channels, 3u);
		CColorChannel* begin = (CColorChannel*)*(int*)((IntPtr)channels + 4);
		for (int i = 0; i < 2; i++)
		{
			Native.Text(Module1.gd((CColorChannel*)((IntPtr)begin + 96 * i)), "channel");
		}
		*(int*)((IntPtr)channels + 8) = (int)begin + 192;
		Assert.Equal(2u, Module1.Size(channels));
		// Tidy must leave the vector at size 0 after its two named channels.
		Module1.Tidy(channels);
		Assert.Equal(0u, Module1.Size(channels));

		std.vector<CObjLens>* lenses = Native.New<std.vector<CObjLens>>(16u);
		int lens = (int)Module1.@new(144u);
		Native.Text((std.wstring*)lens, "lens");
		*(int*)((IntPtr)lenses + 4) = lens;
		*(int*)((IntPtr)lenses + 8) = lens + 144;
		// Size counts the elements between begin and end: 144 bytes of 48-byte lenses give 3.
		Assert.Equal(3u, Module1.Size(lenses));
		// Destroy of an owning vector leaves the capacity word 0.
		Module1.Destroy(lenses);
		Assert.Equal(0, *(int*)((IntPtr)lenses + 12));
	}
}
