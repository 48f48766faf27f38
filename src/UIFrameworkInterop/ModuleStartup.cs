using System;
using System.Runtime.InteropServices;
using b;

// The module's own start-up, exit lists and native singletons (the C++/CLI start-up code)
internal partial class Module1
{
	internal unsafe static AdWebServicesUIWrapper* webServicesInstance;
	internal unsafe static AMainWindowWrapper* mainWindowAccessor;
	internal unsafe static CalculationsPanelWrapper* calculationsPanelAccessor;
	internal unsafe static ARibbonControlWrapper* ribbonControlAccessor;
	internal unsafe static OnDocWorksharedObserver* docWorksharedObserver;
	internal unsafe static UpdateRibbon* updateRibbon;
	internal unsafe static UpdateRibbonDesignOptions* updateRibbonDesignOptions;
	internal unsafe static EnhancedTooltipWrapper* enhancedTooltipAccessor;
	internal unsafe static ReceiverForManagerStateChange* managerStateChangeReceiver;
	internal unsafe static ReceiverForHardwareAccleerationOptionChange* hardwareAccelerationReceiver;

	// Per-process part initialized, native part initialized, native part initialized by this module, default domain
	internal static bool ayg;
	internal static bool aym;
	internal static bool ayj;
	internal static bool aye;
	internal static bool IsInitialized;
	// Number of domains using the module
	internal static int ayh;
	internal static int FlagCounter;
	internal static int ExitCodeValue;
	internal static Progress ProgressPrimary;
	internal static Progress ProgressSecondary;
	internal static Progress ProgressTertiary;
	internal static Progress ProgressQuaternary;
	// GCHandle of the exit lock object, and its reference count
	internal unsafe static void* PendingPointer;
	internal static int PendingCount;
	// Module exit list: begin, end and capacity in entries
	internal unsafe static void* ayy;
	internal unsafe static void* azc;
	internal static ulong ayz;
	internal unsafe static void* __onexitbegin_app_domain;
	internal unsafe static void* __onexitend_app_domain;
	internal static ulong __exit_list_size_app_domain;
	internal static __scrt_native_startup_state __scrt_current_native_startup_state;
	internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

	// The module initializer: the first use of the module starts it
	unsafe static Module1()
	{
		ResetInitState();
		ResetExitGuard();
		ClearExitFlag();
		ResetLanguageProgress();
		ResetModuleProgress();
		ResetRegistrationProgress();
		ResetUnloadProgress();
		LanguageSupport languageSupport;
		CreateLanguageSupportHandle(&languageSupport);
		try
		{
			InitializeManagedModule(&languageSupport);
		}
		finally
		{
			ReleaseLanguageSupport(&languageSupport);
		}
	}

	unsafe internal static void cca(LanguageSupport* e)
	{
		aye = AppDomain.CurrentDomain.IsDefaultAppDomain();
		InitializeDefaultAppDomain(e);
		_initatexit_m();
		_initatexit_app_domain();
		RegisterExitHandler();
		RegisterUnloadEvents(e);
		FlagCounter = 1;
	}

	internal static void cbm()
	{
		ayg = true;
		aym = true;
		ayj = true;
		__scrt_current_native_startup_state = __scrt_native_startup_state.initialized;
	}

	internal static bool cbi()
	{
		return true;
	}

	internal static bool cbj()
	{
		return true;
	}

	unsafe internal static void ccd()
	{
		RunExitCallbacks(null);
	}

	unsafe internal static void ccp(object value)
	{
		PendingPointer = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	unsafe internal static object ccq()
	{
		if (PendingPointer == null)
			return null;
		return GCHandle.FromIntPtr(new IntPtr(PendingPointer)).Target;
	}

	unsafe internal static void ccr()
	{
		GCHandle.FromIntPtr(new IntPtr(PendingPointer)).Free();
		PendingPointer = null;
	}

	// Appends f to the module exit list, growing it when full
	unsafe internal static int _atexit_m(delegate*<void> f)
	{
		if (ayy == null)
			return -1;
		ulong count = (ulong)((void**)azc - (void**)ayy);
		if (count == ayz)
		{
			ayz *= 2;
			ayy = Marshal.ReAllocHGlobal(new IntPtr(ayy), new IntPtr((long)(ayz * (ulong)sizeof(void*)))).ToPointer();
			azc = (void**)ayy + count;
		}
		*(void**)azc = (void*)f;
		azc = (void**)azc + 1;
		return 0;
	}

	// Calls the entries of an exit list newest first, then frees it
	unsafe internal static void RunExitList(ref void* begin, ref void* end)
	{
		if (begin == null)
			return;
		for (void** entry = (void**)end - 1; entry >= (void**)begin; entry--)
			((delegate*<void>)*entry)();
		Marshal.FreeHGlobal(new IntPtr(begin));
		begin = null;
		end = null;
	}

	unsafe internal static void _exit_callback()
	{
		RunExitList(ref ayy, ref azc);
		ReleaseLockDepth();
	}

	unsafe internal static void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
		ReleaseLockDepth();
	}

	// Tears down the module's native singletons
	unsafe internal static void DestroyGlobalsAtExit()
	{
		ResetWebServicesInstance(null);
		ResetMainWindowAccessor(null);
		ResetCalculationsPanelAccessor(null);
		ResetRibbonControlAccessor(null);
		ResetDocWorksharedObserverCache(null);
		ResetRibbonCache(null);
		ResetRibbonDesignOptions(null);
		ResetEnhancedTooltipCache(null);
		ClearManagerStateChangeHandler(null);
		ClearHardwareAccelerationHandler(null);
	}

	unsafe internal static void CreateWebServicesInstance()
	{
		webServicesInstance = (AdWebServicesUIWrapper*)@new((ulong)sizeof(AdWebServicesUIWrapper));
	}

	unsafe internal static void CreateMainWindowAccessor()
	{
		mainWindowAccessor = (AMainWindowWrapper*)@new((ulong)sizeof(AMainWindowWrapper));
	}

	unsafe internal static void CreateCalculationsPanelAccessor()
	{
		calculationsPanelAccessor = (CalculationsPanelWrapper*)@new((ulong)sizeof(CalculationsPanelWrapper));
	}

	unsafe internal static void CreateRibbonControlAccessor()
	{
		ribbonControlAccessor = (ARibbonControlWrapper*)@new((ulong)sizeof(ARibbonControlWrapper));
	}

	unsafe internal static void CreateDocWorksharedObserver()
	{
		docWorksharedObserver = (OnDocWorksharedObserver*)@new((ulong)sizeof(OnDocWorksharedObserver));
	}

	unsafe internal static void CreateUpdateRibbon()
	{
		updateRibbon = (UpdateRibbon*)@new((ulong)sizeof(UpdateRibbon));
	}

	unsafe internal static void CreateUpdateRibbonDesignOptions()
	{
		updateRibbonDesignOptions = (UpdateRibbonDesignOptions*)@new((ulong)sizeof(UpdateRibbonDesignOptions));
	}

	unsafe internal static void CreateEnhancedTooltipAccessor()
	{
		enhancedTooltipAccessor = (EnhancedTooltipWrapper*)@new((ulong)sizeof(EnhancedTooltipWrapper));
	}

	unsafe internal static void CreateManagerStateChangeReceiver()
	{
		managerStateChangeReceiver = (ReceiverForManagerStateChange*)@new((ulong)sizeof(ReceiverForManagerStateChange));
	}

	unsafe internal static void CreateHardwareAccelerationReceiver()
	{
		hardwareAccelerationReceiver = (ReceiverForHardwareAccleerationOptionChange*)@new((ulong)sizeof(ReceiverForHardwareAccleerationOptionChange));
	}

	// The 16 bytes of a native GUID as a managed Guid
	unsafe internal static System.Guid bfi(void* guid)
	{
		return *(System.Guid*)guid;
	}

	// Plays back a journal entry; an empty entry is not played
	unsafe internal static bool bup(JournalFileArchive* jfa, AString* journalStr)
	{
		if (cet(journalStr))
			return false;
		UIFramework.JournalRibbonEvent.playBack(new string(GetStringBuffer(journalStr)));
		return true;
	}
}
