/*
 * Declares the native classes and host types that the module reaches through pointers, giving each
 * only the size it has in native memory. Pointer arithmetic in Module1 and in the tests relies on
 * these sizes. Allocate multiplies element counts by them, the copy and destroy helpers step
 * through arrays by them, and field offsets such as 96 in the loader must fall inside them. The
 * enums carry only the members the code names, and other values appear as casts.
 */
using System.Runtime.InteropServices;

// Native classes the module works on through pointers; only their sizes matter here.
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct CGACAMBalance { }
/// <summary>
/// The first 24 bytes are the balance, reached by casting to CGACAMBalance. The black setting keeps
/// an int mode at 24, and the white setting a byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct CBlackBalanceSetting { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct CWhiteBalanceSetting { }
/// <summary>
/// int at 0; three 28-byte strings at 4, 32 and 60 (4 + 28 = 32, 32 + 28 = 60, 60 + 28 = 88); int
/// at 88; bytes at 92 and 93.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct CColorChannel { }
/// <summary>
/// The date tests use a byte at 2, an int at 8 and a double at 200, all within the 208 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 208)] internal struct CDateTimeSettings { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CGACAMAESpeed { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct CGACAMLuminance { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CPosition { }
[StructLayout(LayoutKind.Sequential, Size = 6)] internal struct CRGBCorrection { }
/// <summary>
/// Name string from 0 to 28, double at 32, objective int at 40, bytes at 44 and 45.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)] internal struct CObjLens { }
/// <summary>
/// The scale tests treat the words at 132 and 136 as the begin and end of a run of doubles, with a
/// double at 336 and a byte at 345.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 352)] internal struct CScaleSettings { }
/// <summary>
/// Its copy keeps only the second word, per the value tests.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CZStackAcquisition { }
/// <summary>
/// The host handler pointer sits at 4 and the head-record pointer at 96, the last word of the 100
/// bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 100)] internal struct CLoadGarnetTIF { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct tagRGBQUAD { }

/// <summary>
/// One word: the pointer to its CImpl, whose own word is the GC handle from ReadRecord.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CGarnetAcquisition
{
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CImpl { }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CGarnetHead
{
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CImpl { }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CTiledImageAcquisition
{
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CImpl { }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CTimeLapseAcquisition
{
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CImpl { }
}

// Holders of one GC handle.
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct x { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ar { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct bn { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct bo { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct bp { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct bq { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct LanguageSupport { }

// The host's types, only ever seen through pointers.
internal struct LPIOIMGINFO__ { }
internal struct LPIOHANDLER__ { }
internal struct tagSTUNIT { }
internal struct tagIOU_LOADFILEFILTER { }
internal struct tagIOU_IFDINFO { }
internal struct tagTIFTAG64 { }
internal struct HINSTANCE__ { }
internal struct AFX_MODULE_STATE { }
internal struct CIohSaveLastError { }
internal struct CIoImiSaveLastError { }
internal struct CException { }
internal struct _s__ThrowInfo { }
internal struct _EXCEPTION_POINTERS { }

/// <summary>
/// Values run from 0 to 5 in declaration order. The record's Objective int is cast to this enum, so
/// a value such as 99 also arrives, outside these names.
/// </summary>
internal enum EGAMSObjective { EGAMS_OBJA_100, EGAMS_OBJA_400, EGAMS_OBJB_200, EGAMS_OBJB_400, EGAMS_OBJC_400, EGAMS_OBJD_60 }
/// <summary>
/// Only success is named, as 0. Other host codes, such as 7 in the record tests, appear as casts.
/// </summary>
internal enum IOHRESULT { IOERR_NONE }
/// <summary>
/// __uninitialized is 0, the value a static field starts with.
/// </summary>
internal enum __enative_startup_state { __uninitialized }
internal enum EGAMSFilter { }
internal enum EColorType { }
internal enum EDateFormat { }
internal enum ETimeFormat { }
internal enum EGACAMAdjustMode { }
internal enum EGACAMExpAdjust { }
internal enum EGACAMAEMode { }
internal enum EScaleStyles { }
internal enum EScalePositions { }

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct wstring { }
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct @string { }
	[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct exception { }
	/// <summary>
	/// A 12-byte exception followed by the 28-byte message string at 12, which the value test fills
	/// directly: 12 + 28 = 40.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct logic_error { }
	// Begin, end and capacity at 4, 8 and 12.
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct vector<T> { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct allocator<T> { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Nonscalar_ptr_iterator_tag { }
	// Iterators.
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct z { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ab { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ae { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ag { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ai { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ba { }
}

namespace CrtImplementationDetails
{
	internal class Progress
	{
		internal enum State { Ready }
	}

	internal class ThisModule { }
}
