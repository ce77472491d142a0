/*
 * Holds the module's helpers for native layouts and its start-up and shut-down steps. The record
 * readers deserialize a record's XML with XmlSerializer and keep the object alive behind a GC
 * handle. That handle is stored as an int in the native CImpl word, and GetHeadRecord later
 * follows it back through two pointers. The loader keeps its host handler and its head record at
 * fixed offsets. The copy helpers copy native classes field by field at their byte offsets, and
 * the per-type Allocate methods size blocks from the element sizes in Types.cs. The static
 * constructor starts the language support once per domain, and the exit callbacks run and free the
 * encoded exit lists on shutdown.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using garnet;

internal unsafe partial class Module1
{
	/// <summary>
	/// NeedsInitialization reports false only when both this flag and fd are set, as the module
	/// tests check. InitializeDefaultDomain sets this flag after running _initatexit_m.
	/// </summary>
	[FixedAddressValueType]
	internal static bool DefaultDomainStarted;

	[FixedAddressValueType]
	internal static bool fd;

	[FixedAddressValueType]
	internal static int ReferenceCount;

	[FixedAddressValueType]
	internal static bool fh;

	[FixedAddressValueType]
	internal static uint __exit_list_size;

	[FixedAddressValueType]
	internal static unsafe void* __onexitbegin_m;

	[FixedAddressValueType]
	internal static unsafe void* __onexitend_m;

	/// <summary>
	/// uint.MaxValue means no reason has been recorded yet, and IsSafeForManagedCode then reports
	/// true. Reasons 0 and 1 make it false unless __native_vcclrit_reason is 1, per the module
	/// tests.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __native_dllmain_reason = uint.MaxValue;

	[FixedAddressValueType]
	internal static uint __native_vcclrit_reason = uint.MaxValue;

	[FixedAddressValueType]
	internal static __enative_startup_state __native_startup_state;

	/// <summary>
	/// Runs once per app domain, when Module1 is first touched. The finally makes Destroy run on
	/// the LanguageSupport even when Initialize throws.
	/// </summary>
	static Module1()
	{
		LanguageSupport languageSupport;
		Construct(&languageSupport);
		try
		{
			Initialize(&languageSupport);
		}
		finally
		{
			Destroy(&languageSupport);
		}
	}

	/// <summary>
	/// Builds the balance part anew from rhd's red, green and blue through Construct rather than by
	/// assignment. It then copies the int at 24 that a black setting keeps after its 24-byte
	/// balance, and returns t for chaining.
	/// </summary>
	internal unsafe static CBlackBalanceSetting* Assign(CBlackBalanceSetting* t, CBlackBalanceSetting* rhd)
	{
		Construct((CGACAMBalance*)t, GetRed((CGACAMBalance*)rhd), GetGreen((CGACAMBalance*)rhd), GetBlue((CGACAMBalance*)rhd));
		*(int*)((IntPtr)t + 24) = *(int*)((IntPtr)rhd + 24);
		return t;
	}

	/// <summary>
	/// Copy constructor: t is raw memory, so the strings are built with wf rather than assigned.
	/// </summary>
	internal unsafe static CColorChannel* Construct(CColorChannel* t, CColorChannel* rhd)
	{
		*(int*)t = *(int*)rhd;
		// Offsets 4, 32 and 60 are three 28-byte strings. The int at 0, the int at 88 and the
		// bytes at 92 and 93 are copied directly.
		wf((std.wstring*)((IntPtr)t + 4), (std.wstring*)((IntPtr)rhd + 4));
		wf((std.wstring*)((IntPtr)t + 32), (std.wstring*)((IntPtr)rhd + 32));
		wf((std.wstring*)((IntPtr)t + 60), (std.wstring*)((IntPtr)rhd + 60));
		*(int*)((IntPtr)t + 88) = *(int*)((IntPtr)rhd + 88);
		*(byte*)((IntPtr)t + 92) = *(byte*)((IntPtr)rhd + 92);
		*(byte*)((IntPtr)t + 93) = *(byte*)((IntPtr)rhd + 93);
		return t;
	}

	/// <summary>
	/// Reads a record's XML into a managed object and returns its new GC handle as an int.
	/// </summary>
	internal unsafe static int ReadRecord(Type type, void* pData, uint nSize)
	{
		// The stream covers exactly nSize bytes from pData, so the record must be complete XML of
		// that length. A malformed record makes Deserialize throw, and then no handle is made.
		object record = new XmlSerializer(type).Deserialize(new UnmanagedMemoryStream((byte*)pData, nSize));
		// The GCHandle keeps the deserialized object alive with no managed reference to it. Its
		// value is cast to int to fit the 4-byte CImpl word.
		return (int)(IntPtr)GCHandle.Alloc(record);
	}

	/// <summary>
	/// Stores the handle of a deserialized GarnetAcquisition in the CImpl word. The record tests
	/// read its stage position back, for example X 120 and Y -45.
	/// </summary>
	internal unsafe static CGarnetAcquisition.CImpl* Construct(CGarnetAcquisition.CImpl* t, void* pData, uint nSize)
	{
		*(int*)t = ReadRecord(typeof(GarnetAcquisition), pData, nSize);
		return t;
	}

	/// <summary>
	/// Same as the acquisition constructor, but deserializes a GarnetHead, whose corrections, pixel
	/// size and objective the loader reads.
	/// </summary>
	internal unsafe static CGarnetHead.CImpl* Construct(CGarnetHead.CImpl* t, void* pData, uint nSize)
	{
		*(int*)t = ReadRecord(typeof(GarnetHead), pData, nSize);
		return t;
	}

	/// <summary>
	/// head is the address of a CGarnetHead. Its first word points to the CImpl, whose first word
	/// is the GC handle. Two dereferences reach the handle, and Target gives back the deserialized
	/// record.
	/// </summary>
	internal unsafe static GarnetHead GetHeadRecord(int head)
	{
		return (GarnetHead)((GCHandle)new IntPtr(*(int*)(*(int*)head))).Target;
	}

	/// <summary>
	/// Reads PixelSize straight from the deserialized XML, so a record with no PixelSize element
	/// yields XmlSerializer's default of 0.
	/// </summary>
	internal unsafe static double GetPixelSize(int head)
	{
		return GetHeadRecord(head).PixelSize;
	}

	/// <summary>
	/// Every per-type TooLong method ends here, so a vector of any element type reports the same
	/// OverflowException message.
	/// </summary>
	internal static void VectorTooLong()
	{
		throw new OverflowException("vector<T> too long");
	}

	internal unsafe static double* Allocate(std.allocator<double>* t, uint _Count)
	{
		return (double*)@new(_Count * 8u);
	}

	internal static void AESpeedsTooLong()
	{
		VectorTooLong();
	}

	/// <summary>
	/// CGACAMAESpeed is 8 bytes, so the block is _Count × 8.
	/// </summary>
	internal unsafe static CGACAMAESpeed* Allocate(std.allocator<CGACAMAESpeed>* t, uint _Count)
	{
		return (CGACAMAESpeed*)@new(_Count * 8u);
	}

	internal static void ExpAdjustsTooLong()
	{
		VectorTooLong();
	}

	/// <summary>
	/// Enum elements take 4 bytes each, so 5 adjustments ask for 20 bytes.
	/// </summary>
	internal unsafe static EGACAMExpAdjust* Allocate(std.allocator<EGACAMExpAdjust>* t, uint _Count)
	{
		return (EGACAMExpAdjust*)@new(_Count * 4u);
	}

	internal static void PositionsTooLong()
	{
		VectorTooLong();
	}

	/// <summary>
	/// CPosition is 16 bytes, so 2 positions ask for 32.
	/// </summary>
	internal unsafe static CPosition* Allocate(std.allocator<CPosition>* t, uint _Count)
	{
		return (CPosition*)@new(_Count * 16u);
	}

	internal static void ChannelsTooLong()
	{
		VectorTooLong();
	}

	/// <summary>
	/// CColorChannel is 96 bytes, so 3 channels ask for 288.
	/// </summary>
	internal unsafe static CColorChannel* Allocate(std.allocator<CColorChannel>* t, uint _Count)
	{
		return (CColorChannel*)@new(_Count * 96u);
	}

	internal static void AEModesTooLong()
	{
		VectorTooLong();
	}

	internal unsafe static EGACAMAEMode* Allocate(std.allocator<EGACAMAEMode>* t, uint _Count)
	{
		return (EGACAMAEMode*)@new(_Count * 4u);
	}

	/// <summary>
	/// Walks the range in 96-byte steps and passes each element's three string fields, at 4, 32 and
	/// 60, to wg. When _First equals _Last, the range is empty and the loop does nothing.
	/// </summary>
	internal unsafe static void Destroy(CColorChannel* _First, CColorChannel* _Last, std.allocator<CColorChannel>* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
	{
		for (CColorChannel* ptr = _First; ptr != _Last; ptr = (CColorChannel*)((IntPtr)ptr + 96))
		{
			wg((std.wstring*)((IntPtr)ptr + 4));
			wg((std.wstring*)((IntPtr)ptr + 32));
			wg((std.wstring*)((IntPtr)ptr + 60));
		}
	}

	/// <summary>
	/// Builds the loader for a host I/O handler: the handler at 4, the head record at 96.
	/// </summary>
	internal unsafe static CLoadGarnetTIF* Construct(CLoadGarnetTIF* t, LPIOHANDLER__* handler, void* pHead, uint nHead)
	{
		*(int*)((IntPtr)t + 4) = (int)handler;
		*(int*)((IntPtr)t + 96) = (int)Construct((CGarnetHead*)@new(4u), pHead, nHead);
		// Comes after the handler pointer is stored at 4, because SetResult reports through it.
		// The record tests show that a fresh loader leaves the handler's last result at
		// IOERR_NONE.
		SetResult(t, IOHRESULT.IOERR_NONE);
		return t;
	}

	/// <summary>
	/// Releases only the head record at 96 and leaves the host handler at 4 to its owner. The
	/// record tests find the head word 0 afterwards.
	/// </summary>
	internal unsafe static void Destroy(CLoadGarnetTIF* t)
	{
		Release((CGarnetHead**)((IntPtr)t + 96));
	}

	/// <summary>
	/// C# casts any int to the enum, so an objective outside 0 to 5, such as 99, passes through as
	/// it is.
	/// </summary>
	internal unsafe static EGAMSObjective GetObjective(CLoadGarnetTIF* t)
	{
		return (EGAMSObjective)GetHeadRecord(*(int*)((IntPtr)t + 96)).Objective;
	}

	/// <summary>
	/// Copy constructor for a lens. The name string at 0 goes through wf; then the double at 32,
	/// the objective int at 40 and the bytes at 44 and 45 are copied.
	/// </summary>
	internal unsafe static CObjLens* Construct(CObjLens* t, CObjLens* rhd)
	{
		wf((std.wstring*)t, (std.wstring*)rhd);
		*((double*)((IntPtr)t + 32)) = *((double*)((IntPtr)rhd + 32));
		*(int*)((IntPtr)t + 40) = *(int*)((IntPtr)rhd + 40);
		*(byte*)((IntPtr)t + 44) = *(byte*)((IntPtr)rhd + 44);
		*(byte*)((IntPtr)t + 45) = *(byte*)((IntPtr)rhd + 45);
		return t;
	}

	/// <summary>
	/// Empties the vector by moving end back to begin. The buffer and the capacity at 12 stay, so
	/// later values reuse the same block.
	/// </summary>
	internal unsafe static void Clear(std.vector<double>* t)
	{
		*(int*)((IntPtr)t + 8) = *(int*)((IntPtr)t + 4);
	}

	/// <summary>
	/// Stores the handle of a deserialized TiledImageAcquisition, which has no fields of its own,
	/// so an empty element is enough.
	/// </summary>
	internal unsafe static CTiledImageAcquisition.CImpl* Construct(CTiledImageAcquisition.CImpl* t, void* pData, uint nSize)
	{
		*(int*)t = ReadRecord(typeof(TiledImageAcquisition), pData, nSize);
		return t;
	}

	/// <summary>
	/// Same step for a TimeLapseAcquisition record.
	/// </summary>
	internal unsafe static CTimeLapseAcquisition.CImpl* Construct(CTimeLapseAcquisition.CImpl* t, void* pData, uint nSize)
	{
		*(int*)t = ReadRecord(typeof(TimeLapseAcquisition), pData, nSize);
		return t;
	}

	/// <summary>
	/// Same as the black setting's Assign, except that the white setting keeps one byte at 24
	/// rather than an int.
	/// </summary>
	internal unsafe static CWhiteBalanceSetting* Assign(CWhiteBalanceSetting* t, CWhiteBalanceSetting* rhd)
	{
		Construct((CGACAMBalance*)t, GetRed((CGACAMBalance*)rhd), GetGreen((CGACAMBalance*)rhd), GetBlue((CGACAMBalance*)rhd));
		*(byte*)((IntPtr)t + 24) = *(byte*)((IntPtr)rhd + 24);
		return t;
	}

	/// <summary>
	/// U1 marshals the bool to native callers as a single byte.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDefaultDomain()
	{
		return AppDomain.CurrentDomain.IsDefaultAppDomain();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsOtherDomain()
	{
		return !AppDomain.CurrentDomain.IsDefaultAppDomain();
	}

	/// <summary>
	/// Does its work only while NeedsInitialization is true. It then marks the default domain as
	/// started, so a later call skips _initatexit_m.
	/// </summary>
	internal static void InitializeDefaultDomain()
	{
		if (NeedsInitialization())
		{
			_initatexit_m();
			Module1.DefaultDomainStarted = true;
		}
	}

	/// <summary>
	/// Clears both flags first, runs its steps in order and sets Initialized to 1 last, so a throw
	/// from any step leaves it unset. After a start, the module tests find both exit lists present
	/// and __exit_list_size_app_domain equal to 32.
	/// </summary>
	internal unsafe static void InitializeDomain(LanguageSupport* t)
	{
		ResetInitialized();
		ResetUninitialized();
		up();
		uq();
		ur();
		us();
		ut();
		InitializeDefaultAppDomain(t);
		_initatexit_app_domain();
		RegisterUnload(t);
		Module1.Initialized = 1;
	}

	internal unsafe static void UninitializeDefaultDomain()
	{
		UninitializeDefaultDomain(null);
	}

	/// <summary>
	/// GCHandle.Alloc makes a normal handle, and its IntPtr is kept in LockHandle as a native
	/// pointer.
	/// </summary>
	internal unsafe static void SetLock(object o)
	{
		Module1.LockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(o)).ToPointer();
	}

	/// <summary>
	/// A null LockHandle means no lock is set, so the method returns null without a lookup.
	/// </summary>
	internal unsafe static object GetLock()
	{
		return (Module1.LockHandle == null) ? null : GCHandle.FromIntPtr(new IntPtr(Module1.LockHandle)).Target;
	}

	/// <summary>
	/// Expects a lock to have been set. It frees the handle and nulls LockHandle, so GetLock then
	/// returns null, as the unload test checks.
	/// </summary>
	internal unsafe static void FreeLock()
	{
		GCHandle.FromIntPtr(new IntPtr(Module1.LockHandle)).Free();
		Module1.LockHandle = null;
	}

	/// <summary>
	/// Runs an exit list's entries, last first, then frees the list. The list and its entries are
	/// stored encoded.
	/// </summary>
	internal unsafe static void RunExitList(void* begin, void* end)
	{
		void** first = (void**)_decode_pointer(begin);
		// Starts at end, one past the last entry, and steps back before each call. So entries
		// First then Second run as Second then First. When begin equals end, nothing runs, but the
		// block is still freed.
		for (void** entry = (void**)_decode_pointer(end); entry != first; )
		{
			entry--;
			((delegate*<void>)_decode_pointer(*entry))();
		}
		Marshal.FreeHGlobal(new IntPtr(first));
	}

	/// <summary>
	/// The null check makes a second call do nothing. After one run, the list pointers and size are
	/// cleared and one reference is dropped, so the unload test sees ReferenceCount unchanged on a
	/// repeated DomainUnload.
	/// </summary>
	internal unsafe static void _app_exit_callback()
	{
		if (Module1.__onexitbegin_app_domain != null)
		{
			RunExitList(Module1.__onexitbegin_app_domain, Module1.__onexitend_app_domain);
			Module1.__onexitbegin_app_domain = null;
			Module1.__onexitend_app_domain = null;
			Module1.__exit_list_size_app_domain = 0u;
			RemoveRef();
		}
	}

	/// <summary>
	/// Same sequence for the __onexitbegin_m list, with its own size field and one RemoveRef per
	/// run.
	/// </summary>
	internal unsafe static void _exit_callback()
	{
		if (Module1.__onexitbegin_m != null)
		{
			RunExitList(Module1.__onexitbegin_m, Module1.__onexitend_m);
			Module1.__onexitbegin_m = null;
			Module1.__onexitend_m = null;
			Module1.__exit_list_size = 0u;
			RemoveRef();
		}
	}
}
