using System;
using Xunit;

// Start and stop change the module's shared state, so they run in this one class, one at a time.
public unsafe class ModuleTests
{
	[Fact]
	public void FirstUseStartsTheModule()
	{
		Assert.Equal(1, Module1.Initialized);
		Assert.True(Module1.ReferenceCount >= 1);
		Assert.True(Module1.__onexitbegin_m != null);
		Assert.True(Module1.__onexitbegin_app_domain != null);
		Assert.Equal(32u, Module1.__exit_list_size_app_domain);
	}

	private static string ran;

	private static void First()
	{
		ran += " first";
	}

	private static void Second()
	{
		ran += " second";
	}

	[Fact]
	public void UnloadRunsAndFreesBothExitListsOnce()
	{
		try
		{
			// Two exit entries, stored encoded as the list keeps them, run last first.
			void** entries = (void**)Module1._decode_pointer(Module1.__onexitbegin_app_domain);
			entries[0] = Module1._encode_pointer((delegate*<void>)&First);
			entries[1] = Module1._encode_pointer((delegate*<void>)&Second);
			Module1.__onexitend_app_domain = Module1._encode_pointer(entries + 2);
			ran = "";
			Module1.DomainUnload(null, null);
			Assert.Equal("second first", ran.Trim());
			Assert.Equal(1, Module1.Uninitialized);
			Assert.True(Module1.__onexitbegin_m == null);
			Assert.True(Module1.__onexitbegin_app_domain == null);
			Assert.Null(Module1.GetLock());
			int references = Module1.ReferenceCount;
			Module1.DomainUnload(null, null);
			Assert.Equal(references, Module1.ReferenceCount);
			Assert.Equal(1, Module1.Uninitialized);
		}
		finally
		{
			// Start again as the module's own start does, for the tests that follow.
			LanguageSupport languageSupport;
			Module1.Construct(&languageSupport);
			Module1.Initialize(&languageSupport);
			Module1.Destroy(&languageSupport);
		}
	}

	// Runs in the second domain: the first use starts the module there, and this handler, added
	// after the module's own, sees what the module's stop left behind.
	private static void StartInSecondDomain()
	{
		int* seen = (int*)(IntPtr)AppDomain.CurrentDomain.GetData("seen");
		seen[0] = Module1.Initialized;
		AppDomain.CurrentDomain.DomainUnload += (source, arguments) =>
		{
			seen[1] = Module1.Uninitialized;
			seen[2] = Module1.__onexitbegin_app_domain == null ? 1 : 0;
		};
	}

	[Fact]
	public void DomainUnloadStopsTheModule()
	{
		int* seen = Native.New<int>(12);
		seen[0] = seen[1] = seen[2] = -1;
		var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
		AppDomain domain = AppDomain.CreateDomain("second", null, setup);
		domain.SetData("seen", (IntPtr)seen);
		domain.DoCallBack(StartInSecondDomain);
		AppDomain.Unload(domain);
		Assert.Equal(1, seen[0]);
		Assert.Equal(1, seen[1]);
		Assert.Equal(1, seen[2]);
	}

	[Fact]
	public void EntryReasonsDecideWhetherManagedStartIsNeeded()
	{
		uint dllmain = Module1.__native_dllmain_reason;
		uint vcclrit = Module1.__native_vcclrit_reason;
		bool started = Module1.DefaultDomainStarted, fd = Module1.fd;
		try
		{
			Assert.True(Module1.IsSafeForManagedCode());
			Module1.__native_dllmain_reason = 1u;
			Assert.False(Module1.IsSafeForManagedCode());
			Module1.__native_dllmain_reason = 0u;
			Assert.False(Module1.IsSafeForManagedCode());
			Module1.__native_dllmain_reason = 2u;
			Assert.True(Module1.IsSafeForManagedCode());
			Module1.__native_dllmain_reason = 1u;
			Module1.__native_vcclrit_reason = 1u;
			Assert.True(Module1.IsSafeForManagedCode());

			Module1.DefaultDomainStarted = Module1.fd = true;
			Assert.False(Module1.NeedsInitialization());
			Module1.DefaultDomainStarted = Module1.fd = false;
			Assert.True(Module1.NeedsInitialization());
		}
		finally
		{
			Module1.__native_dllmain_reason = dllmain;
			Module1.__native_vcclrit_reason = vcclrit;
			Module1.DefaultDomainStarted = started;
			Module1.fd = fd;
		}
	}
}
