/*
 * Starts the module's managed runtime support on first use of the class and holds the state that
 * start-up and teardown share. The static constructor runs the Reset and Clear steps, builds a
 * stack LanguageSupport record, hands its address to InitializeManagedModule and releases it in a
 * finally block. Teardown uses two exit lists of function pointers, each kept as a begin pointer,
 * an end pointer and a capacity. _atexit_m appends to the module list, and each exit callback runs
 * its list newest first, frees it and then calls ReleaseLockDepth. The Create methods allocate the
 * native singletons one by one, and the exit lock object is kept behind a GCHandle stored as a raw
 * pointer.
 */
using System;
using System.Runtime.InteropServices;
using CrtImplementationDetails;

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

	/// <summary>
	/// MarkDefaultDomainInitialized sets these three flags to true together with the native
	/// start-up state.
	/// </summary>
	internal static bool InitializedPerProcess;
	internal static bool InitializedNative;
	internal static bool InitializedNativeByModule;
	/// <summary>
	/// Set from AppDomain.IsDefaultAppDomain as the first step of InitializeLanguageSupport, before
	/// the exit lists and handlers are set up.
	/// </summary>
	internal static bool IsDefaultDomain;
	internal static bool ExitFlag;
	internal static int DomainCount;
	/// <summary>
	/// Set to 1 by the last line of InitializeLanguageSupport, so a step that throws before it
	/// leaves this unchanged.
	/// </summary>
	internal static int Initialized;
	internal static int Uninitialized;
	/// <summary>
	/// Progress declares only cie, whose value is 0, so these four fields start at cie before the
	/// Reset steps run.
	/// </summary>
	internal static Progress ModuleProgress;
	internal static Progress UnloadProgress;
	internal static Progress LanguageProgress;
	internal static Progress RegistrationProgress;
	// GCHandle of the exit lock object, and its reference count
	internal unsafe static void* LockObjectHandle;
	internal static int LockDepth;
	// Module exit list: begin, end and capacity in entries
	internal unsafe static void* __onexitbegin_m;
	internal unsafe static void* __onexitend_m;
	internal static ulong __exit_list_size_m;
	/// <summary>
	/// The app-domain exit list has the same begin, end and capacity layout as the module list;
	/// _app_exit_callback runs and frees it.
	/// </summary>
	internal unsafe static void* __onexitbegin_app_domain;
	internal unsafe static void* __onexitend_app_domain;
	internal static ulong __exit_list_size_app_domain;
	/// <summary>
	/// Starts at uninitialized, the enum's 0 value; MarkDefaultDomainInitialized moves it straight
	/// to initialized.
	/// </summary>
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
		// The record lives on the constructor's stack and only its address is passed on, so it
		// exists only while the constructor runs.
		LanguageSupport languageSupport;
		CreateLanguageSupportHandle(&languageSupport);
		// The finally block calls ReleaseLanguageSupport whether InitializeManagedModule returns
		// or throws; a thrown exception still leaves the static constructor, and the runtime then
		// reports it to users of the type as a TypeInitializationException.
		try
		{
			InitializeManagedModule(&languageSupport);
		}
		finally
		{
			ReleaseLanguageSupport(&languageSupport);
		}
	}

	unsafe internal static void InitializeLanguageSupport(LanguageSupport* self)
	{
		IsDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
		InitializeDefaultAppDomain(self);
		_initatexit_m();
		_initatexit_app_domain();
		RegisterExitHandler();
		RegisterUnloadEvents(self);
		Initialized = 1;
	}

	/// <summary>
	/// Writes fixed values without checking the current ones, so a second call leaves the same
	/// state as the first.
	/// </summary>
	internal static void MarkDefaultDomainInitialized()
	{
		InitializedPerProcess = true;
		InitializedNative = true;
		InitializedNativeByModule = true;
		__scrt_current_native_startup_state = __scrt_native_startup_state.initialized;
	}

	/// <summary>
	/// Both this and HasNativeInitializers return true unconditionally, so any test on them always
	/// passes.
	/// </summary>
	internal static bool HasPerProcessInitializers()
	{
		return true;
	}

	internal static bool HasNativeInitializers()
	{
		return true;
	}

	unsafe internal static void UninitializeDefaultDomain()
	{
		RunExitCallbacks(null);
	}

	/// <summary>
	/// GCHandle.Alloc makes a normal (strong) handle, so the object stays alive until
	/// FreeLockObject frees it; the handle's IntPtr is kept as a void*, and a later call replaces
	/// the stored pointer.
	/// </summary>
	unsafe internal static void StoreLockObject(object value)
	{
		LockObjectHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	unsafe internal static object GetLockObject()
	{
		if (LockObjectHandle == null)
			return null;
		return GCHandle.FromIntPtr(new IntPtr(LockObjectHandle)).Target;
	}

	/// <summary>
	/// Call only while a handle is stored, because GCHandle.FromIntPtr throws
	/// InvalidOperationException for a zero pointer; clearing the field afterwards makes
	/// GetLockObject return null.
	/// </summary>
	unsafe internal static void FreeLockObject()
	{
		GCHandle.FromIntPtr(new IntPtr(LockObjectHandle)).Free();
		LockObjectHandle = null;
	}

	// Appends the function to the module exit list, growing it when full
	unsafe internal static int _atexit_m(delegate*<void> function)
	{
		// Returns -1 while the module list has not been set up; 0 means the function was appended.
		if (__onexitbegin_m == null)
			return -1;
		// Entries in use, from the pointer difference: with 8-byte pointers, an end 32 bytes past
		// begin gives 4.
		ulong count = (ulong)((void**)__onexitend_m - (void**)__onexitbegin_m);
		if (count == __exit_list_size_m)
		{
			// The list is full, so its capacity doubles: 4 entries become 8, and the block is
			// reallocated to 8 × sizeof(void*), which is 64 bytes with 8-byte pointers.
			__exit_list_size_m *= 2;
			__onexitbegin_m = Marshal.ReAllocHGlobal(new IntPtr(__onexitbegin_m), new IntPtr((long)(__exit_list_size_m * (ulong)sizeof(void*)))).ToPointer();
			// ReAllocHGlobal may move the block, so end is rebuilt from the new begin plus the old
			// count.
			__onexitend_m = (void**)__onexitbegin_m + count;
		}
		*(void**)__onexitend_m = (void*)function;
		// end points one past the last entry, which is where RunExitList starts its walk.
		__onexitend_m = (void**)__onexitend_m + 1;
		return 0;
	}

	// Calls the entries of an exit list newest first, then frees it
	unsafe internal static void RunExitList(ref void* begin, ref void* end)
	{
		// Walks from end - 1 down to begin inclusive; an empty list calls nothing but is still
		// freed. begin and end are cleared through their refs, so the caller's static fields end
		// up null and a second call returns here. If an entry throws, the older entries are not
		// called and the block is not freed.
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
		// Passes the module list fields by ref so RunExitList leaves them null, then calls
		// ReleaseLockDepth; _app_exit_callback does the same for the app-domain list.
		RunExitList(ref __onexitbegin_m, ref __onexitend_m);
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
		// Like the nine Create methods after it, this allocates through @new and stores the
		// pointer without writing to the block; any earlier pointer in the field is overwritten.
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
	unsafe internal static System.Guid ToManagedGuid(void* guid)
	{
		// System.Guid is laid out as one 32-bit field, two 16-bit fields and eight single bytes,
		// the same as the Windows GUID struct, so a plain 16-byte copy gives the same value
		// without reordering any bytes.
		return *(System.Guid*)guid;
	}

	// Plays back a journal entry; an empty entry is not played
	unsafe internal static bool PlayBackJournalEntry(JournalFileArchive* jfa, AString* journalStr)
	{
		// Returns false without playing when IsEmptyString is true; otherwise it builds a managed
		// string from GetStringBuffer's pointer, passes it to JournalRibbonEvent.playBack and
		// returns true.
		if (IsEmptyString(journalStr))
			return false;
		UIFramework.JournalRibbonEvent.playBack(new string(GetStringBuffer(journalStr)));
		return true;
	}
}
