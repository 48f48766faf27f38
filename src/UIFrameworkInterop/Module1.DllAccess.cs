// The DLL's own entries (quick access icon, themes, UI state, command search, journal playback) and its load, unload
// and exit-list support
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Media;
using System.Windows.Resources;
using Autodesk.Internal.Windows;
using Autodesk.Internal.Windows.ToolBars;
using ATL;
using CrtImplementationDetails;

internal partial class Module1
{
  /// <summary>
  /// Builds a 16x16 native icon for the quick access toolbar item at the given index, or returns
  /// null when the list, item or image is missing, the index is too large, or any step throws. The
  /// handle returned comes from DuplicateIcon and is taken before the managed icon or bitmap is
  /// disposed.
  /// </summary>
  internal static unsafe HICON__* GetQuickAccessItemIcon(QuickAccessToolbarWrapper* self, int index)
  {
    try
    {
      Collection<Autodesk.Windows.RibbonItem> items = Autodesk.Windows.ComponentManager.QuickAccessToolBar.Items;
      // A negative index passes this test, makes the indexer throw, and so also ends in the null
      // return from the catch.
      if (items == null || items.Count <= index)
        return null;
      Autodesk.Windows.RibbonItem item = items[index];
      if (item == null || item.Image == null)
        return null;
      // The image's ToString text must be an absolute URI; anything else throws here and the
      // method returns null.
      Uri uri = new Uri(item.Image.ToString());
      if (string.IsNullOrEmpty(uri.ToString()))
        return null;
      Stream stream;
      // Pack URIs for application resources are read from the WPF resource stream; any other URI
      // is opened as a file, using the local path for file URIs and the raw text otherwise.
      if (uri.ToString().StartsWith("pack://application:,,,/"))
      {
        StreamResourceInfo resourceInfo = System.Windows.Application.GetResourceStream(uri);
        if (resourceInfo == null || resourceInfo.Stream == null)
          return null;
        stream = resourceInfo.Stream;
      }
      else
      {
        stream = new FileStream(uri.IsFile ? uri.LocalPath : uri.ToString(), FileMode.Open);
      }
      using Stream ownedStream = stream;
      HICON__* icon = null;
      // The extension test is case-sensitive, so a name ending in .ICO is decoded as a bitmap, not
      // as an icon.
      if (uri.ToString().EndsWith(".ico"))
      {
        System.Drawing.Icon source = new System.Drawing.Icon(stream, 16, 16);
        icon = Module1.DuplicateIcon(null, (HICON__*) source.Handle.ToPointer());
        source.Dispose();
      }
      else
      {
        System.Drawing.Bitmap source = new System.Drawing.Bitmap(stream);
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(source, 16, 16);
        // GetHicon creates a handle the bitmap does not own, so it is destroyed explicitly once
        // DuplicateIcon has copied it.
        IntPtr hicon = bitmap.GetHicon();
        icon = Module1.DuplicateIcon(null, (HICON__*) hicon.ToPointer());
        Module1.DestroyIcon((HICON__*) hicon.ToPointer());
        bitmap.Dispose();
        source.Dispose();
      }
      return icon;
    }
    catch (Exception ex)
    {
      // Only the exception message is logged as a warning, and the caller receives null.
      UIFrameworkServices.DebugWarnService.warn(ex.Message, "Alex Morgan", "2010.04.13");
      return null;
    }
  }

  /// <summary>
  /// Copies the native string into a managed path and loads the UI state from it; any exception is
  /// shown in a message box instead of reaching the native caller.
  /// </summary>
  internal static unsafe void LoadUiState(AString* strStateFile)
  {
    try
    {
      UIFramework.UIStateManager.LoadState(new string(Module1.GetStringBuffer(strStateFile)));
    }
    catch (Exception ex)
    {
      System.Windows.MessageBox.Show(ex.ToString());
    }
  }

  /// <summary>
  /// Freezing makes the brush immutable and usable from other threads; CanFreeze is checked first
  /// because Freeze throws when it is false.
  /// </summary>
  internal static SolidColorBrush CreateFrozenBrush(Color color)
  {
    SolidColorBrush solidColorBrush = new SolidColorBrush(color);
    if (solidColorBrush != null && solidColorBrush.CanFreeze)
      solidColorBrush.Freeze();
    return solidColorBrush;
  }

  internal static LinearGradientBrush CreateFrozenGradientBrush(Color color)
  {
    // Both gradient stops use the same color, so the brush paints one flat color while still being
    // a LinearGradientBrush.
    LinearGradientBrush linearGradientBrush = new LinearGradientBrush(color, color, 0.0);
    if (linearGradientBrush != null && linearGradientBrush.CanFreeze)
      linearGradientBrush.Freeze();
    return linearGradientBrush;
  }

  /// <summary>
  /// Overwrites the ribbon brushes of the given theme: the chrome color for the tab and panel bars,
  /// fixed light grays for panel bodies, titles, borders and separators, and the second color for
  /// tab header text and the quick access login text.
  /// </summary>
  internal static void ApplyRibbonTheme(Theme pTheme, uint chromeColorRef, uint tabHeaderForeColorRef)
  {
    // Color arguments are packed with red in the lowest byte; each byte cast keeps only the low
    // eight bits of its shift, so 0x00FF8040 gives R=0x40, G=0x80, B=0xFF and the top byte is
    // ignored.
    Color chromeColor = Color.FromRgb((byte) (chromeColorRef & byte.MaxValue), (byte) (chromeColorRef >> 8), (byte) (chromeColorRef >> 16));
    SolidColorBrush chromeBrush = Module1.CreateFrozenBrush(chromeColor);
    LinearGradientBrush chromeGradient = Module1.CreateFrozenGradientBrush(chromeColor);
    Color panelColor = Color.FromRgb(246, 246, 246);
    SolidColorBrush panelBrush = Module1.CreateFrozenBrush(panelColor);
    LinearGradientBrush panelGradient = Module1.CreateFrozenGradientBrush(panelColor);
    SolidColorBrush tabHeaderForeBrush = Module1.CreateFrozenBrush(Color.FromRgb((byte) (tabHeaderForeColorRef & byte.MaxValue), (byte) (tabHeaderForeColorRef >> 8), (byte) (tabHeaderForeColorRef >> 16)));
    SolidColorBrush separatorBrush = Module1.CreateFrozenBrush(Color.FromRgb(221, 221, 221));
    pTheme.Ribbon.PanelBarBackground = chromeGradient;
    pTheme.Ribbon.TabBarBackground = chromeBrush;
    pTheme.Ribbon.TabBarBorder = chromeBrush;
    pTheme.Ribbon.ItemStyle.GalleryBackgroundFillBrush = panelBrush;
    pTheme.Ribbon.MainTab.PanelContentBackground = panelGradient;
    pTheme.Ribbon.MainTab.PanelBackground = panelBrush;
    pTheme.Ribbon.MainTab.PanelBackgroundVerticalLeft = panelBrush;
    pTheme.Ribbon.MainTab.PanelBackgroundVerticalRight = panelBrush;
    pTheme.Ribbon.MainTab.PanelTitleBorderBrushVertical = Brushes.Transparent;
    pTheme.Ribbon.MainTab.PanelTitleBackground = panelGradient;
    pTheme.Ribbon.MainTab.PanelSeparatorBrush = separatorBrush;
    pTheme.Ribbon.MainTab.PanelBorder = panelBrush;
    pTheme.Ribbon.MainTab.InnerBorder = panelBrush;
    pTheme.Ribbon.MainTab.OuterBorder = panelBrush;
    pTheme.Ribbon.MainTab.TabHeaderForeground = tabHeaderForeBrush;
    pTheme.Ribbon.MainTab.TabHeaderBackground = panelBrush;
    pTheme.Ribbon.MainTab.SelectedTabHeaderBackground = panelGradient;
    // Copies the brush the theme holds at this moment for selected headers; a later change to that
    // property does not carry over to rollover headers.
    pTheme.Ribbon.MainTab.RolloverTabHeaderForeground = pTheme.Ribbon.MainTab.SelectedTabHeaderForeground;
    pTheme.Ribbon.MainTab.RolloverTabHeaderBackground = panelGradient;
    pTheme.Ribbon.MainTab.SlideoutPanelSeparatorColor = Brushes.Transparent;
    pTheme.ToolbarItem.QuickAccessToolBarItemStyle.LoginTextForeground = tabHeaderForeBrush;
  }

  /// <summary>
  /// One chrome brush is used for active and inactive fills and borders alike, so these toolbars
  /// look the same in both states.
  /// </summary>
  internal static void ApplyToolBarTheme(ToolBarTheme pTheme, uint chromeColorRef)
  {
    SolidColorBrush chromeBrush = Module1.CreateFrozenBrush(Color.FromRgb((byte) (chromeColorRef & byte.MaxValue), (byte) (chromeColorRef >> 8), (byte) (chromeColorRef >> 16)));
    pTheme.ActiveBrush = chromeBrush;
    pTheme.ActiveBorderBrush = chromeBrush;
    pTheme.InactiveBrush = chromeBrush;
    pTheme.InactiveBorderBrush = chromeBrush;
  }

  /// <summary>
  /// Light colors go to the light ribbon and its six light toolbar themes, then dark colors to the
  /// dark ribbon and its six dark toolbar themes, and the contextual tab dictionary is applied
  /// last.
  /// </summary>
  internal static unsafe void ApplyAllThemes(DLLAccess_UIFrameworkInteropImpl* self)
  {
    Module1.ApplyRibbonTheme(Themes.Light, 4292138196U, 4281348144U);
    Module1.ApplyToolBarTheme(ToolBarThemes.LightInfoCenterToolBar, 4292138196U);
    Module1.ApplyToolBarTheme(ToolBarThemes.LightInfoCenterToolBarWithMenuBar, 4292138196U);
    Module1.ApplyToolBarTheme(ToolBarThemes.DynamicLightInfoCenterToolBar, 4292138196U);
    Module1.ApplyToolBarTheme(ToolBarThemes.LightQuickAccessToolBar, 4292138196U);
    Module1.ApplyToolBarTheme(ToolBarThemes.LightQuickAccessToolBarWithMenuBar, 4292138196U);
    Module1.ApplyToolBarTheme(ToolBarThemes.DynamicLightQuickAccessToolBar, 4292138196U);
    Module1.ApplyRibbonTheme(Themes.Dark, 4283519313U, 4293980400U);
    Module1.ApplyToolBarTheme(ToolBarThemes.DarkInfoCenterToolBar, 4283519313U);
    Module1.ApplyToolBarTheme(ToolBarThemes.DarkInfoCenterToolBarWithMenuBar, 4283519313U);
    Module1.ApplyToolBarTheme(ToolBarThemes.DynamicDarkInfoCenterToolBar, 4283519313U);
    Module1.ApplyToolBarTheme(ToolBarThemes.DarkQuickAccessToolBar, 4283519313U);
    Module1.ApplyToolBarTheme(ToolBarThemes.DarkQuickAccessToolBarWithMenuBar, 4283519313U);
    Module1.ApplyToolBarTheme(ToolBarThemes.DynamicDarkQuickAccessToolBar, 4283519313U);
    Module1.ApplyThemeDictionary("ContextualTabThemeDictionary");
  }

  /// <summary>
  /// Forwards the native notification that transaction permission changed to the line style combo's
  /// enabled-state class.
  /// </summary>
  internal static unsafe void NotifyLineStyleEnabledChanged(DLLAccess_UIFrameworkInteropImpl* self)
  {
    UIFramework.LineStyleComboEnabledState.notifyNewTransactionPermittedChanged();
  }

  /// <summary>
  /// Forwards the native notification that connected levels changed to the stairs align-with
  /// combo's enabled-state class.
  /// </summary>
  internal static unsafe void NotifyStairsAlignEnabledChanged(DLLAccess_UIFrameworkInteropImpl* self)
  {
    UIFramework.StairsAlignWithComboEnabledState.notifyConnectedLevelsChanged();
  }

  internal static unsafe void RefreshUiLayout(DLLAccess_UIFrameworkInteropImpl* self)
  {
    Module1.RefreshLayout();
  }

  /// <summary>
  /// Goes through LoadUiState so that loading failures are reported in a message box.
  /// </summary>
  internal static unsafe void LoadUiStateEntry(DLLAccess_UIFrameworkInteropImpl* self, AString* strStateFile)
  {
    Module1.LoadUiState(strStateFile);
  }

  /// <summary>
  /// Unlike loading, saving has no catch, so an exception from SaveState propagates to the native
  /// caller.
  /// </summary>
  internal static unsafe void SaveUiState(DLLAccess_UIFrameworkInteropImpl* self, AString* strStateFile)
  {
    UIFramework.UIStateManager.SaveState(new string(Module1.GetStringBuffer(strStateFile)));
  }

  /// <summary>
  /// Searches for a command control by id in the ribbon, then the application menu, then the quick
  /// access toolbar, then the info center, skipping each later walk once Found is set. An empty id
  /// returns false before anything is walked, and the result is marshalled to native code as a
  /// one-byte bool.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool FindCommandControl(DLLAccess_UIFrameworkInteropImpl* self, AString* id)
  {
    if (Module1.IsEmptyString(id))
      return false;
    string stringId = new string(Module1.GetStringBuffer(id));
    // The application menu is initialized on every non-empty call, even when the ribbon walk alone
    // finds the id.
    UIFramework.RevitApplicationMenu.InitializeMenu();
    // One checker instance is shared by every walker, so its Found flag carries across passes and
    // decides which later walks run.
    UIFramework.CommandControlExistenceChecker controlExistenceChecker = new UIFramework.CommandControlExistenceChecker(stringId);
    UIFramework.WalkerBase walkerBase = new UIFramework.RibbonControlWalker(controlExistenceChecker, false);
    walkerBase.process();
    if (!controlExistenceChecker.Found)
    {
      walkerBase = new UIFramework.ApplicationMenuWalker(controlExistenceChecker);
      walkerBase.process();
    }
    if (!controlExistenceChecker.Found)
    {
      walkerBase = new UIFramework.QATWalker(controlExistenceChecker);
      walkerBase.process();
    }
    if (!controlExistenceChecker.Found)
    {
      walkerBase = new UIFramework.InfoCenterWalker(controlExistenceChecker);
      walkerBase.process();
    }
    return controlExistenceChecker.Found;
  }

  internal static unsafe void PlayBackJournalEvent(DLLAccess_UIFrameworkInteropImpl* self, AString* journalStr)
  {
    UIFramework.JournalRibbonEvent.playBack(new string(Module1.GetStringBuffer(journalStr)));
  }

  /// <summary>
  /// Returns the playback result for the archive entry, marshalled as a one-byte bool.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool ReplayJournalEntry(DLLAccess_UIFrameworkInteropImpl* self, JournalFileArchive* jfa, AString* journalStr)
  {
    return Module1.PlayBackJournalEntry(jfa, journalStr);
  }

  /// <summary>
  /// Clearing only drops the static reference; EnsureManagerStateChangeHandler creates a new
  /// receiver on its next call because the field is then null.
  /// </summary>
  internal static unsafe void ClearManagerStateChangeHandler(ReceiverForManagerStateChange* self)
  {
    Module1.managerStateChangeReceiver = null;
  }

  /// <summary>
  /// Creates the receiver only when none is held, so repeated calls keep a single instance.
  /// </summary>
  internal static unsafe void EnsureManagerStateChangeHandler()
  {
    if (Module1.managerStateChangeReceiver == null)
      Module1.CreateManagerStateChangeReceiver();
  }

  /// <summary>
  /// Same pattern as the manager state receiver: clearing nulls the field and the Ensure method
  /// recreates it on demand.
  /// </summary>
  internal static unsafe void ClearHardwareAccelerationHandler(ReceiverForHardwareAccleerationOptionChange* self)
  {
    Module1.hardwareAccelerationReceiver = null;
  }

  internal static unsafe void EnsureHardwareAccelerationHandler()
  {
    if (Module1.hardwareAccelerationReceiver == null)
      Module1.CreateHardwareAccelerationReceiver();
  }

  /// <summary>
  /// Writes pString into the native string at self and returns self. If SetString throws, the
  /// finally block deletes self before the exception continues, so the caller must not use that
  /// pointer afterwards. A null self skips the write and is returned as null.
  /// </summary>
  internal static unsafe AString* CopyAString(AString* self, string pString)
  {
    bool flag = false;
    try
    {
      if (self != null)
        Module1.SetString((NativeHandle*) self, pString);
      flag = true;
    }
    finally
    {
      if (!flag)
        Module1.delete(self, self);
    }
    return self;
  }

  /// <summary>
  /// Each slot's eight bytes hold a GCHandle as an integer; the handle's target is read and cast,
  /// so a target of another type throws InvalidCastException and an empty target gives null.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe UIFramework.WorksharingNotificationWindow GetNotificationWindow(GcHandleSlot* self)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) self));
    return (UIFramework.WorksharingNotificationWindow) handle.Target;
  }

  [SecuritySafeCritical]
  internal static unsafe UIFramework.WorksharingNotificationWindow ReadNotificationWindow(GcHandleSlot* self)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) self));
    return (UIFramework.WorksharingNotificationWindow) handle.Target;
  }

  /// <summary>
  /// Changes only the target of the existing handle, so the slot's integer value stays the same and
  /// no handle is allocated.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe GcHandleSlot* SetNotificationWindow(GcHandleSlot* self, UIFramework.WorksharingNotificationWindow value)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) self));
    handle.Target = value;
    return self;
  }

  /// <summary>
  /// After freeing, the slot holds 0, and GCHandle.FromIntPtr throws on a zero value, so no getter,
  /// setter or second free may run on the slot until it is copied into again.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeNotificationHandle(GcHandleSlot* self)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) self));
    handle.Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Allocates a new handle to the source's target instead of sharing the source's handle, so the
  /// two slots can be freed independently.
  /// </summary>
  [SpecialName]
  internal static unsafe GcHandleSlot* CopyNotificationHandle(GcHandleSlot* self, GcHandleSlot* source)
  {
    GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(long*) source));
    IntPtr copy = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
    *(long*) self = copy.ToInt64();
    return self;
  }

  /// <summary>
  /// Each of these helpers always throws; the nested variant carries both the original load failure
  /// and the exception raised while cleaning up after it.
  /// </summary>
  internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException)
  {
    throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
  }

  internal static void ThrowModuleLoadException(string errorMessage)
  {
    throw new ModuleLoadException(errorMessage);
  }

  internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
  {
    throw new ModuleLoadException(errorMessage, innerException);
  }

  /// <summary>
  /// Adds the handler to ModuleUninitializer's list; RegisterUnloadEvents registers OnDomainUnload
  /// through it.
  /// </summary>
  internal static void RegisterModuleUninitializer(EventHandler handler)
  {
    ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
  }

  /// <summary>
  /// True only when the recorded native DllMain reason is greater than 1.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool __scrt_is_safe_for_managed_code()
  {
    return __scrt_native_dllmain_reason > 1U;
  }

  [SecuritySafeCritical]
  internal static unsafe int KeepAliveCookie(void* cookie)
  {
    GC.KeepAlive(int.MaxValue);
    return 0;
  }

  /// <summary>
  /// True when per-process initializers exist but have not run, or when native initializers exist,
  /// have not run and native startup is still in its default state; &amp;&amp; binds tighter than
  /// ||, which gives this grouping.
  /// </summary>
  [SecuritySafeCritical]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsNativeStartupComplete()
  {
    return Module1.HasPerProcessInitializers() && !Module1.InitializedPerProcess || Module1.HasNativeInitializers() && !Module1.InitializedNative && Module1.__scrt_current_native_startup_state == default(__scrt_native_startup_state);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsModuleLoaded()
  {
    return Module1.IsDefaultDomain;
  }

  /// <summary>
  /// These resets zero the Initialized and Uninitialized guards read by OnDomainUnload, clear the
  /// exit flag, and return each progress field to Progress.cie.
  /// </summary>
  internal static void ResetInitState()
  {
    Module1.Initialized = 0;
  }

  internal static void ResetExitGuard()
  {
    Module1.Uninitialized = 0;
  }

  internal static void ClearExitFlag()
  {
    Module1.ExitFlag = false;
  }

  internal static void ResetLanguageProgress()
  {
    Module1.LanguageProgress = Progress.cie;
  }

  internal static void ResetModuleProgress()
  {
    Module1.ModuleProgress = Progress.cie;
  }

  internal static void ResetRegistrationProgress()
  {
    Module1.RegistrationProgress = Progress.cie;
  }

  internal static void ResetUnloadProgress()
  {
    Module1.UnloadProgress = Progress.cie;
  }

  /// <summary>
  /// The message is stored before the step runs, so a failure reported from the slot names this
  /// stage.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe void InitializeDefaultAppDomain(LanguageSupport* self)
  {
    Module1.SetErrorMessage((ErrorMessageSlot*) self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
    Module1.MarkDefaultDomainInitialized();
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void RegisterUnloadEvents(LanguageSupport* self)
  {
    Module1.SetErrorMessage((ErrorMessageSlot*) self, "The C++ module failed to load during registration for the unload events.\n");
    Module1.RegisterModuleUninitializer(new EventHandler(Module1.OnDomainUnload));
  }

  [SecurityCritical]
  internal static void RunAppExitCallback()
  {
    Module1._app_exit_callback();
  }

  /// <summary>
  /// Runs the exit callback and clears the per-process flag; _cexit and the native startup state
  /// reset happen only when this module initialized the native runtime, otherwise only
  /// InitializedNative is cleared.
  /// </summary>
  [SecurityCritical]
  internal static unsafe int RunExitCallbacks(void* cookie)
  {
    Module1._exit_callback();
    Module1.InitializedPerProcess = false;
    if (Module1.InitializedNativeByModule)
    {
      Module1._cexit();
      Module1.__scrt_current_native_startup_state = default(__scrt_native_startup_state);
      Module1.InitializedNativeByModule = false;
    }
    Module1.InitializedNative = false;
    return 0;
  }

  /// <summary>
  /// Runs its body at most once: it returns if initialization never happened, and
  /// Interlocked.Exchange lets only the caller that flips Uninitialized from 0 to 1 continue. The
  /// count drops atomically; with two domains counted, the first unload leaves 1 and only runs the
  /// app exit callback, while the one that leaves 0 also uninitializes the default domain.
  /// </summary>
  [PrePrepareMethod]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [SecurityCritical]
  internal static void OnDomainUnload(object sender, EventArgs args)
  {
    if (Module1.Initialized == 0 || Interlocked.Exchange(ref Module1.Uninitialized, 1) != 0)
      return;
    int remaining = Interlocked.Decrement(ref Module1.DomainCount);
    bool isLast = remaining == 0;
    Module1.RunAppExitCallback();
    if (isLast)
      Module1.UninitializeDefaultDomain();
  }

  /// <summary>
  /// Undoes the domain count increment after a failed load, with the same last-domain rule as
  /// OnDomainUnload. If that cleanup throws, the original failure and the new exception are wrapped
  /// together in a nested load exception.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  internal static unsafe void HandleRegistrationFailure(LanguageSupport* self, Exception innerException)
  {
    try
    {
      int remaining = Interlocked.Decrement(ref Module1.DomainCount);
      bool isLast = remaining == 0;
      Module1.RunAppExitCallback();
      if (!isLast)
        return;
      Module1.UninitializeDefaultDomain();
    }
    catch (Exception ex)
    {
      Module1.ThrowNestedLoadException(innerException, ex);
    }
    catch
    {
      // The untyped catch handles thrown objects that are not Exception, so null is passed as the
      // nested exception.
      Module1.ThrowNestedLoadException(innerException, null);
    }
  }

  /// <summary>
  /// The LanguageSupport pointer is read through its first eight bytes as an error message slot;
  /// allocating its handle here is what lets SetErrorMessage and GetErrorMessage work, and
  /// ReleaseLanguageSupport frees it.
  /// </summary>
  [SecurityCritical]
  internal static unsafe LanguageSupport* CreateLanguageSupportHandle(LanguageSupport* self)
  {
    Module1.AllocGCHandle((ErrorMessageSlot*) self);
    return self;
  }

  [SecurityCritical]
  internal static unsafe void ReleaseLanguageSupport(LanguageSupport* self)
  {
    Module1.FreeGCHandle((ErrorMessageSlot*) self);
  }

  /// <summary>
  /// Sets a generic failure message, counts this domain, then runs the language support setup. Any
  /// exception rolls the count back through HandleRegistrationFailure, but only if the increment
  /// happened, and is rethrown as a ModuleLoadException carrying the slot's current message.
  /// </summary>
  [DebuggerStepThrough]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [SecurityCritical]
  internal static unsafe void InitializeManagedModule(LanguageSupport* self)
  {
    bool flag = false;
    RuntimeHelpers.PrepareConstrainedRegions();
    try
    {
      Module1.SetErrorMessage((ErrorMessageSlot*) self, "The C++ module failed to load.\n");
      RuntimeHelpers.PrepareConstrainedRegions();
      // The increment and the flag are set in the finally block of an empty try inside a
      // constrained region, so a thread abort cannot fall between them and leave the count raised
      // while the flag is still false.
      try
      {
      }
      finally
      {
        Interlocked.Increment(ref Module1.DomainCount);
        flag = true;
      }
      Module1.InitializeLanguageSupport(self);
    }
    catch (Exception ex)
    {
      if (flag)
        Module1.HandleRegistrationFailure(self, ex);
      // The message read here is whichever stage wrote the slot last, so it names the step that
      // failed.
      Module1.ThrowModuleLoadException(Module1.GetErrorMessage((ErrorMessageSlot*) self), ex);
    }
    catch
    {
      if (flag)
        Module1.HandleRegistrationFailure(self, null);
      Module1.ThrowModuleLoadException(Module1.GetErrorMessage((ErrorMessageSlot*) self), null);
    }
  }

  /// <summary>
  /// Reads the string target of the handle stored in the slot; AllocGCHandle must have run first,
  /// since a zero slot cannot be turned back into a handle.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe string GetErrorMessage(ErrorMessageSlot* self)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) self));
    return (string) handle.Target;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe ErrorMessageSlot* SetErrorMessage(ErrorMessageSlot* self, string value)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) self));
    handle.Target = value;
    return self;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeGCHandle(ErrorMessageSlot* self)
  {
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*) self));
    handle.Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Allocates a handle with no target and stores its integer value in the slot, so later
  /// SetErrorMessage calls only swap the target.
  /// </summary>
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe ErrorMessageSlot* AllocGCHandle(ErrorMessageSlot* self)
  {
    *(long*) self = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
    return self;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe ValueType GetStoredValue()
  {
    if (Module1.LockObjectHandle != null)
      return GCHandle.FromIntPtr(new IntPtr(Module1.LockObjectHandle));
    return null;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void SetStoredValue(object value)
  {
    Module1.LockObjectHandle = null;
    Module1.StoreLockObject(value);
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool HasLockObject()
  {
    return Module1.GetLockObject() != null;
  }

  /// <summary>
  /// Creates the lock object on first use and starts the depth at 0 before counting this caller;
  /// for example, three acquires give depth 3.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static void IncrementLockDepth()
  {
    if (!Module1.HasLockObject())
    {
      Module1.SetStoredValue(new object());
      Module1.LockDepth = 0;
    }
    ++Module1.LockDepth;
  }

  /// <summary>
  /// Calls must pair with IncrementLockDepth: the lock object is freed exactly when the depth
  /// returns to 0, for example on the third release after three acquires.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void DecrementLockDepth()
  {
    --Module1.LockDepth;
    if (Module1.LockDepth != 0)
      return;
    Module1.FreeLockObject();
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static void ExitLock()
  {
    Monitor.Exit(Module1.GetLockObject());
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void EnterLock()
  {
    Monitor.Enter(Module1.GetLockObject());
  }

  /// <summary>
  /// Enters the monitor only when a lock object exists and reports whether it did, so callers exit
  /// only after a true result; it still blocks like Monitor.Enter, because "try" refers only to the
  /// object being present. TryExitLock mirrors this check.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TryEnterLock()
  {
    bool flag = false;
    if (Module1.HasLockObject())
    {
      Module1.EnterLock();
      flag = true;
    }
    return flag;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TryExitLock()
  {
    bool flag = false;
    if (Module1.HasLockObject())
    {
      Module1.ExitLock();
      flag = true;
    }
    return flag;
  }

  /// <summary>
  /// Adds one to the lock depth and reports whether the lock object exists afterwards; each call
  /// needs a matching ReleaseLockDepth, whatever it returns.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool AcquireLockObject()
  {
    Module1.IncrementLockDepth();
    return Module1.HasLockObject();
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void ReleaseLockDepth()
  {
    Module1.DecrementLockDepth();
  }

  /// <summary>
  /// Sets up the module exit list: a 256-byte unmanaged block holding 32 eight-byte entries, with
  /// begin and end both at its start to mark it empty, and both pointers stored encoded. Returns 1
  /// only when the lock object is available, and each call raises the lock depth by one.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe int _initatexit_m()
  {
    int result = 0;
    if (Module1.AcquireLockObject())
    {
      Module1.__onexitbegin_m = EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
      Module1.__onexitend_m = Module1.__onexitbegin_m;
      Module1.__exit_list_size_m = 32UL;
      result = 1;
    }
    return result;
  }

  /// <summary>
  /// Same setup for the app domain exit list, except that it returns 1 even when the lock object is
  /// missing and nothing was allocated.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe int _initatexit_app_domain()
  {
    if (Module1.AcquireLockObject())
    {
      Module1.__onexitbegin_app_domain = EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
      Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
      Module1.__exit_list_size_app_domain = 32UL;
    }
    return 1;
  }

  /// <summary>
  /// Handle of the module that defines ThisModule, against which ResolveFunctionPointer resolves
  /// method tokens.
  /// </summary>
  [DebuggerStepThrough]
  internal static ModuleHandle GetThisModuleHandle()
  {
    return typeof (ThisModule).Module.ModuleHandle;
  }

  /// <summary>
  /// The pointer argument carries a metadata method token: it is narrowed to int, resolved against
  /// this module, and the method's native entry point is returned as a function pointer.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
  {
    ModuleHandle moduleHandle = Module1.GetThisModuleHandle();
    RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int) (void*) methodToken);
    IntPtr functionPointer = methodHandle.GetFunctionPointer();
    return (delegate*<void*>) functionPointer.ToPointer();
  }
}
