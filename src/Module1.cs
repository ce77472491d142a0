/*
 * Lets managed code work with native C++ objects. It imports C runtime and image-library
 * functions, and it reads and writes native structures at fixed byte offsets, storing every
 * pointer as a 32-bit int. Settings types (colour channels, lenses, scale, date/time, balance) get
 * offset getters and field-by-field Assign methods that hand string fields to the imported we.
 * Pimpl objects such as CGarnetHead keep a pointer to a 4-byte impl whose only field is a GC
 * handle to a managed object; their getters copy that object's values into caller-supplied native
 * structs. Vector helpers keep begin, end and capacity-end pointers at offsets 4, 8 and 12 and
 * derive every count from them. The rest handles module start-up and shutdown: a reference count,
 * a failure message held in a GC handle, exit-list buffers and a lock count.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics;
using CrtImplementationDetails;
using garnet;
using Garnet.BusinessEntity.Common;


internal unsafe partial class Module1
{
	/// <summary>
	/// Set to 1 by the first DomainUnload call that gets past its Interlocked.Exchange, so later
	/// unload events skip the cleanup; ResetUninitialized sets it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int Uninitialized;

	/// <summary>
	/// Progress state that ut resets to Ready; er, ew and ez have matching reset methods ur, uq and
	/// us.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State em;

	/// <summary>
	/// Cleared by up; nothing else here writes it.
	/// </summary>
	[FixedAddressValueType]
	internal static bool eo;

	[FixedAddressValueType]
	internal static Progress.State er;

	/// <summary>
	/// DomainUnload does nothing while this is zero; ResetInitialized sets it back to zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int Initialized;

	[FixedAddressValueType]
	internal static Progress.State ew;

	[FixedAddressValueType]
	internal static Progress.State ez;

	/// <summary>
	/// Capacity of the app-domain exit list in entries. _initatexit_app_domain sets it to 32, which
	/// matches its 128-byte buffer at 4 bytes per entry.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Begin and end of the app-domain exit list, both stored after passing through
	/// _encode_pointer. Right after initialization they are equal, which means the list is empty.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static unsafe void* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value for the lock object that AddRef creates; null means there is no lock.
	/// GetLockHandle turns a non-null value back into a GCHandle.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* LockHandle;

	/// <summary>
	/// Number of AddRef calls not yet matched by RemoveRef; when RemoveRef brings it to exactly 0,
	/// FreeLock runs.
	/// </summary>
	[FixedAddressValueType]
	internal static int LockCount;

	/// <summary>
	/// C runtime pointer encoding: the exit-list pointers are stored in encoded form, so they must
	/// be decoded before use.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("MSVCR80.dll", CallingConvention = CallingConvention.Cdecl)]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* _encode_pointer(void* p0);

	[DllImport("MSVCR80.dll", CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* _decode_pointer(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("MSVCR80.dll", CallingConvention = CallingConvention.Cdecl)]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* _encoded_null();

	/// <summary>
	/// Native image-library imports follow. ThisCall entries take the object pointer as p0, as C++
	/// member functions do.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void vy(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void vz(std.exception* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern std.exception* wa(std.exception* p0, std.exception* p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void wb(std.@string* p0);

	/// <summary>
	/// What calls this on the string stored inside a logic_error to get its message characters.
	/// </summary>
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern sbyte* wc(std.@string* p0);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern std.@string* wd(std.@string* p0, std.@string* p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void delete(void* p0);

	/// <summary>
	/// we takes a destination wstring and a source wstring and returns the destination. Every
	/// Assign method in this file passes its string fields through it instead of copying their
	/// bytes.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern std.wstring* we(std.wstring* p0, std.wstring* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern std.wstring* wf(std.wstring* p0, std.wstring* p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern std.wstring* wf(std.wstring* p0);

	/// <summary>
	/// wg is called on a CObjLens, whose first field is a wstring, to release that string when
	/// lenses are destroyed.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void wg(std.wstring* p0);

	/// <summary>
	/// Native allocator. The pimpl Construct methods get their 4-byte impl from it and release it
	/// with the matching delete import.
	/// </summary>
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void* @new(uint p0);

	/// <summary>
	/// The double-copy helpers pass the same byte count as both the destination size and the copy
	/// length.
	/// </summary>
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int memmove_s(void* p0, uint p1, void* p2, uint p3);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern std.exception* wa(std.exception* p0, sbyte** p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern std.@string* wd(std.@string* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern std.exception* wa(std.exception* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void wh(CException* p0);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int __CxxQueryExceptionSize();

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxDetectRethrow(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern std.wstring* wf(std.wstring* p0, char* p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern IOHRESULT iolffRegisterLoadFileFilter(tagIOU_LOADFILEFILTER* p0);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern AFX_MODULE_STATE* AfxGetModuleState();

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiSetIoHandler(LPIOIMGINFO__* p0, LPIOHANDLER__* p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern IOHRESULT iohGetLastError(LPIOHANDLER__* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void wi(CIohSaveLastError* p0);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CIohSaveLastError* wj(CIohSaveLastError* p0, LPIOHANDLER__* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiSetFileType(LPIOIMGINFO__* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioilSetInt(void* p0, uint p1, int p2, tagSTUNIT* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ilimgGetDocumentDataFromIFDInfo(void* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int ioimiGetImgInfo(LPIOIMGINFO__* p0, uint p1, void** p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern IOHRESULT ioimiGetError(LPIOIMGINFO__* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiGetIoHandler(LPIOIMGINFO__* p0, LPIOHANDLER__** p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void wk(CIoImiSaveLastError* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern CIoImiSaveLastError* wl(CIoImiSaveLastError* p0, LPIOIMGINFO__* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiSetChannelData(LPIOIMGINFO__* p0, uint p1, void* p2, uint p3);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int ioilSetRGBQUAD(void* p0, uint p1, tagRGBQUAD p2, tagSTUNIT* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiGetChannelData(LPIOIMGINFO__* p0, uint p1, void** p2, uint p3);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void free(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiSetFramePageMapping(LPIOIMGINFO__* p0, uint* p1, uint p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public unsafe static extern void* calloc(uint p0, uint p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiSetPixelInfo(LPIOIMGINFO__* p0, void* p1, uint p2);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiGetPixelInfo(LPIOIMGINFO__* p0, void** p1, uint p2);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int ioilSetDouble(void* p0, uint p1, double p2, tagSTUNIT* p3);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioilSetUINT(void* p0, uint p1, uint p2, tagSTUNIT* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiGetDimensionData(LPIOIMGINFO__* p0, uint p1, void** p2, uint p3);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiSetDimensionCount(LPIOIMGINFO__* p0, uint p1, uint p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	public unsafe static extern int ioimiSetError(LPIOIMGINFO__* p0, IOHRESULT p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int _wcsicmp(char* p0, char* p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int ioimiGetPageCount(LPIOIMGINFO__* p0, uint* p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void iountSet(tagSTUNIT* p0, uint p1, int p2, int p3);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int ioimiGetIFDInfo(LPIOIMGINFO__* p0, uint p1, tagIOU_IFDINFO* p2);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int iountSetVoid(tagSTUNIT* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern char* wm(std.wstring* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int ioilSetString(void* p0, uint p1, char* p2, tagSTUNIT* p3);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiGetXmInfo(LPIOIMGINFO__* p0, uint p1, void** p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	public unsafe static extern int iohFreeSection(LPIOHANDLER__* p0, void* p1);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern byte* iohReadBYTESection(LPIOHANDLER__* p0, uint p1, ulong p2);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint iotifFindTag(tagTIFTAG64* p0, uint p1, uint p2, tagTIFTAG64* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioimiGetTagList(LPIOIMGINFO__* p0, uint p1, tagTIFTAG64** p2, uint* p3);

	/// <summary>
	/// SetResult records a result on a handler through this, passing 0 as the last argument.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern IOHRESULT iohSetLastError(LPIOHANDLER__* p0, IOHRESULT p1, int p2);

	[DllImport("ioImageMgr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern int ioappGetProfileInt(char* p0, char* p1, int p2, char* p3, HINSTANCE__* p4);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _getFiberPtrId();

	[DllImport("MSVCR80.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _amsg_exit(int p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void Sleep(uint p0);

	/// <summary>
	/// Throws a TypeLoadException carrying the message and inner exception; Initialize uses it to
	/// report a failed load after any cleanup.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public static void wn(string p0, Exception p1)
	{
		throw new TypeLoadException(p0, p1);
	}

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("_b_ioGarnet.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public static extern void wn(string p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("_b_ioGarnet.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void wo();

	/// <summary>
	/// Throws an AggregateException built from whichever of the two exceptions are non-null; if
	/// both are null the aggregate has no inner exceptions. Cleanup uses it so that a failure
	/// during cleanup still carries the exception that caused the cleanup.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public static void wp(Exception p0, Exception p1)
	{
		throw new AggregateException(Array.FindAll(new[] { p0, p1 }, e => e != null));
	}

	/// <summary>
	/// Subscribes the same handler to both DomainUnload and ProcessExit, so one domain can invoke
	/// it twice; DomainUnload uses Interlocked.Exchange on Uninitialized to run its body only once.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public static void wq(EventHandler p0)
	{
		AppDomain.CurrentDomain.DomainUnload += p0;
		AppDomain.CurrentDomain.ProcessExit += p0;
	}

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("no_runtime_done_yet", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	public static extern void _cexit();

	[DllImport("MSVCR80.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("MSVCR80.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void terminate();

	/// <summary>
	/// Balance values start at zero and the mode at offset 24 is set to 9999, a value GetMode returns as
	/// is.
	/// </summary>
	internal unsafe static CBlackBalanceSetting* Construct(CBlackBalanceSetting* t)
	{
		// The balance base fills the first 24 bytes (three doubles at 0, 8 and 16), so the mode
		// field sits right after it.
		Construct((CGACAMBalance*)t);
		*(int*)((IntPtr)t + 24) = 9999;
		return t;
	}

	[SpecialName]
	internal unsafe static CBlackBalanceSetting* Construct(CBlackBalanceSetting* t, CBlackBalanceSetting* rhd)
	{
		// The base is zeroed first, so any field that Assign does not copy stays zero.
		Construct((CGACAMBalance*)t);
		Assign(t, rhd);
		return t;
	}

	/// <summary>
	/// Returns the same address, since the balance data starts at offset 0 of the setting.
	/// </summary>
	internal unsafe static CGACAMBalance* AsBalance(CBlackBalanceSetting* t)
	{
		return (CGACAMBalance*)t;
	}

	/// <summary>
	/// Returns the raw int at offset 24; after the default constructor that is 9999.
	/// </summary>
	internal unsafe static EGACAMAdjustMode GetMode(CBlackBalanceSetting* t)
	{
		return *(EGACAMAdjustMode*)((IntPtr)t + 24);
	}

	/// <summary>
	/// Copies a 96-byte channel field by field: the filter enum at 0, three wstrings 28 bytes apart
	/// at 4, 32 and 60, the colour type at 88, and flag bytes at 92 and 93. t must already be
	/// constructed, because we writes over its existing strings. Returns t.
	/// </summary>
	internal unsafe static CColorChannel* Assign(CColorChannel* t, CColorChannel* rhd)
	{
		*(int*)t = *(int*)rhd;
		// Each string goes through we with the destination first, not through a byte copy of the
		// 28-byte string object.
		we((std.wstring*)((IntPtr)t + 4), (std.wstring*)((IntPtr)rhd + 4));
		we((std.wstring*)((IntPtr)t + 32), (std.wstring*)((IntPtr)rhd + 32));
		we((std.wstring*)((IntPtr)t + 60), (std.wstring*)((IntPtr)rhd + 60));
		*(int*)((IntPtr)t + 88) = *(int*)((IntPtr)rhd + 88);
		*(byte*)((IntPtr)t + 92) = *(byte*)((IntPtr)rhd + 92);
		*(byte*)((IntPtr)t + 93) = *(byte*)((IntPtr)rhd + 93);
		return t;
	}

	/// <summary>
	/// The filter is the first 4 bytes of the channel.
	/// </summary>
	internal unsafe static EGAMSFilter GetFilter(CColorChannel* t)
	{
		return *(EGAMSFilter*)t;
	}

	/// <summary>
	/// Returns a pointer into the channel itself, not a copy; it is valid only as long as the
	/// channel is.
	/// </summary>
	internal unsafe static std.wstring* gd(CColorChannel* t)
	{
		return (std.wstring*)((IntPtr)t + 4);
	}

	internal unsafe static std.wstring* ge(CColorChannel* t)
	{
		return (std.wstring*)((IntPtr)t + 32);
	}

	internal unsafe static std.wstring* gf(CColorChannel* t)
	{
		return (std.wstring*)((IntPtr)t + 60);
	}

	internal unsafe static EColorType GetColorType(CColorChannel* t)
	{
		return *(EColorType*)((IntPtr)t + 88);
	}

	/// <summary>
	/// Any nonzero byte at offset 92 counts as true; gi does the same for offset 93.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool gh(CColorChannel* t)
	{
		return *(byte*)((IntPtr)t + 92) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool gi(CColorChannel* t)
	{
		return *(byte*)((IntPtr)t + 93) != 0;
	}

	/// <summary>
	/// Copies the date/time layout: flag bytes at 0, 1 and 2; date and time formats at 4 and 8; a
	/// double at 16; six wstrings 28 bytes apart from 24 to 164; and doubles at 192 and 200. For
	/// example, 164 + 28 = 192, where the first trailing double begins. Byte 3 is not copied.
	/// </summary>
	internal unsafe static CDateTimeSettings* Assign(CDateTimeSettings* t, CDateTimeSettings* rhd)
	{
		*(byte*)t = *(byte*)rhd;
		*(byte*)((IntPtr)t + 1) = *(byte*)((IntPtr)rhd + 1);
		*(byte*)((IntPtr)t + 2) = *(byte*)((IntPtr)rhd + 2);
		*(int*)((IntPtr)t + 4) = *(int*)((IntPtr)rhd + 4);
		*(int*)((IntPtr)t + 8) = *(int*)((IntPtr)rhd + 8);
		*((double*)((IntPtr)t + 16)) = *((double*)((IntPtr)rhd + 16));
		// Six string fields are assigned in offset order through we.
		we((std.wstring*)((IntPtr)t + 24), (std.wstring*)((IntPtr)rhd + 24));
		we((std.wstring*)((IntPtr)t + 52), (std.wstring*)((IntPtr)rhd + 52));
		we((std.wstring*)((IntPtr)t + 80), (std.wstring*)((IntPtr)rhd + 80));
		we((std.wstring*)((IntPtr)t + 108), (std.wstring*)((IntPtr)rhd + 108));
		we((std.wstring*)((IntPtr)t + 136), (std.wstring*)((IntPtr)rhd + 136));
		we((std.wstring*)((IntPtr)t + 164), (std.wstring*)((IntPtr)rhd + 164));
		*((double*)((IntPtr)t + 192)) = *((double*)((IntPtr)rhd + 192));
		*((double*)((IntPtr)t + 200)) = *((double*)((IntPtr)rhd + 200));
		return t;
	}

	/// <summary>
	/// gm, gn and go read the three flag bytes at 0, 1 and 2; any nonzero value is true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool gm(CDateTimeSettings* t)
	{
		return *(byte*)t != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool gn(CDateTimeSettings* t)
	{
		return *(byte*)((IntPtr)t + 1) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool go(CDateTimeSettings* t)
	{
		return *(byte*)((IntPtr)t + 2) != 0;
	}

	/// <summary>
	/// The date format is the int at offset 4, directly after the three flag bytes and one uncopied
	/// byte.
	/// </summary>
	internal unsafe static EDateFormat GetDateFormat(CDateTimeSettings* t)
	{
		return *(EDateFormat*)((IntPtr)t + 4);
	}

	internal unsafe static ETimeFormat GetTimeFormat(CDateTimeSettings* t)
	{
		return *(ETimeFormat*)((IntPtr)t + 8);
	}

	internal unsafe static double gr(CDateTimeSettings* t)
	{
		return *((double*)((IntPtr)t + 16));
	}

	/// <summary>
	/// Like the other string getters, returns a pointer into the settings object rather than a
	/// copy.
	/// </summary>
	internal unsafe static std.wstring* gs(CDateTimeSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 24);
	}

	internal unsafe static std.wstring* gt(CDateTimeSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 52);
	}

	internal unsafe static std.wstring* gu(CDateTimeSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 80);
	}

	internal unsafe static std.wstring* gv(CDateTimeSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 108);
	}

	internal unsafe static std.wstring* gw(CDateTimeSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 136);
	}

	internal unsafe static std.wstring* gx(CDateTimeSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 164);
	}

	internal unsafe static double gy(CDateTimeSettings* t)
	{
		return *((double*)((IntPtr)t + 192));
	}

	internal unsafe static double gz(CDateTimeSettings* t)
	{
		return *((double*)((IntPtr)t + 200));
	}

	/// <summary>
	/// An AE speed holds a denominator at 0 and a numerator at 4, both 32-bit; the default value is
	/// 0/0.
	/// </summary>
	internal unsafe static CGACAMAESpeed* Construct(CGACAMAESpeed* t)
	{
		*(int*)t = 0;
		*(int*)((IntPtr)t + 4) = 0;
		return t;
	}

	/// <summary>
	/// The unsigned arguments are stored through int casts, and the getters cast them back, so all
	/// 32 bits survive; for example, 4000000000 reads back unchanged.
	/// </summary>
	internal unsafe static CGACAMAESpeed* Construct(CGACAMAESpeed* t, uint dwDenominator, uint dwNumerator)
	{
		*(int*)t = (int)dwDenominator;
		*(int*)((IntPtr)t + 4) = (int)dwNumerator;
		return t;
	}

	internal unsafe static uint GetDenominator(CGACAMAESpeed* t)
	{
		return (uint)(*(int*)t);
	}

	internal unsafe static uint GetNumerator(CGACAMAESpeed* t)
	{
		return (uint)(*(int*)((IntPtr)t + 4));
	}

	/// <summary>
	/// Red, green and blue doubles at 0, 8 and 16. CBlackBalanceSetting and CWhiteBalanceSetting
	/// start with this same layout.
	/// </summary>
	internal unsafe static CGACAMBalance* Construct(CGACAMBalance* t)
	{
		*((double*)t) = 0.0;
		*((double*)((IntPtr)t + 8)) = 0.0;
		*((double*)((IntPtr)t + 16)) = 0.0;
		return t;
	}

	internal unsafe static CGACAMBalance* Construct(CGACAMBalance* t, double dRed, double dGreen, double dBlue)
	{
		*((double*)t) = dRed;
		*((double*)((IntPtr)t + 8)) = dGreen;
		*((double*)((IntPtr)t + 16)) = dBlue;
		return t;
	}

	internal unsafe static double GetRed(CGACAMBalance* t)
	{
		return *((double*)t);
	}

	internal unsafe static double GetGreen(CGACAMBalance* t)
	{
		return *((double*)((IntPtr)t + 8));
	}

	internal unsafe static double GetBlue(CGACAMBalance* t)
	{
		return *((double*)((IntPtr)t + 16));
	}

	/// <summary>
	/// Layout: an effect flag byte at 0, a gamma double at 8 (bytes 1 to 7 are never touched here),
	/// then in-highlight, in-shadow, out-highlight and out-shadow ints at 16, 20, 24 and 28.
	/// </summary>
	internal unsafe static CGACAMLuminance* Construct(CGACAMLuminance* t)
	{
		*(sbyte*)t = 0;
		*((double*)((IntPtr)t + 8)) = 0.0;
		*(int*)((IntPtr)t + 16) = 0;
		*(int*)((IntPtr)t + 20) = 0;
		*(int*)((IntPtr)t + 24) = 0;
		*(int*)((IntPtr)t + 28) = 0;
		return t;
	}

	/// <summary>
	/// bEffect is written as a one-byte bool, and GetEffect treats any nonzero byte as true.
	/// </summary>
	internal unsafe static CGACAMLuminance* Construct(CGACAMLuminance* t, [MarshalAs(UnmanagedType.U1)] bool bEffect, double dInGamma, int nInHighLight, int nInShadow, int nOutHighLight, int noutShadow)
	{
		*(bool*)t = bEffect;
		*((double*)((IntPtr)t + 8)) = dInGamma;
		*(int*)((IntPtr)t + 16) = nInHighLight;
		*(int*)((IntPtr)t + 20) = nInShadow;
		*(int*)((IntPtr)t + 24) = nOutHighLight;
		*(int*)((IntPtr)t + 28) = noutShadow;
		return t;
	}

	/// <summary>
	/// Any nonzero value in the first byte means the effect is on.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetEffect(CGACAMLuminance* t)
	{
		return *(byte*)t != 0;
	}

	internal unsafe static double GetInGamma(CGACAMLuminance* t)
	{
		return *((double*)((IntPtr)t + 8));
	}

	internal unsafe static int GetInHighLight(CGACAMLuminance* t)
	{
		return *(int*)((IntPtr)t + 16);
	}

	internal unsafe static int GetInShadow(CGACAMLuminance* t)
	{
		return *(int*)((IntPtr)t + 20);
	}

	internal unsafe static int GetOutHighLight(CGACAMLuminance* t)
	{
		return *(int*)((IntPtr)t + 24);
	}

	internal unsafe static int GetOutShadow(CGACAMLuminance* t)
	{
		return *(int*)((IntPtr)t + 28);
	}

	/// <summary>
	/// Reads the GC handle that is the impl's only field, takes the managed GarnetAcquisition it
	/// targets, and copies that object's stage X and Y into the caller's CPosition. The caller owns
	/// result, and the same pointer is returned.
	/// </summary>
	internal unsafe static CPosition* GetXYStagePosition(CGarnetAcquisition.CImpl* t, CPosition* result)
	{
		// The int at offset 0 of the impl is the handle value. Destroy zeroes it, so this must not
		// be called after Destroy.
		GCHandle handle = (GCHandle)new IntPtr(*(int*)t);
		GarnetAcquisition garnetAcquisition = (GarnetAcquisition)handle.Target;
		Construct(result, garnetAcquisition.XYStagePositionValue.X, garnetAcquisition.XYStagePositionValue.Y);
		return result;
	}

	/// <summary>
	/// Allocates a 4-byte impl that holds only a GC handle. If Construct throws, the finally block frees
	/// the raw block so a failed constructor does not leak it.
	/// </summary>
	internal unsafe static CGarnetAcquisition* Construct(CGarnetAcquisition* t, void* pData, uint nSize)
	{
		// completed stays false only if the impl Construct throws; that is the one case the
		// finally block undoes.
		bool completed = false;
		CGarnetAcquisition.CImpl* ptr = (CGarnetAcquisition.CImpl*)@new(4u);
		CGarnetAcquisition.CImpl* impl;
		try
		{
			if (ptr != null)
			{
				// The impl overload receives the same data and size, and its return value becomes
				// the pointer stored in t.
				impl = Construct(ptr, pData, nSize);
				completed = true;
			}
			else
			{
				// A failed allocation is not treated as an error: t gets a null impl, which
				// Destroy accepts.
				impl = null;
				completed = true;
			}
		}
		finally
		{
			// When the impl constructor threw, the raw block is freed before the exception keeps
			// propagating, so t is never written.
			if (!completed)
			{
				delete(ptr);
			}
		}
		*(int*)t = (int)impl;
		return t;
	}

	/// <summary>
	/// Frees the GC handle so the managed object can be collected, zeroes the handle slot, then
	/// deletes the impl. The outer pointer in t is not cleared; Release does that for heap
	/// instances.
	/// </summary>
	internal unsafe static void Destroy(CGarnetAcquisition* t)
	{
		CGarnetAcquisition.CImpl* ptr = (CGarnetAcquisition.CImpl*)(*(int*)t);
		if (ptr != null)
		{
			GCHandle handle = (GCHandle)new IntPtr(*(int*)ptr);
			handle.Free();
			*(int*)ptr = 0;
			delete(ptr);
		}
	}

	/// <summary>
	/// Frees the handle held in the first 4 bytes and zeroes it; ar, bn, bo, bp and bq use the same
	/// pattern.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void Destroy(x* t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)t);
		handle.Free();
		*(int*)t = 0;
	}

	/// <summary>
	/// Only the lens name at offset 0 is released; the other lens fields are plain values that need
	/// no cleanup.
	/// </summary>
	internal unsafe static void Destroy(CObjLens* t)
	{
		wg((std.wstring*)t);
	}

	/// <summary>
	/// Copies the red, green and blue corrections of the managed GarnetHead behind the impl's
	/// handle into the caller's struct.
	/// </summary>
	internal unsafe static CRGBCorrection* GetRGBCorrection(CGarnetHead.CImpl* t, CRGBCorrection* result)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)t);
		GarnetHead garnetHead = (GarnetHead)handle.Target;
		Construct(result, garnetHead.RGBCorrectionValue.RedCorrection, garnetHead.RGBCorrectionValue.GreenCorrection, garnetHead.RGBCorrectionValue.BlueCorrection);
		return result;
	}

	/// <summary>
	/// Reads the level correction once from the managed head, then copies its six members into the
	/// caller's luminance struct in constructor order.
	/// </summary>
	internal unsafe static CGACAMLuminance* GetLevelCorrection(CGarnetHead.CImpl* t, CGACAMLuminance* result)
	{
		GACAMLuminance levelCorrectionValue = ((GarnetHead)((GCHandle)new IntPtr(*(int*)t)).Target).LevelCorrectionValue;
		Construct(result, levelCorrectionValue.bEffect, levelCorrectionValue.dInGamma, levelCorrectionValue.lInHighLight, levelCorrectionValue.lInShadow, levelCorrectionValue.lOutHighLight, levelCorrectionValue.lOutShadow);
		return result;
	}

	/// <summary>
	/// Same allocate-then-construct pattern as the acquisition: the impl is deleted only if Construct throws.
	/// </summary>
	internal unsafe static CGarnetHead* Construct(CGarnetHead* t, void* pData, uint nSize)
	{
		bool completed = false;
		CGarnetHead.CImpl* ptr = (CGarnetHead.CImpl*)@new(4u);
		CGarnetHead.CImpl* impl;
		try
		{
			if (ptr != null)
			{
				// The impl overload builds the managed side from pData and nSize; its return value
				// is what t stores.
				impl = Construct(ptr, pData, nSize);
				completed = true;
			}
			else
			{
				// With no memory, the head keeps a null impl instead of throwing.
				impl = null;
				completed = true;
			}
		}
		finally
		{
			if (!completed)
			{
				delete(ptr);
			}
		}
		*(int*)t = (int)impl;
		return t;
	}

	internal unsafe static void Destroy(CGarnetHead* t)
	{
		// A null impl is allowed here, matching the null result Construct stores when allocation fails.
		CGarnetHead.CImpl* ptr = (CGarnetHead.CImpl*)(*(int*)t);
		if (ptr != null)
		{
			GCHandle handle = (GCHandle)new IntPtr(*(int*)ptr);
			handle.Free();
			*(int*)ptr = 0;
			delete(ptr);
		}
	}

	/// <summary>
	/// The vector keeps begin, end and capacity-end at offsets 4, 8 and 12; offset 0 is left alone.
	/// Doubles need no per-element cleanup, so only the block is freed, and zeroing all three
	/// pointers leaves an empty vector.
	/// </summary>
	internal unsafe static void Destroy(std.vector<double>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			delete((void*)begin);
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static void Destroy(ar* t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)t);
		handle.Free();
		*(int*)t = 0;
	}

	/// <summary>
	/// Same as for doubles: AE speeds are plain 8-byte pairs, so only the block is freed.
	/// </summary>
	internal unsafe static void Destroy(std.vector<CGACAMAESpeed>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			delete((void*)begin);
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	internal unsafe static void Destroy(std.vector<EGACAMExpAdjust>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			delete((void*)begin);
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	/// <summary>
	/// Lens elements own strings, so this goes through Tidy, which releases each string before
	/// freeing the block.
	/// </summary>
	internal unsafe static void Destroy(std.vector<CObjLens>* t)
	{
		Tidy(t);
	}

	internal unsafe static void Destroy(std.vector<CPosition>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			delete((void*)begin);
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	/// <summary>
	/// Channel elements own strings, so each is destroyed through Destroy before the block is freed; a
	/// plain delete would leak them.
	/// </summary>
	internal unsafe static void Destroy(std.vector<CColorChannel>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
			// Elements are destroyed only from begin to end, because only that range holds
			// constructed channels; the rest of the capacity holds none.
			Destroy((CColorChannel*)begin, (CColorChannel*)(*(int*)((IntPtr)t + 8)), (std.allocator<CColorChannel>*)t, iteratorTag);
			// Offset 4 is read again here; it still holds the same value as begin.
			delete((void*)(*(int*)((IntPtr)t + 4)));
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	internal unsafe static void Destroy(std.vector<EGACAMAEMode>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			delete((void*)begin);
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	/// <summary>
	/// The count is (end - begin) &gt;&gt; 3, that is, bytes divided by 8. For example, begin
	/// 0x1000 and end 0x1028 span 40 bytes, which is 5 doubles. A null begin means no buffer and a
	/// size of 0.
	/// </summary>
	internal unsafe static uint Size(std.vector<double>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		uint result;
		if (begin == 0)
		{
			result = 0u;
		}
		else
		{
			result = (uint)(*(int*)((IntPtr)t + 8) - (int)begin >> 3);
		}
		return result;
	}

	/// <summary>
	/// A capacity of 0 allocates nothing and returns false. Above 536870911 the byte size would
	/// overflow 32 bits (the limit times 8 is about 4 GiB), so VectorTooLong is called first.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Reserve(std.vector<double>* t, uint _Capacity)
	{
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
		// All three pointers were zeroed above, so any earlier buffer is no longer reachable from
		// the vector; Assign deletes its old buffer before calling this.
		bool result;
		if (_Capacity == 0u)
		{
			result = false;
		}
		else
		{
			if (_Capacity > 536870911u)
			{
				VectorTooLong();
			}
			// Begin and end both start at the new block, so the vector is empty with room for
			// _Capacity elements; for example, a capacity of 4 puts the capacity end 32 bytes past
			// begin.
			double* ptr = Allocate((std.allocator<double>*)t, _Capacity);
			*(int*)((IntPtr)t + 4) = (int)ptr;
			*(int*)((IntPtr)t + 8) = (int)ptr;
			*(int*)((IntPtr)t + 12) = (int)_Capacity * 8 + (int)ptr;
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Same as Destroy for doubles: free the block if there is one, then zero begin, end and
	/// capacity-end.
	/// </summary>
	internal unsafe static void Tidy(std.vector<double>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			delete((void*)begin);
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	/// <summary>
	/// Writes *_Val into _Count consecutive doubles starting at _Ptr and returns the address just
	/// past the last one written. With _Count 0 nothing is written and _Ptr is returned. The vector
	/// argument is not used.
	/// </summary>
	internal unsafe static double* Fill(std.vector<double>* t, double* _Ptr, uint _Count, double* _Val)
	{
		double* ptr = _Ptr;
		uint remaining = _Count;
		if (_Count > 0u)
		{
			do
			{
				*ptr = *_Val;
				remaining--;
				ptr++;
			}
			while (remaining > 0u);
		}

		// The end is computed from the count, not from the loop pointer, and both give the same
		// address; for example, 3 doubles from 0x2000 end at 0x2018.
		return (double*)((int)(_Count * 8u) + (nint)_Ptr);
	}

	/// <summary>
	/// Shifts by 3 because each AE speed is 8 bytes: two 32-bit values.
	/// </summary>
	internal unsafe static uint Size(std.vector<CGACAMAESpeed>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		uint result;
		if (begin == 0)
		{
			result = 0u;
		}
		else
		{
			result = (uint)(*(int*)((IntPtr)t + 8) - (int)begin >> 3);
		}
		return result;
	}

	/// <summary>
	/// Same as Reserve for doubles, with 8-byte elements and therefore the same 536870911 limit.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Reserve(std.vector<CGACAMAESpeed>* t, uint _Capacity)
	{
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
		bool result;
		if (_Capacity == 0u)
		{
			result = false;
		}
		else
		{
			if (_Capacity > 536870911u)
			{
				AESpeedsTooLong();
			}
			CGACAMAESpeed* ptr = Allocate((std.allocator<CGACAMAESpeed>*)t, _Capacity);
			*(int*)((IntPtr)t + 4) = (int)ptr;
			*(int*)((IntPtr)t + 8) = (int)ptr;
			*(int*)((IntPtr)t + 12) = (int)_Capacity * 8 + (int)ptr;
			result = true;
		}
		return result;
	}

	internal unsafe static void Tidy(std.vector<CGACAMAESpeed>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			delete((void*)begin);
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	/// <summary>
	/// Enum elements are 4 bytes, so the byte span is shifted right by 2.
	/// </summary>
	internal unsafe static uint Size(std.vector<EGACAMExpAdjust>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		uint result;
		if (begin == 0)
		{
			result = 0u;
		}
		else
		{
			result = (uint)(*(int*)((IntPtr)t + 8) - (int)begin >> 2);
		}
		return result;
	}

	/// <summary>
	/// 1073741823 is the largest count whose byte size at 4 bytes each still fits in 32 bits:
	/// 1073741823 * 4 = 4294967292.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Reserve(std.vector<EGACAMExpAdjust>* t, uint _Capacity)
	{
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
		bool result;
		if (_Capacity == 0u)
		{
			result = false;
		}
		else
		{
			if (_Capacity > 1073741823u)
			{
				ExpAdjustsTooLong();
			}
			EGACAMExpAdjust* ptr = Allocate((std.allocator<EGACAMExpAdjust>*)t, _Capacity);
			*(int*)((IntPtr)t + 4) = (int)ptr;
			*(int*)((IntPtr)t + 8) = (int)ptr;
			*(int*)((IntPtr)t + 12) = (int)_Capacity * 4 + (int)ptr;
			result = true;
		}
		return result;
	}

	internal unsafe static void Tidy(std.vector<EGACAMExpAdjust>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			delete((void*)begin);
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	/// <summary>
	/// Lens elements are 48 bytes, not a power of two, so this divides instead of shifting; for
	/// example, a 144-byte span holds 3 lenses.
	/// </summary>
	internal unsafe static uint Size(std.vector<CObjLens>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		uint result;
		if (begin == 0)
		{
			result = 0u;
		}
		else
		{
			result = (uint)((*(int*)((IntPtr)t + 8) - (int)begin) / 48);
		}
		return result;
	}

	/// <summary>
	/// Releases the string in every constructed lens from begin to end, then frees the block and
	/// zeroes the three pointers. A null begin skips straight to the zeroing.
	/// </summary>
	internal unsafe static void Tidy(std.vector<CObjLens>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			CObjLens* end = (CObjLens*)(*(int*)((IntPtr)t + 8));
			CObjLens* current;
			// Steps exactly 48 bytes, so end must lie a whole number of lenses past begin or the
			// loop never meets it.
			for (current = (CObjLens*)begin; current != end; current = (CObjLens*)((IntPtr)current + 48))
			{
				wg((std.wstring*)current);
			}
			delete((void*)(*(int*)((IntPtr)t + 4)));
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	/// <summary>
	/// A CPosition is two 64-bit coordinates, 16 bytes, hence the shift by 4.
	/// </summary>
	internal unsafe static uint Size(std.vector<CPosition>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		uint result;
		if (begin == 0)
		{
			result = 0u;
		}
		else
		{
			result = (uint)(*(int*)((IntPtr)t + 8) - (int)begin >> 4);
		}
		return result;
	}

	/// <summary>
	/// 268435455 * 16 = 4294967280, the largest 16-byte count whose size fits in 32 bits.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Reserve(std.vector<CPosition>* t, uint _Capacity)
	{
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
		bool result;
		if (_Capacity == 0u)
		{
			result = false;
		}
		else
		{
			if (_Capacity > 268435455u)
			{
				PositionsTooLong();
			}
			CPosition* ptr = Allocate((std.allocator<CPosition>*)t, _Capacity);
			*(int*)((IntPtr)t + 4) = (int)ptr;
			*(int*)((IntPtr)t + 8) = (int)ptr;
			*(int*)((IntPtr)t + 12) = (int)_Capacity * 16 + (int)ptr;
			result = true;
		}
		return result;
	}

	internal unsafe static void Tidy(std.vector<CPosition>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			delete((void*)begin);
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	/// <summary>
	/// Channels are 96 bytes each; for example, 288 bytes between begin and end is 3 channels.
	/// </summary>
	internal unsafe static uint Size(std.vector<CColorChannel>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		uint result;
		if (begin == 0)
		{
			result = 0u;
		}
		else
		{
			result = (uint)((*(int*)((IntPtr)t + 8) - (int)begin) / 96);
		}
		return result;
	}

	/// <summary>
	/// 44739242 is the largest count of 96-byte channels that fits in 32 bits: 44739242 * 96 =
	/// 4294967232, which is 64 bytes short of 2^32.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Reserve(std.vector<CColorChannel>* t, uint _Capacity)
	{
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
		bool result;
		if (_Capacity == 0u)
		{
			result = false;
		}
		else
		{
			if (_Capacity > 44739242u)
			{
				ChannelsTooLong();
			}
			CColorChannel* ptr = Allocate((std.allocator<CColorChannel>*)t, _Capacity);
			*(int*)((IntPtr)t + 4) = (int)ptr;
			*(int*)((IntPtr)t + 8) = (int)ptr;
			*(int*)((IntPtr)t + 12) = (int)_Capacity * 96 + (int)ptr;
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Same steps as Destroy for channel vectors: destroy each constructed channel, free the block,
	/// zero the pointers.
	/// </summary>
	internal unsafe static void Tidy(std.vector<CColorChannel>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
			Destroy((CColorChannel*)begin, (CColorChannel*)(*(int*)((IntPtr)t + 8)), (std.allocator<CColorChannel>*)t, iteratorTag);
			delete((void*)(*(int*)((IntPtr)t + 4)));
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	/// <summary>
	/// AE modes are 4-byte enums, so the byte span is shifted right by 2.
	/// </summary>
	internal unsafe static uint Size(std.vector<EGACAMAEMode>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		uint result;
		if (begin == 0)
		{
			result = 0u;
		}
		else
		{
			result = (uint)(*(int*)((IntPtr)t + 8) - (int)begin >> 2);
		}
		return result;
	}

	/// <summary>
	/// Same 1073741823 limit as exposure adjustments, since both element types are 4 bytes.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Reserve(std.vector<EGACAMAEMode>* t, uint _Capacity)
	{
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
		bool result;
		if (_Capacity == 0u)
		{
			result = false;
		}
		else
		{
			if (_Capacity > 1073741823u)
			{
				AEModesTooLong();
			}
			EGACAMAEMode* ptr = Allocate((std.allocator<EGACAMAEMode>*)t, _Capacity);
			*(int*)((IntPtr)t + 4) = (int)ptr;
			*(int*)((IntPtr)t + 8) = (int)ptr;
			*(int*)((IntPtr)t + 12) = (int)_Capacity * 4 + (int)ptr;
			result = true;
		}
		return result;
	}

	internal unsafe static void Tidy(std.vector<EGACAMAEMode>* t)
	{
		uint begin = (uint)(*(int*)((IntPtr)t + 4));
		if (begin != 0)
		{
			delete((void*)begin);
		}
		*(int*)((IntPtr)t + 4) = 0;
		*(int*)((IntPtr)t + 8) = 0;
		*(int*)((IntPtr)t + 12) = 0;
	}

	/// <summary>
	/// The element count argument is ignored; the whole block is freed by address.
	/// </summary>
	internal unsafe static void Deallocate(std.allocator<double>* t, double* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static void Deallocate(std.allocator<CGACAMAESpeed>* t, CGACAMAESpeed* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static void Deallocate(std.allocator<EGACAMExpAdjust>* t, EGACAMExpAdjust* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Releases the lens string in each element of [_First, _Last), stepping 48 bytes. The storage
	/// itself is left for the caller to free.
	/// </summary>
	internal unsafe static void Destroy(std.vector<CObjLens>* t, CObjLens* _First, CObjLens* _Last)
	{
		CObjLens* ptr;
		for (ptr = _First; ptr != _Last; ptr = (CObjLens*)((IntPtr)ptr + 48))
		{
			wg((std.wstring*)ptr);
		}
	}

	internal unsafe static void Deallocate(std.allocator<CObjLens>* t, CObjLens* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static void Deallocate(std.allocator<CPosition>* t, CPosition* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Forwards to the range overload that takes an allocator, passing the vector pointer itself as
	/// that allocator.
	/// </summary>
	internal unsafe static void Destroy(std.vector<CColorChannel>* t, CColorChannel* _First, CColorChannel* _Last)
	{
		std._Nonscalar_ptr_iterator_tag iteratorTag = default(std._Nonscalar_ptr_iterator_tag);
		Destroy(_First, _Last, (std.allocator<CColorChannel>*)t, iteratorTag);
	}

	internal unsafe static void Deallocate(std.allocator<CColorChannel>* t, CColorChannel* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal unsafe static void Deallocate(std.allocator<EGACAMAEMode>* t, EGACAMAEMode* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Same body as UninitializedCopy: copies the doubles in [_First, _Last) to _Ptr with memmove_s
	/// and returns the end of the copied range. The vector argument is unused.
	/// </summary>
	internal unsafe static double* oh(std.vector<double>* t, double* _First, double* _Last, double* _Ptr)
	{
		uint count = (uint)(int)((nint)_Last - (nint)_First >> 3);
		int byteCount = (int)count * 8;
		nint end = byteCount + (nint)_Ptr;
		if (count > 0u)
		{
			memmove_s(_Ptr, (uint)byteCount, _First, (uint)byteCount);
		}
		return (double*)end;
	}

	/// <summary>
	/// Places [_First, _Last) so that it ends at _Dest and returns its new start; for example, 2
	/// doubles ending at 0x3010 start at 0x3000. memmove_s copes with overlapping ranges, so
	/// elements can be shifted toward higher addresses within one buffer.
	/// </summary>
	internal unsafe static double* CopyBackward(double* _First, double* _Last, double* _Dest)
	{
		int count = (int)((nint)_Last - (nint)_First >> 3);
		int byteCount = count * 8;
		double* ptr = (double*)((nint)_Dest - byteCount);
		if (count > 0)
		{
			memmove_s(ptr, (uint)byteCount, _First, (uint)byteCount);
		}
		return ptr;
	}

	/// <summary>
	/// Walks from the end toward the start one 4-byte value at a time, so a destination that
	/// overlaps at a higher address is read before it is overwritten. Returns the start of the
	/// destination range; an empty range returns _Dest unchanged.
	/// </summary>
	internal unsafe static EGACAMExpAdjust* CopyBackward(EGACAMExpAdjust* _First, EGACAMExpAdjust* _Last, EGACAMExpAdjust* _Dest)
	{
		EGACAMExpAdjust* ptr = _Last;
		EGACAMExpAdjust* dest = _Dest;
		if (_First != _Last)
		{
			do
			{
				ptr = (EGACAMExpAdjust*)((IntPtr)ptr - 4);
				dest = (EGACAMExpAdjust*)((IntPtr)dest - 4);
				*(int*)dest = *(int*)ptr;
			}
			while (ptr != _First);
		}
		return dest;
	}

	/// <summary>
	/// As for exposure adjustments, but 48-byte lens elements go through Assign so their strings are assigned
	/// properly.
	/// </summary>
	internal unsafe static CObjLens* CopyBackward(CObjLens* _First, CObjLens* _Last, CObjLens* _Dest)
	{
		CObjLens* ptr = _Last;
		CObjLens* dest = _Dest;
		if (_First != _Last)
		{
			do
			{
				ptr = (CObjLens*)((IntPtr)ptr - 48);
				dest = (CObjLens*)((IntPtr)dest - 48);
				// The destination elements must already be constructed, because Assign replaces
				// their existing strings.
				Assign(dest, ptr);
			}
			while (ptr != _First);
		}
		return dest;
	}

	/// <summary>
	/// Backward copy for 96-byte channels through Assign.
	/// </summary>
	internal unsafe static CColorChannel* CopyBackward(CColorChannel* _First, CColorChannel* _Last, CColorChannel* _Dest)
	{
		CColorChannel* ptr = _Last;
		CColorChannel* dest = _Dest;
		if (_First != _Last)
		{
			do
			{
				ptr = (CColorChannel*)((IntPtr)ptr - 96);
				dest = (CColorChannel*)((IntPtr)dest - 96);
				// As for lenses, the destination channels must already hold constructed strings.
				Assign(dest, ptr);
			}
			while (ptr != _First);
		}
		return dest;
	}

	/// <summary>
	/// Same element-by-element backward copy as for exposure adjustments, for 4-byte mode values.
	/// </summary>
	internal unsafe static EGACAMAEMode* CopyBackward(EGACAMAEMode* _First, EGACAMAEMode* _Last, EGACAMAEMode* _Dest)
	{
		EGACAMAEMode* ptr = _Last;
		EGACAMAEMode* dest = _Dest;
		if (_First != _Last)
		{
			do
			{
				ptr = (EGACAMAEMode*)((IntPtr)ptr - 4);
				dest = (EGACAMAEMode*)((IntPtr)dest - 4);
				*(int*)dest = *(int*)ptr;
			}
			while (ptr != _First);
		}
		return dest;
	}

	/// <summary>
	/// Placement construction. If Construct throws, the no-op placement delete runs, so the caller's
	/// storage is never freed here.
	/// </summary>
	internal unsafe static void Construct(std.allocator<CObjLens>* t, CObjLens* _Ptr, CObjLens* _Val)
	{
		bool completed = false;
		try
		{
			if (_Ptr != null)
			{
				// Copy-constructs the lens at _Ptr from _Val; a null _Ptr is skipped and counts as
				// completed.
				Construct(_Ptr, _Val);
				completed = true;
			}
			else
			{
				completed = true;
			}
		}
		finally
		{
			if (!completed)
			{
				// This two-argument delete is the empty overload, so nothing is freed on failure.
				delete(_Ptr, _Ptr);
			}
		}
	}

	/// <summary>
	/// Same placement pattern for channels: a null _Ptr constructs nothing, and a throwing
	/// constructor frees nothing.
	/// </summary>
	internal unsafe static void Construct(std.allocator<CColorChannel>* t, CColorChannel* _Ptr, CColorChannel* _Val)
	{
		bool completed = false;
		try
		{
			if (_Ptr != null)
			{
				Construct(_Ptr, _Val);
				completed = true;
			}
			else
			{
				completed = true;
			}
		}
		finally
		{
			if (!completed)
			{
				delete(_Ptr, _Ptr);
			}
		}
	}

	/// <summary>
	/// Two values are unequal when their first 4-byte fields differ; nothing else is compared. The
	/// ab, ae, ag, ai and ba overloads below do the same.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqual(std.z* t, std.z* _Right)
	{
		return *(int*)t != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqual(std.ab* t, std.ab* _Right)
	{
		return *(int*)t != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqual(std.ae* t, std.ae* _Right)
	{
		return *(int*)t != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqual(std.ag* t, std.ag* _Right)
	{
		return *(int*)t != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqual(std.ai* t, std.ai* _Right)
	{
		return *(int*)t != *(int*)_Right;
	}

	/// <summary>
	/// Does nothing. It is the failure path of placement construction, where the storage belongs to
	/// the caller.
	/// </summary>
	internal unsafe static void delete(void* t, void* arg)
	{
	}

	/// <summary>
	/// The message string sits 12 bytes into the logic_error, and wc returns its characters.
	/// </summary>
	internal unsafe static sbyte* What(std.logic_error* t)
	{
		return wc((std.@string*)((IntPtr)t + 12));
	}

	/// <summary>
	/// Only the 4-byte field at offset 4 is copied; offset 0 of t keeps its own value.
	/// </summary>
	internal unsafe static CZStackAcquisition* Assign(CZStackAcquisition* t, CZStackAcquisition* _Right)
	{
		*(int*)((IntPtr)t + 4) = *(int*)((IntPtr)_Right + 4);
		return t;
	}

	/// <summary>
	/// Records iohResult on the handler stored at offset 4, if there is one, and returns true only
	/// for IOERR_NONE. With no handler the result is still returned, just not recorded.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetResult(CLoadGarnetTIF* t, IOHRESULT iohResult)
	{
		uint handler = (uint)(*(int*)((IntPtr)t + 4));
		if (handler != 0)
		{
			// The trailing 0 is passed through as the third argument of the import.
			iohSetLastError((LPIOHANDLER__*)handler, iohResult, 0);
		}
		return iohResult == IOHRESULT.IOERR_NONE;
	}

	/// <summary>
	/// GetPixelSize is given the int at offset 96, and its result is multiplied by a factor chosen
	/// from the objective. For example, a pixel size of 0.5 with EGAMS_OBJD_60 gives 60 * 0.5 = 30.
	/// </summary>
	internal unsafe static double GetScale(CLoadGarnetTIF* t)
	{
		double pixelSize = GetPixelSize(*(int*)((IntPtr)t + 96));
		double result;
		// Pixel sizes within 1e-7 of zero, such as 5e-8, yield double.MaxValue instead of a
		// product.
		if (Math.Abs(pixelSize) < 1E-07)
		{
			result = double.MaxValue;
		}
		else
		{
			EGAMSObjective eGAMSObjective = GetObjective(t);
			double magnification;
			switch (eGAMSObjective)
			{
			// Factors: OBJA_100 gives 10; OBJA_400, OBJB_200 and OBJC_400 give 40; OBJB_400 and
			// OBJD_60 give 60; any other value also gives 40.
			case EGAMSObjective.EGAMS_OBJA_100:
				magnification = 10.0;
				break;
			case EGAMSObjective.EGAMS_OBJA_400:
			case EGAMSObjective.EGAMS_OBJB_200:
			case EGAMSObjective.EGAMS_OBJC_400:
				magnification = 40.0;
				break;
			case EGAMSObjective.EGAMS_OBJB_400:
			case EGAMSObjective.EGAMS_OBJD_60:
				magnification = 60.0;
				break;
			default:
				magnification = 40.0;
				break;
			}
			// A negative pixel size larger than the tolerance gives a negative scale.
			result = magnification * pixelSize;
		}
		return result;
	}

	/// <summary>
	/// Destroys and frees the head that *pInstance points to, then nulls the caller's pointer, so a
	/// second Release on it does nothing.
	/// </summary>
	internal unsafe static void Release(CGarnetHead** pInstance)
	{
		CGarnetHead* ptr = (CGarnetHead*)(*(int*)pInstance);
		if (ptr != null)
		{
			Destroy(ptr);
			delete(ptr);
		}
		*(int*)pInstance = 0;
	}

	/// <summary>
	/// Same release pattern for an acquisition: destroy the impl, free the object, null the
	/// pointer.
	/// </summary>
	internal unsafe static void Release(CGarnetAcquisition** pInstance)
	{
		CGarnetAcquisition* ptr = (CGarnetAcquisition*)(*(int*)pInstance);
		if (ptr != null)
		{
			Destroy(ptr);
			delete(ptr);
		}
		*(int*)pInstance = 0;
	}

	/// <summary>
	/// Same release pattern for a time-lapse acquisition.
	/// </summary>
	internal unsafe static void Release(CTimeLapseAcquisition** pInstance)
	{
		CTimeLapseAcquisition* ptr = (CTimeLapseAcquisition*)(*(int*)pInstance);
		if (ptr != null)
		{
			Destroy(ptr);
			delete(ptr);
		}
		*(int*)pInstance = 0;
	}

	/// <summary>
	/// Same release pattern for a tiled-image acquisition.
	/// </summary>
	internal unsafe static void Release(CTiledImageAcquisition** pInstance)
	{
		CTiledImageAcquisition* ptr = (CTiledImageAcquisition*)(*(int*)pInstance);
		if (ptr != null)
		{
			Destroy(ptr);
			delete(ptr);
		}
		*(int*)pInstance = 0;
	}

	/// <summary>
	/// Copies channels forward through Assign and returns the end of the destination range.
	/// </summary>
	internal unsafe static CColorChannel* Copy(CColorChannel* _First, CColorChannel* _Last, CColorChannel* _Dest)
	{
		CColorChannel* ptr = _Dest;
		CColorChannel* source;
		for (source = _First; source != _Last; source = (CColorChannel*)((IntPtr)source + 96))
		{
			// The destination channels must already be constructed, because Assign overwrites
			// their strings.
			Assign(ptr, source);
			ptr = (CColorChannel*)((IntPtr)ptr + 96);
		}
		return ptr;
	}

	/// <summary>
	/// Lens layout: the name wstring at 0, a double at 32, the objective enum at 40 and flag bytes
	/// at 44 and 45, within the 48 bytes the vector code steps over.
	/// </summary>
	internal unsafe static CObjLens* Assign(CObjLens* t, CObjLens* rhd)
	{
		we((std.wstring*)t, (std.wstring*)rhd);
		*((double*)((IntPtr)t + 32)) = *((double*)((IntPtr)rhd + 32));
		*(int*)((IntPtr)t + 40) = *(int*)((IntPtr)rhd + 40);
		*(byte*)((IntPtr)t + 44) = *(byte*)((IntPtr)rhd + 44);
		*(byte*)((IntPtr)t + 45) = *(byte*)((IntPtr)rhd + 45);
		return t;
	}

	/// <summary>
	/// The name string is the first field, so the lens address doubles as the string address.
	/// </summary>
	internal unsafe static std.wstring* rh(CObjLens* t)
	{
		return (std.wstring*)t;
	}

	internal unsafe static double ri(CObjLens* t)
	{
		return *((double*)((IntPtr)t + 32));
	}

	internal unsafe static EGAMSObjective GetObjective(CObjLens* t)
	{
		return *(EGAMSObjective*)((IntPtr)t + 40);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool rk(CObjLens* t)
	{
		return *(byte*)((IntPtr)t + 44) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool rl(CObjLens* t)
	{
		return *(byte*)((IntPtr)t + 45) != 0;
	}

	/// <summary>
	/// X and Y are 64-bit values at offsets 0 and 8, 16 bytes in all; the default is (0, 0).
	/// </summary>
	internal unsafe static CPosition* Construct(CPosition* t)
	{
		*(long*)t = 0L;
		*(long*)((IntPtr)t + 8) = 0L;
		return t;
	}

	/// <summary>
	/// Stores the coordinates as given, with no range check.
	/// </summary>
	internal unsafe static CPosition* Construct(CPosition* t, long X, long Y)
	{
		*(long*)t = X;
		*(long*)((IntPtr)t + 8) = Y;
		return t;
	}

	internal unsafe static long GetX(CPosition* t)
	{
		return *(long*)t;
	}

	internal unsafe static long GetY(CPosition* t)
	{
		return *(long*)((IntPtr)t + 8);
	}

	/// <summary>
	/// Three 16-bit corrections at offsets 0, 2 and 4; the default is all zero.
	/// </summary>
	internal unsafe static CRGBCorrection* Construct(CRGBCorrection* t)
	{
		*(short*)t = 0;
		*(short*)((IntPtr)t + 2) = 0;
		*(short*)((IntPtr)t + 4) = 0;
		return t;
	}

	internal unsafe static CRGBCorrection* Construct(CRGBCorrection* t, short nRedCorrection, short nGreenCorrection, short nBlueCorrection)
	{
		*(short*)t = nRedCorrection;
		*(short*)((IntPtr)t + 2) = nGreenCorrection;
		*(short*)((IntPtr)t + 4) = nBlueCorrection;
		return t;
	}

	internal unsafe static short GetRedCorrection(CRGBCorrection* t)
	{
		return *(short*)t;
	}

	internal unsafe static short GetGreenCorrection(CRGBCorrection* t)
	{
		return *(short*)((IntPtr)t + 2);
	}

	internal unsafe static short GetBlueCorrection(CRGBCorrection* t)
	{
		return *(short*)((IntPtr)t + 4);
	}

	/// <summary>
	/// Scale settings copy: the vector of doubles at offset 128 goes through Assign so it gets its own
	/// buffer.
	/// </summary>
	internal unsafe static CScaleSettings* Assign(CScaleSettings* t, CScaleSettings* rhd)
	{
		*(int*)t = *(int*)rhd;
		// String fields are 28 bytes apart here as in the other settings; for example 36, 64 and
		// 92 precede the double at 120.
		we((std.wstring*)((IntPtr)t + 4), (std.wstring*)((IntPtr)rhd + 4));
		*(int*)((IntPtr)t + 32) = *(int*)((IntPtr)rhd + 32);
		we((std.wstring*)((IntPtr)t + 36), (std.wstring*)((IntPtr)rhd + 36));
		we((std.wstring*)((IntPtr)t + 64), (std.wstring*)((IntPtr)rhd + 64));
		we((std.wstring*)((IntPtr)t + 92), (std.wstring*)((IntPtr)rhd + 92));
		*((double*)((IntPtr)t + 120)) = *((double*)((IntPtr)rhd + 120));
		Assign((std.vector<double>*)((IntPtr)t + 128), (std.vector<double>*)((IntPtr)rhd + 128));
		// The string at 144 ends at 172 and the next double starts at 176; the 4 bytes between
		// them are not copied.
		we((std.wstring*)((IntPtr)t + 144), (std.wstring*)((IntPtr)rhd + 144));
		*((double*)((IntPtr)t + 176)) = *((double*)((IntPtr)rhd + 176));
		*((double*)((IntPtr)t + 184)) = *((double*)((IntPtr)rhd + 184));
		we((std.wstring*)((IntPtr)t + 192), (std.wstring*)((IntPtr)rhd + 192));
		*(byte*)((IntPtr)t + 220) = *(byte*)((IntPtr)rhd + 220);
		*(byte*)((IntPtr)t + 221) = *(byte*)((IntPtr)rhd + 221);
		*((double*)((IntPtr)t + 224)) = *((double*)((IntPtr)rhd + 224));
		*((double*)((IntPtr)t + 232)) = *((double*)((IntPtr)rhd + 232));
		*((double*)((IntPtr)t + 240)) = *((double*)((IntPtr)rhd + 240));
		*((double*)((IntPtr)t + 248)) = *((double*)((IntPtr)rhd + 248));
		we((std.wstring*)((IntPtr)t + 256), (std.wstring*)((IntPtr)rhd + 256));
		we((std.wstring*)((IntPtr)t + 284), (std.wstring*)((IntPtr)rhd + 284));
		*((double*)((IntPtr)t + 312)) = *((double*)((IntPtr)rhd + 312));
		*((double*)((IntPtr)t + 320)) = *((double*)((IntPtr)rhd + 320));
		*((double*)((IntPtr)t + 328)) = *((double*)((IntPtr)rhd + 328));
		*((double*)((IntPtr)t + 336)) = *((double*)((IntPtr)rhd + 336));
		*(byte*)((IntPtr)t + 344) = *(byte*)((IntPtr)rhd + 344);
		*(byte*)((IntPtr)t + 345) = *(byte*)((IntPtr)rhd + 345);
		return t;
	}

	/// <summary>
	/// The style is the first 4 bytes of the settings.
	/// </summary>
	internal unsafe static EScaleStyles GetStyle(CScaleSettings* t)
	{
		return *(EScaleStyles*)t;
	}

	internal unsafe static std.wstring* rw(CScaleSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 4);
	}

	internal unsafe static EScalePositions GetPosition(CScaleSettings* t)
	{
		return *(EScalePositions*)((IntPtr)t + 32);
	}

	internal unsafe static std.wstring* ry(CScaleSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 36);
	}

	internal unsafe static std.wstring* rz(CScaleSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 64);
	}

	internal unsafe static std.wstring* sa(CScaleSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 92);
	}

	internal unsafe static double sb(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 120));
	}

	/// <summary>
	/// Returns the embedded vector itself, so changes made through this pointer change the
	/// settings.
	/// </summary>
	internal unsafe static std.vector<double>* sc(CScaleSettings* t)
	{
		return (std.vector<double>*)((IntPtr)t + 128);
	}

	internal unsafe static std.wstring* sd(CScaleSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 144);
	}

	internal unsafe static double se(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 176));
	}

	internal unsafe static double sf(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 184));
	}

	internal unsafe static std.wstring* sg(CScaleSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 192);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool sh(CScaleSettings* t)
	{
		return *(byte*)((IntPtr)t + 220) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool si(CScaleSettings* t)
	{
		return *(byte*)((IntPtr)t + 221) != 0;
	}

	internal unsafe static double sj(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 224));
	}

	internal unsafe static double sk(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 232));
	}

	internal unsafe static double sl(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 240));
	}

	internal unsafe static double sm(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 248));
	}

	internal unsafe static std.wstring* sn(CScaleSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 256);
	}

	internal unsafe static std.wstring* so(CScaleSettings* t)
	{
		return (std.wstring*)((IntPtr)t + 284);
	}

	internal unsafe static double sp(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 312));
	}

	internal unsafe static double sq(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 320));
	}

	internal unsafe static double sr(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 328));
	}

	internal unsafe static double ss(CScaleSettings* t)
	{
		return *((double*)((IntPtr)t + 336));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool st(CScaleSettings* t)
	{
		return *(byte*)((IntPtr)t + 344) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool su(CScaleSettings* t)
	{
		return *(byte*)((IntPtr)t + 345) != 0;
	}

	/// <summary>
	/// Self-assignment returns at once. Otherwise one of three cases applies: the source fits
	/// within the current size, fits within the current capacity, or needs a new buffer.
	/// </summary>
	internal unsafe static std.vector<double>* Assign(std.vector<double>* t, std.vector<double>* _Right)
	{
		if (t != _Right)
		{
			uint rightBegin = (uint)(*(int*)((IntPtr)_Right + 4));
			int rightEnd = 0;
			int rightCount = 0;
			if (rightBegin != 0)
			{
				rightEnd = *(int*)((IntPtr)_Right + 8);
				rightCount = rightEnd - (int)rightBegin >> 3;
			}
			// An empty source just clears t and keeps no copy.
			if (rightCount == 0)
			{
				Clear(t);
			}
			else
			{
				uint begin = (uint)(*(int*)((IntPtr)t + 4));
				int size;
				if (begin == 0)
				{
					size = 0;
				}
				else
				{
					size = *(int*)((IntPtr)t + 8) - (int)begin >> 3;
				}
				// Case 1: overwrite the first rightCount elements and pull end back; for example,
				// size 5 and a 3-element source leave end at begin + 24.
				if ((uint)rightCount <= (uint)size)
				{
					Copy((double*)rightBegin, (double*)rightEnd, (double*)begin);
					// The source count is read again from _Right before end is set; it equals
					// rightCount.
					uint newRightBegin = (uint)(*(int*)((IntPtr)_Right + 4));
					int newRightCount;
					if (newRightBegin == 0)
					{
						newRightCount = 0;
					}
					else
					{
						newRightCount = *(int*)((IntPtr)_Right + 8) - (int)newRightBegin >> 3;
					}
					*(int*)((IntPtr)t + 8) = newRightCount * 8 + *(int*)((IntPtr)t + 4);
				}
				else
				{
					int capacity;
					if (begin == 0)
					{
						capacity = 0;
					}
					else
					{
						capacity = *(int*)((IntPtr)t + 12) - (int)begin >> 3;
					}
					// Case 2: the source fits the capacity but exceeds the size. The first Size(t)
					// elements overwrite existing ones and the rest are copied past the old end;
					// for example, size 2, capacity 8 and a 5-element source give 2 overwritten
					// and 3 appended.
					if ((uint)rightCount <= (uint)capacity)
					{
						// middle is the address of source element number Size(t), where the
						// overwritten part stops.
						double* middle = (double*)(Size(t) * 8u + rightBegin);
						Copy((double*)rightBegin, middle, (double*)begin);
						*(int*)((IntPtr)t + 8) = (int)UninitializedCopy(t, middle, (double*)(*(int*)((IntPtr)_Right + 8)), (double*)(*(int*)((IntPtr)t + 8)));
					}
					else
					{
						// The source is larger than the capacity: free the old buffer and allocate
						// one exactly the size of the source. If Reserve gets 0 it allocates nothing.
						if (begin != 0)
						{
							delete((void*)begin);
						}
						// Reserve zeroes the pointers again and allocates exactly Size(_Right)
						// slots, then the whole source is copied in.
						if (Reserve(t, Size(_Right)))
						{
							*(int*)((IntPtr)t + 8) = (int)UninitializedCopy(t, (double*)(*(int*)((IntPtr)_Right + 4)), (double*)(*(int*)((IntPtr)_Right + 8)), (double*)(*(int*)((IntPtr)t + 4)));
						}
					}
				}
			}
		}
		return t;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqual(std.ba* t, std.ba* _Right)
	{
		return *(int*)t != *(int*)_Right;
	}

	/// <summary>
	/// Forward copy of [_First, _Last) to _Dest that returns _Dest plus the byte count; for
	/// example, 3 doubles copied to 0x4000 return 0x4018.
	/// </summary>
	internal unsafe static double* Copy(double* _First, double* _Last, double* _Dest)
	{
		int count = (int)((nint)_Last - (nint)_First >> 3);
		int byteCount = count * 8;
		nint end = byteCount + (nint)_Dest;
		if (count > 0)
		{
			memmove_s(_Dest, (uint)byteCount, _First, (uint)byteCount);
		}
		return (double*)end;
	}

	/// <summary>
	/// Same copy as Copy: doubles need no construction, so copying bytes into unused capacity is
	/// enough. The vector argument is unused.
	/// </summary>
	internal unsafe static double* UninitializedCopy(std.vector<double>* t, double* _First, double* _Last, double* _Ptr)
	{
		uint count = (uint)(int)((nint)_Last - (nint)_First >> 3);
		int byteCount = (int)count * 8;
		nint end = byteCount + (nint)_Ptr;
		if (count > 0u)
		{
			memmove_s(_Ptr, (uint)byteCount, _First, (uint)byteCount);
		}
		return (double*)end;
	}

	/// <summary>
	/// Same allocate-then-construct pattern as the head: an allocation failure leaves a null impl,
	/// and a throwing impl constructor frees the block.
	/// </summary>
	internal unsafe static CTiledImageAcquisition* Construct(CTiledImageAcquisition* t, void* pData, uint nSize)
	{
		bool completed = false;
		CTiledImageAcquisition.CImpl* ptr = (CTiledImageAcquisition.CImpl*)@new(4u);
		CTiledImageAcquisition.CImpl* impl;
		try
		{
			if (ptr != null)
			{
				impl = Construct(ptr, pData, nSize);
				completed = true;
			}
			else
			{
				impl = null;
				completed = true;
			}
		}
		finally
		{
			if (!completed)
			{
				delete(ptr);
			}
		}
		*(int*)t = (int)impl;
		return t;
	}

	/// <summary>
	/// Frees the managed handle, zeroes it, then deletes the impl; a null impl is skipped.
	/// </summary>
	internal unsafe static void Destroy(CTiledImageAcquisition* t)
	{
		CTiledImageAcquisition.CImpl* ptr = (CTiledImageAcquisition.CImpl*)(*(int*)t);
		if (ptr != null)
		{
			GCHandle handle = (GCHandle)new IntPtr(*(int*)ptr);
			handle.Free();
			*(int*)ptr = 0;
			delete(ptr);
		}
	}

	[DebuggerStepThrough]
	internal unsafe static void Destroy(bn* t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)t);
		handle.Free();
		*(int*)t = 0;
	}

	/// <summary>
	/// Same allocate-then-construct pattern for the time-lapse acquisition.
	/// </summary>
	internal unsafe static CTimeLapseAcquisition* Construct(CTimeLapseAcquisition* t, void* pData, uint nSize)
	{
		bool completed = false;
		CTimeLapseAcquisition.CImpl* ptr = (CTimeLapseAcquisition.CImpl*)@new(4u);
		CTimeLapseAcquisition.CImpl* impl;
		try
		{
			if (ptr != null)
			{
				impl = Construct(ptr, pData, nSize);
				completed = true;
			}
			else
			{
				impl = null;
				completed = true;
			}
		}
		finally
		{
			if (!completed)
			{
				delete(ptr);
			}
		}
		*(int*)t = (int)impl;
		return t;
	}

	/// <summary>
	/// Same teardown as for the other pimpl types: free the handle, zero it, delete the impl.
	/// </summary>
	internal unsafe static void Destroy(CTimeLapseAcquisition* t)
	{
		CTimeLapseAcquisition.CImpl* ptr = (CTimeLapseAcquisition.CImpl*)(*(int*)t);
		if (ptr != null)
		{
			GCHandle handle = (GCHandle)new IntPtr(*(int*)ptr);
			handle.Free();
			*(int*)ptr = 0;
			delete(ptr);
		}
	}

	[DebuggerStepThrough]
	internal unsafe static void Destroy(bo* t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)t);
		handle.Free();
		*(int*)t = 0;
	}

	/// <summary>
	/// Zero balance plus a flag byte at 24 set to false, which tw reads back.
	/// </summary>
	internal unsafe static CWhiteBalanceSetting* Construct(CWhiteBalanceSetting* t)
	{
		Construct((CGACAMBalance*)t);
		*(sbyte*)((IntPtr)t + 24) = 0;
		return t;
	}

	/// <summary>
	/// The base is zeroed before Assign, so any field that Assign leaves alone stays zero.
	/// </summary>
	[SpecialName]
	internal unsafe static CWhiteBalanceSetting* Construct(CWhiteBalanceSetting* t, CWhiteBalanceSetting* rhd)
	{
		Construct((CGACAMBalance*)t);
		Assign(t, rhd);
		return t;
	}

	internal unsafe static CGACAMBalance* AsBalance(CWhiteBalanceSetting* t)
	{
		return (CGACAMBalance*)t;
	}

	/// <summary>
	/// Any nonzero byte at offset 24 is true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool tw(CWhiteBalanceSetting* t)
	{
		return *(byte*)((IntPtr)t + 24) != 0;
	}

	[DebuggerStepThrough]
	internal unsafe static void Destroy(bp* t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)t);
		handle.Free();
		*(int*)t = 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsSafeForManagedCode()
	{
		// A reason of uint.MaxValue means the native entry point has not recorded one.
		bool result;
		if (Module1.__native_dllmain_reason == uint.MaxValue)
		{
			result = true;
		}
		else
		{
			// A recorded vcclrit reason also allows managed code, whatever the DllMain reason is.
			if (Module1.__native_vcclrit_reason != uint.MaxValue)
			{
				result = true;
			}
			else
			{
				// With a DllMain reason recorded and no vcclrit reason, managed code is disallowed
				// only while that reason is 0 or 1.
				result = Module1.__native_dllmain_reason != 1u && Module1.__native_dllmain_reason != 0u;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns 0 without using the cookie; the KeepAlive call only keeps a boxed integer alive up
	/// to that point.
	/// </summary>
	internal unsafe static int DoNothing(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True for the default domain until DefaultDomainStarted is set. For any other domain it is
	/// true only while fd is false and native start-up is still uninitialized.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		bool shouldInitialize;
		if (IsDefaultDomain() && !Module1.DefaultDomainStarted)
		{
			shouldInitialize = true;
		}
		else
		{
			// All three conditions must hold; once start-up has moved past __uninitialized,
			// another domain does not initialize again.
			shouldInitialize = IsOtherDomain() && !Module1.fd && Module1.__native_startup_state == __enative_startup_state.__uninitialized;
		}
		return shouldInitialize;
	}

	/// <summary>
	/// Clearing Initialized makes later DomainUnload calls do nothing.
	/// </summary>
	internal static void ResetInitialized()
	{
		Module1.Initialized = 0;
	}

	internal static void ResetUninitialized()
	{
		Module1.Uninitialized = 0;
	}

	/// <summary>
	/// Resets eo to false; ut, uq, ur and us reset the Progress.State fields to Ready in the same
	/// way.
	/// </summary>
	internal static void up()
	{
		Module1.eo = false;
	}

	internal static void uq()
	{
		Module1.ew = Progress.State.Ready;
	}

	internal static void ur()
	{
		Module1.er = Progress.State.Ready;
	}

	internal static void us()
	{
		Module1.ez = Progress.State.Ready;
	}

	internal static void ut()
	{
		Module1.em = Progress.State.Ready;
	}

	/// <summary>
	/// The message is stored first, so if InitializeDefaultDomain throws, Initialize's handler
	/// reports this step's message.
	/// </summary>
	internal unsafe static void InitializeDefaultAppDomain(LanguageSupport* t)
	{
		SetMessage((bq*)t, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
	}

	/// <summary>
	/// Sets this step's message, then hooks DomainUnload to both the domain unload and process exit
	/// events through wq.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void RegisterUnload(LanguageSupport* t)
	{
		SetMessage((bq*)t, "The C++ module failed to load during registration for the unload events.\n");
		wq(DomainUnload);
	}

	internal static void RunAppDomainExit()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callbacks and marks the default domain as not started. If fh is set, it also
	/// calls _cexit and returns native start-up to uninitialized, clearing fh so that part runs
	/// only once. fd is cleared in every case.
	/// </summary>
	internal unsafe static int UninitializeDefaultDomain(void* cookie)
	{
		_exit_callback();
		Module1.DefaultDomainStarted = false;
		// fh decides whether the native runtime teardown runs at all.
		if (Module1.fh)
		{
			_cexit();
			Module1.__native_startup_state = __enative_startup_state.__uninitialized;
			Module1.fh = false;
		}
		// Cleared even when fh was false, so a later NeedsInitialization check can succeed again
		// for another domain.
		Module1.fd = false;
		return 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void DomainUnload(object source, EventArgs arguments)
	{
		// Only the first unload event does the work; Exchange on Uninitialized blocks a second run, and
		// nothing happens unless Initialized is set.
		if (Module1.Initialized != 0 && System.Threading.Interlocked.Exchange(ref Module1.Uninitialized, 1) == 0)
		{
			// Only the last reference also runs the domain-wide cleanup in UninitializeDefaultDomain.
			bool isLastReference = System.Threading.Interlocked.Decrement(ref Module1.ReferenceCount) == 0;
			// The app-domain exit callbacks run for every domain that gets here, before any
			// domain-wide cleanup.
			_app_exit_callback();
			if (isLastReference)
			{
				UninitializeDefaultDomain();
			}
		}
	}

	/// <summary>
	/// Undoes the reference taken by Initialize and runs the exit callbacks, plus the domain-wide
	/// cleanup for the last reference. If any of that throws, wp raises an AggregateException
	/// holding both innerException and the new exception.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void Cleanup(LanguageSupport* t, Exception innerException)
	{
		try
		{
			bool isLastReference = System.Threading.Interlocked.Decrement(ref Module1.ReferenceCount) == 0;
			RunAppDomainExit();
			if (isLastReference)
			{
				UninitializeDefaultDomain();
			}
		}
		catch (Exception ex)
		{
			// The cleanup failure is paired with the exception that made Initialize call Cleanup,
			// so neither is lost.
			wp(innerException, ex);
		}
		catch
		{
			// Catches throws that are not Exception objects too; then only the original exception
			// goes into the aggregate.
			wp(innerException, null);
		}
	}

	/// <summary>
	/// Sets a generic failure message, takes a module reference, then initializes the domain. A
	/// failure anywhere is reported through wn as a TypeLoadException carrying the last message
	/// set.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void Initialize(LanguageSupport* t)
	{
		bool InitializationBlock = false;
		// The increment sits in a finally block inside a constrained region, so the increment and
		// the setting of InitializationBlock happen together; the handlers use that flag to know
		// whether there is a reference to undo.
		System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetMessage((bq*)t, "The C++ module failed to load.\n");
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// ReferenceCount is the count that Cleanup and DomainUnload decrement.
				System.Threading.Interlocked.Increment(ref Module1.ReferenceCount);
				InitializationBlock = true;
			}
			// Methods such as InitializeDefaultAppDomain and RegisterUnload replace the message
			// before their work, so the handlers report the last step begun.
			InitializeDomain(t);
		}
		catch (Exception ex)
		{
			// Undo the count only if it was taken, then report the failure with the message stored
			// by the last SetMessage call.
			if (InitializationBlock)
			{
				Cleanup(t, ex);
			}
			wn(GetMessage((bq*)t), ex);
		}
		catch
		{
			if (InitializationBlock)
			{
				Cleanup(t, null);
			}
			wn(GetMessage((bq*)t), null);
		}
	}

	/// <summary>
	/// LanguageSupport begins with the message handle, so it is built and freed through the bq
	/// overloads.
	/// </summary>
	internal unsafe static LanguageSupport* Construct(LanguageSupport* t)
	{
		Construct((bq*)t);
		return t;
	}

	internal unsafe static void Destroy(LanguageSupport* t)
	{
		Destroy((bq*)t);
	}

	[DebuggerStepThrough]
	internal unsafe static bq* Construct(bq* t)
	{
		// The handle starts with a null target; SetMessage later sets it to the current failure message.
		System.IntPtr value = (System.IntPtr)GCHandle.Alloc(null);
		*(int*)t = (int)value.ToPointer();
		return t;
	}

	[DebuggerStepThrough]
	internal unsafe static void Destroy(bq* t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)t);
		handle.Free();
		*(int*)t = 0;
	}

	/// <summary>
	/// Replaces the handle's target in place. The handle stays the same, so an earlier message
	/// string is no longer held by it.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static bq* SetMessage(bq* t, string message)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)t);
		handle.Target = message;
		return t;
	}

	/// <summary>
	/// Returns null if SetMessage was never called, because Construct allocates the handle with a
	/// null target.
	/// </summary>
	internal unsafe static string GetMessage(bq* t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)t);
		return (string)handle.Target;
	}

	/// <summary>
	/// Rebuilds the GCHandle from LockHandle and returns it boxed; null when no handle has been
	/// stored.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static ValueType GetLockHandle()
	{
		if (Module1.LockHandle != null)
		{
			System.IntPtr pointer = new System.IntPtr(Module1.LockHandle);
			return (ValueType)GCHandle.FromIntPtr(pointer);
		}
		return null;
	}

	/// <summary>
	/// True whenever GetLock returns a non-null value.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockSet()
	{
		return GetLock() != null;
	}

	[DebuggerStepThrough]
	internal unsafe static void AddRef()
	{
		// When no handle exists yet, create one and restart the count; every call then adds one
		// reference, which RemoveRef releases.
		if (!IsLockSet())
		{
			object gcHandleValue = new object();
			Module1.LockHandle = null;
			SetLock(gcHandleValue);
			Module1.LockCount = 0;
		}
		Module1.LockCount++;
	}

	/// <summary>
	/// Always adds a reference, then reports whether a lock object exists afterwards.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryAddRef()
	{
		AddRef();
		return IsLockSet();
	}

	/// <summary>
	/// Each call must follow a matching AddRef; FreeLock runs only when the count comes back to
	/// exactly 0.
	/// </summary>
	[DebuggerStepThrough]
	internal static void RemoveRef()
	{
		Module1.LockCount--;
		if (Module1.LockCount == 0)
		{
			FreeLock();
		}
	}

	/// <summary>
	/// Once a lock reference is obtained, allocates a 128-byte exit list, stores its encoded
	/// address as both begin and end (an empty list), sets the capacity to 32 entries and returns
	/// 1. Otherwise it returns 0 and allocates nothing. 32 entries of 4 bytes fill the 128 bytes.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool expected = true;
		int result = 0;
		if (TryAddRef() == expected)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			// The pointer is stored encoded, so code reading the list must pass it through
			// _decode_pointer first.
			Module1.__onexitbegin_m = (delegate*<void>*)_encode_pointer((void*)intPtr);
			Module1.__onexitend_m = Module1.__onexitbegin_m;
			Module1.__exit_list_size = 32u;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool expected = true;
		if (TryAddRef() == expected)
		{
			// Same 128-byte, 32-entry layout as the module exit list, stored in the app-domain
			// fields.
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			Module1.__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer((void*)intPtr);
			Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
			Module1.__exit_list_size_app_domain = 32u;
		}
		// Always returns 1, even when TryAddRef fails; _initatexit_m instead returns 0 in that case.
		return 1;
	}

	/// <summary>
	/// The handle of the module that contains ThisModule; ResolveMethod resolves tokens against it.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the incoming pointer value as a method metadata token, resolves it in this module and
	/// returns the method's native entry point as a function pointer.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
	{
		return (delegate*<void*>)GetModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer().ToPointer();
	}
}
