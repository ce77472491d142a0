using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using garnet;

internal unsafe partial class Module1
{
	[FixedAddressValueType]
	internal static bool fb;

	[FixedAddressValueType]
	internal static bool fd;

	[FixedAddressValueType]
	internal static int fe;

	[FixedAddressValueType]
	internal static bool fh;

	[FixedAddressValueType]
	internal static uint fl;

	[FixedAddressValueType]
	internal static unsafe void* fm;

	[FixedAddressValueType]
	internal static unsafe void* fn;

	[FixedAddressValueType]
	internal static uint __native_dllmain_reason = 0xFFFFFFFFu;

	[FixedAddressValueType]
	internal static uint __native_vcclrit_reason = 0xFFFFFFFFu;

	[FixedAddressValueType]
	internal static __enative_startup_state __native_startup_state;

	static Module1()
	{
		LanguageSupport languageSupport;
		vh(&languageSupport);
		try
		{
			vg(&languageSupport);
		}
		finally
		{
			vi(&languageSupport);
		}
	}

	internal unsafe static CBlackBalanceSetting* ft(CBlackBalanceSetting* t, CBlackBalanceSetting* rhd)
	{
		he((CGACAMBalance*)t, hf((CGACAMBalance*)rhd), hg((CGACAMBalance*)rhd), hh((CGACAMBalance*)rhd));
		*(int*)((IntPtr)t + 24) = *(int*)((IntPtr)rhd + 24);
		return t;
	}

	/// <summary>
	/// Copy constructor: t is raw memory, so the strings are built with wf rather than assigned.
	/// </summary>
	internal unsafe static CColorChannel* ga(CColorChannel* t, CColorChannel* rhd)
	{
		*(int*)t = *(int*)rhd;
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
	internal unsafe static int hr(Type type, void* pData, uint nSize)
	{
		object record = new XmlSerializer(type).Deserialize(new UnmanagedMemoryStream((byte*)pData, nSize));
		return (int)(IntPtr)GCHandle.Alloc(record);
	}

	internal unsafe static CGarnetAcquisition.CImpl* hs(CGarnetAcquisition.CImpl* t, void* pData, uint nSize)
	{
		*(int*)t = hr(typeof(GarnetAcquisition), pData, nSize);
		return t;
	}

	internal unsafe static CGarnetHead.CImpl* ir(CGarnetHead.CImpl* t, void* pData, uint nSize)
	{
		*(int*)t = hr(typeof(GarnetHead), pData, nSize);
		return t;
	}

	internal unsafe static GarnetHead ki(int head)
	{
		return (GarnetHead)((GCHandle)new IntPtr(*(int*)(*(int*)head))).Target;
	}

	internal unsafe static double kh(int head)
	{
		return ki(head).PixelSize;
	}

	internal static void my()
	{
		throw new OverflowException("vector<T> too long");
	}

	internal unsafe static double* na(std.allocator<double>* t, uint _Count)
	{
		return (double*)@new(_Count * 8u);
	}

	internal static void nc()
	{
		my();
	}

	internal unsafe static CGACAMAESpeed* ne(std.allocator<CGACAMAESpeed>* t, uint _Count)
	{
		return (CGACAMAESpeed*)@new(_Count * 8u);
	}

	internal static void ng()
	{
		my();
	}

	internal unsafe static EGACAMExpAdjust* ni(std.allocator<EGACAMExpAdjust>* t, uint _Count)
	{
		return (EGACAMExpAdjust*)@new(_Count * 4u);
	}

	internal static void np()
	{
		my();
	}

	internal unsafe static CPosition* nr(std.allocator<CPosition>* t, uint _Count)
	{
		return (CPosition*)@new(_Count * 16u);
	}

	internal static void nu()
	{
		my();
	}

	internal unsafe static CColorChannel* nw(std.allocator<CColorChannel>* t, uint _Count)
	{
		return (CColorChannel*)@new(_Count * 96u);
	}

	internal static void ny()
	{
		my();
	}

	internal unsafe static EGACAMAEMode* oa(std.allocator<EGACAMAEMode>* t, uint _Count)
	{
		return (EGACAMAEMode*)@new(_Count * 4u);
	}

	internal unsafe static void pd(CColorChannel* _First, CColorChannel* _Last, std.allocator<CColorChannel>* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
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
	internal unsafe static CLoadGarnetTIF* qj(CLoadGarnetTIF* t, LPIOHANDLER__* handler, void* pHead, uint nHead)
	{
		*(int*)((IntPtr)t + 4) = (int)handler;
		*(int*)((IntPtr)t + 96) = (int)jk((CGarnetHead*)@new(4u), pHead, nHead);
		ql(t, IOHRESULT.IOERR_NONE);
		return t;
	}

	internal unsafe static void qk(CLoadGarnetTIF* t)
	{
		qy((CGarnetHead**)((IntPtr)t + 96));
	}

	internal unsafe static EGAMSObjective qp(CLoadGarnetTIF* t)
	{
		return (EGAMSObjective)ki(*(int*)((IntPtr)t + 96)).Objective;
	}

	internal unsafe static CObjLens* rf(CObjLens* t, CObjLens* rhd)
	{
		wf((std.wstring*)t, (std.wstring*)rhd);
		*((double*)((IntPtr)t + 32)) = *((double*)((IntPtr)rhd + 32));
		*(int*)((IntPtr)t + 40) = *(int*)((IntPtr)rhd + 40);
		*(byte*)((IntPtr)t + 44) = *(byte*)((IntPtr)rhd + 44);
		*(byte*)((IntPtr)t + 45) = *(byte*)((IntPtr)rhd + 45);
		return t;
	}

	internal unsafe static void sx(std.vector<double>* t)
	{
		*(int*)((IntPtr)t + 8) = *(int*)((IntPtr)t + 4);
	}

	internal unsafe static CTiledImageAcquisition.CImpl* td(CTiledImageAcquisition.CImpl* t, void* pData, uint nSize)
	{
		*(int*)t = hr(typeof(TiledImageAcquisition), pData, nSize);
		return t;
	}

	internal unsafe static CTimeLapseAcquisition.CImpl* tl(CTimeLapseAcquisition.CImpl* t, void* pData, uint nSize)
	{
		*(int*)t = hr(typeof(TimeLapseAcquisition), pData, nSize);
		return t;
	}

	internal unsafe static CWhiteBalanceSetting* tu(CWhiteBalanceSetting* t, CWhiteBalanceSetting* rhd)
	{
		he((CGACAMBalance*)t, hf((CGACAMBalance*)rhd), hg((CGACAMBalance*)rhd), hh((CGACAMBalance*)rhd));
		*(byte*)((IntPtr)t + 24) = *(byte*)((IntPtr)rhd + 24);
		return t;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool uj()
	{
		return AppDomain.CurrentDomain.IsDefaultAppDomain();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool uk()
	{
		return !AppDomain.CurrentDomain.IsDefaultAppDomain();
	}

	internal static void um()
	{
		if (ul())
		{
			_initatexit_m();
			Module1.fb = true;
		}
	}

	internal unsafe static void va(LanguageSupport* t)
	{
		un();
		uo();
		up();
		uq();
		ur();
		us();
		ut();
		uv(t);
		_initatexit_app_domain();
		uz(t);
		Module1.et = 1;
	}

	internal unsafe static void vd()
	{
		vc(null);
	}

	internal unsafe static void vp(object o)
	{
		Module1.fo = GCHandle.ToIntPtr(GCHandle.Alloc(o)).ToPointer();
	}

	internal unsafe static object vq()
	{
		return (Module1.fo == null) ? null : GCHandle.FromIntPtr(new IntPtr(Module1.fo)).Target;
	}

	internal unsafe static void vr()
	{
		GCHandle.FromIntPtr(new IntPtr(Module1.fo)).Free();
		Module1.fo = null;
	}

	/// <summary>
	/// Runs an exit list's entries, last first, then frees the list. The list and its entries are
	/// stored encoded.
	/// </summary>
	internal unsafe static void vn(void* begin, void* end)
	{
		void** first = (void**)_decode_pointer(begin);
		for (void** entry = (void**)_decode_pointer(end); entry != first; )
		{
			entry--;
			((delegate*<void>)_decode_pointer(*entry))();
		}
		Marshal.FreeHGlobal(new IntPtr(first));
	}

	internal unsafe static void _app_exit_callback()
	{
		if (Module1.__onexitbegin_app_domain != null)
		{
			vn(Module1.__onexitbegin_app_domain, Module1.__onexitend_app_domain);
			Module1.__onexitbegin_app_domain = null;
			Module1.__onexitend_app_domain = null;
			Module1.__exit_list_size_app_domain = 0u;
			vv();
		}
	}

	internal unsafe static void _exit_callback()
	{
		if (Module1.fm != null)
		{
			vn(Module1.fm, Module1.fn);
			Module1.fm = null;
			Module1.fn = null;
			Module1.fl = 0u;
			vv();
		}
	}
}
