// Members of the native wrappers and command handlers: sign-in state, main window, ribbon commands, managed-object slots,
// native memory blocks and the status bar
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Markup;
using Autodesk.Windows;
using Autodesk.WebServicesUI;

internal partial class Module1
{
	// Registers the handler that tears down the module's globals at process exit
	internal unsafe static void RegisterExitHandler()
	{
		// The handler is passed as a function pointer and runs at process exit.
		_atexit_m(&DestroyGlobalsAtExit);
	}

	// Clears the global web services UI instance
	internal unsafe static void ResetWebServicesInstance(namespace_getAdWebServicesUIInstance.accessedBy_getAdWebServicesUIInstance* self)
	{
		// The self pointer is not consulted, so clearing affects the single global.
		webServicesInstance = null;
	}

	// Ensures the global web services UI instance exists
	internal unsafe static void EnsureWebServicesInstance()
	{
		// The instance is created only when null. After ResetWebServicesInstance clears it, the
		// next call creates a fresh one.
		if (webServicesInstance == null)
		{
			CreateWebServicesInstance();
		}
	}

	// Releases a DLL based singleton
	internal unsafe static void ReleaseDllSingleton(DllBasedSingleton* self)
	{
		ReleaseSingleton((Singleton*)self);
	}

	// Sets the SSO status to signed out
	internal unsafe static void SetSsoStatusSignedOut(WebServicesUIObserver* self)
	{
		// The observer pointer is not consulted. Each callback maps to one fixed SSOStatus value.
		SetSsoStatus(SSOStatus.SignedOut);
	}

	// Sets the SSO status to signed in
	internal unsafe static void SetSsoStatusSignedIn(WebServicesUIObserver* self)
	{
		SetSsoStatus(SSOStatus.SignedIn);
	}

	// Sets the SSO status to pending
	internal unsafe static void SetSsoStatusPending(WebServicesUIObserver* self)
	{
		SetSsoStatus(SSOStatus.Pending);
	}

	// Sets the SSO status to failed
	internal unsafe static void SetSsoStatusFailed(WebServicesUIObserver* self)
	{
		SetSsoStatus(SSOStatus.Failed);
	}

	// Asks the web services UI manager whether it is ready
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool IsWebServicesUiReady(AdWebServicesUIWrapper* self)
	{
		Autodesk.WebServicesUI.WebServicesUIManager* webServicesUIManager = GetWebServicesUIManager();
		// A missing manager reads as false for ready, busy and active alike, so callers cannot
		// tell a missing manager from an idle one.
		if (webServicesUIManager != null)
		{
			return IsManagerReady(webServicesUIManager);
		}

		return false;
	}

	// Asks the web services UI manager whether it is busy
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool IsWebServicesUiBusy(AdWebServicesUIWrapper* self)
	{
		Autodesk.WebServicesUI.WebServicesUIManager* webServicesUIManager = GetWebServicesUIManager();
		if (webServicesUIManager != null)
		{
			return IsManagerBusy(webServicesUIManager);
		}

		return false;
	}

	// Asks the web services UI manager whether it is active
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool IsWebServicesUiActive(AdWebServicesUIWrapper* self)
	{
		Autodesk.WebServicesUI.WebServicesUIManager* webServicesUIManager = GetWebServicesUIManager();
		if (webServicesUIManager != null)
		{
			return IsManagerActive(webServicesUIManager);
		}

		return false;
	}

	// Frees a 2-byte block and clears the pointer
	internal unsafe static void ReleaseSmallHandleBlock(SmallHandleBlock* self)
	{
		// The size passed must match the size the block was allocated with, here 2 bytes. The slot
		// is zeroed afterwards so it holds no freed address.
		delete(*(void**)self, 2uL);
		*(long*)self = 0L;
	}

	// Frees a 32-byte block and clears the pointer
	internal unsafe static void ReleaseLargeHandleBlock(LargeHandleBlock* self)
	{
		// The size passed must match the allocation size of 32 bytes. The slot is zeroed
		// afterwards so it holds no freed address.
		delete(*(void**)self, 32uL);
		*(long*)self = 0L;
	}

	// Destroys the owned NarrowString and clears the pointer
	internal unsafe static void ReleaseNarrowStringHandle(NarrowStringHandle* self)
	{
		// The contents are freed before the 16-byte block that holds them. The slot is zeroed
		// afterwards, and a null slot skips both frees.
		NarrowString* value = *(NarrowString**)self;
		if (value != null)
		{
			FreeNarrowString(value);
			delete(value, 16uL);
		}
		*(long*)self = 0L;
	}

	// Destroys the owned NarrowString and optionally frees the holder itself
	internal unsafe static void* ReleaseNarrowStringHandleAndFree(NarrowStringHandle* self, uint flags)
	{
		// The string contents are freed before their 16-byte block. The slot is zeroed afterwards
		// so it never keeps a freed address. A null slot skips both frees, so calling this on a
		// cleared holder only zeroes the slot again.
		NarrowString* value = *(NarrowString**)self;
		if (value != null)
		{
			FreeNarrowString(value);
			delete(value, 16uL);
		}
		*(long*)self = 0L;
		// Bit 0 asks for the holder itself to be freed as an 8-byte block. When it is set, the
		// pointer returned below refers to freed memory and may only be compared, never
		// dereferenced.
		if ((flags & 0x1) != 0)
		{
			delete(self, 8uL);
		}

		return self;
	}

	// Moves count 8-byte elements
	internal unsafe static void CopyBlock8(void* toObj, void* fromObj, ulong count, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool unused)
	{
		// The byte count is count * 8, so 3 elements move 24 bytes. memmove allows the source and
		// destination ranges to overlap, and the bool argument is ignored. The product is
		// unchecked ulong arithmetic, so count must stay below 2^61 or the byte count wraps.
		memmove(toObj, fromObj, count * 8);
	}

	// Placement delete; nothing to release
	internal unsafe static void delete(void* block, void* place)
	{
	}

	// Clears the global main window accessor
	internal unsafe static void ResetMainWindowAccessor(accessedBy_getMainWindow* self)
	{
		mainWindowAccessor = null;
	}

	// Ensures the global main window accessor exists
	internal unsafe static void EnsureMainWindow()
	{
		// The accessor is created only when null. After ResetMainWindowAccessor clears it, the
		// next call creates a fresh one.
		if (mainWindowAccessor == null)
		{
			CreateMainWindowAccessor();
		}
	}

	// Creates the main window if there is none yet
	internal unsafe static void CreateMainWindowIfMissing(AMainWindowWrapper* self)
	{
		// The new instance is not stored here. Later calls reach it only through getMainWnd.
		if (UIFramework.MainWindow.getMainWnd() == null)
		{
			new UIFramework.MainWindow();
		}
	}

	// Shows the main window if it exists and is hidden
	internal unsafe static void ShowMainWindowIfHidden(AMainWindowWrapper* self)
	{
		// A window that is already visible is left alone, so Show is not called again.
		if (UIFramework.MainWindow.getMainWnd() != null && !UIFramework.MainWindow.getMainWnd().IsVisible)
		{
			UIFramework.MainWindow.getMainWnd().Show();
		}
	}

	// Closes the main window
	internal unsafe static void CloseMainWindow(AMainWindowWrapper* self)
	{
		// Each main window wrapper queries getMainWnd again and does nothing when there is no
		// window.
		if (UIFramework.MainWindow.getMainWnd() != null)
		{
			UIFramework.MainWindow.getMainWnd().closeMainWindow();
		}
	}

	// Closes the startup page
	internal unsafe static void CloseStartupPage(AMainWindowWrapper* self)
	{
		if (UIFramework.MainWindow.getMainWnd() != null)
		{
			UIFramework.MainWindow.getMainWnd().closeStartupPage();
		}
	}

	// Shows or hides the option bar
	internal unsafe static void SetOptionBarVisible(AMainWindowWrapper* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool show)
	{
		if (UIFramework.MainWindow.getMainWnd() != null)
		{
			UIFramework.MainWindow.getMainWnd().ShowOptionBar(show);
		}
	}

	// Loads the main window layout
	internal unsafe static void LoadMainWindowLayout(AMainWindowWrapper* self)
	{
		if (UIFramework.MainWindow.getMainWnd() != null)
		{
			UIFramework.MainWindow.getMainWnd().LoadLayout();
		}
	}

	// Saves the main window layout
	internal unsafe static void SaveMainWindowLayout(AMainWindowWrapper* self)
	{
		if (UIFramework.MainWindow.getMainWnd() != null)
		{
			UIFramework.MainWindow.getMainWnd().SaveLayout();
		}
	}

	// Returns the native handle of the main window
	internal unsafe static WindowHandleNative* GetMainWindowHandle(AMainWindowWrapper* self)
	{
		// Null means no main window exists. Otherwise the HWND is passed through as a pointer
		// without further checks.
		if (UIFramework.MainWindow.getMainWnd() == null)
		{
			return null;
		}

		System.IntPtr mainWindowHWND = UIFramework.MainWindow.getMainWnd().GetMainWindowHWND();
		return (WindowHandleNative*)mainWindowHWND.ToPointer();
	}

	// Moves count 8-byte elements
	internal unsafe static void CopyBlock8Alt(void* toObj, void* fromObj, ulong count, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool unused)
	{
		// This follows the same rule as CopyBlock8: count * 8 bytes, overlapping ranges allowed,
		// and count below 2^61.
		memmove(toObj, fromObj, count * 8);
	}

	// Placement release; nothing to free
	internal unsafe static void ReleaseBlock(ulong size, void* block)
	{
	}

	// Copies count 8-byte elements with a size-checked copy
	internal unsafe static void CopyBlockCount8(void* toObj, void* fromObj, ulong count)
	{
		// For example, 4 elements give 32 bytes.
		ulong byteCount = count * 8;
		// The destination size passed is the copy length itself, so the destination must really
		// hold byteCount bytes. Unlike memmove, the two ranges must not overlap.
		memcpy_s(toObj, byteCount, fromObj, byteCount);
	}

	// Command state for activating the contextual tab
	internal unsafe static CommandState GetContextualTabCommandState(ActivateContextualTabHandler* self)
	{
		return CommandState.Available;
	}

	// Whether the ribbon has a contextual tab that is not merged
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool HasActiveContextualTab(ActivateContextualTabHandler* self, ACommandContext* context)
	{
		// With no ribbon there is no contextual tab, and this is reported as false rather than as
		// an error.
		if (UIFramework.RevitRibbonControl.RibbonControl == null)
		{
			return false;
		}

		foreach (Autodesk.Windows.RibbonTab tab in UIFramework.RevitRibbonControl.RibbonControl.Tabs)
		{
			// This filter must match the one in ActivateContextualTab, so the availability check
			// and the action agree on which tab counts. Merged contextual tabs are excluded, and
			// null entries in Tabs are skipped.
			if (tab != null && tab.IsContextualTab && !tab.IsMergedContextualTab)
			{
				return true;
			}
		}

		return false;
	}

	// Activates the first contextual tab that is not merged
	internal unsafe static Err ActivateContextualTab(ActivateContextualTabHandler* self, ACommandContext* context)
	{
		// With no ribbon the command reports failure instead of throwing.
		if (UIFramework.RevitRibbonControl.RibbonControl == null)
		{
			return Err.Failed;
		}

		foreach (Autodesk.Windows.RibbonTab tab in UIFramework.RevitRibbonControl.RibbonControl.Tabs)
		{
			// Only the first matching tab in Tabs order is activated. An empty Tabs collection, or
			// one holding only merged contextual tabs, returns Err.Failed.
			if (tab != null && tab.IsContextualTab && !tab.IsMergedContextualTab)
			{
				tab.IsActive = true;
				return Err.Ok;
			}
		}

		return Err.Failed;
	}

	// Destroys the contextual tab command handler
	internal unsafe static void DisposeContextualTabCommand(ActivateContextualTabHandler* self)
	{
		DestroyCommandHandler((ACommandHandler*)self);
	}

	// Command state for the CER test command
	internal unsafe static CommandState GetTestCerCommandState(TestCERManagedHandler* self)
	{
		return CommandState.Available;
	}

	// Raises an access violation to test constrained execution handling
	internal unsafe static Err ExecuteTestCerCommand(TestCERManagedHandler* self, ACommandContext* context)
	{
		// This always throws, so no Err value is ever returned.
		throw new AccessViolationException();
	}

	// Destroys the CER test command handler
	internal unsafe static void DisposeTestCerCommand(TestCERManagedHandler* self)
	{
		DestroyCommandHandler((ACommandHandler*)self);
	}

	// Command state for the journal UI command
	internal unsafe static CommandState GetJournalCommandState(DebugJournalUIState* self)
	{
		return CommandState.Available;
	}

	/// <summary>
	/// U1 makes the bool cross as one byte, matching the one-byte value the native caller reads.
	/// The result is always true, and the context is not examined.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool CanExecuteJournalCommand(DebugJournalUIState* self, ACommandContext* context)
	{
		return true;
	}

	/// <summary>
	/// The result is always true, and the context is not examined.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool CanExecuteJournalAction(DebugJournalUIState* self, ACommandContext* context)
	{
		return true;
	}

	// Destroys the journal UI command handler
	internal unsafe static void DisposeJournalUiCommand(DebugJournalUIState* self)
	{
		DestroyCommandHandler((ACommandHandler*)self);
	}

	// Returns the managed JournalItemStatus
	[System.Security.SecuritySafeCritical]
	internal unsafe static UIFramework.JournalItemStatus GetJournalItemStatus(JournalItemHandle* self)
	{
		// The slot holds the numeric value of a GCHandle, not an object address. Rebuilding a
		// GCHandle from 0 throws InvalidOperationException, so reading a slot that was freed or
		// never allocated fails here. A null Target casts to null, and a target of another type
		// throws InvalidCastException.
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (UIFramework.JournalItemStatus)gCHandle.Target;
	}

	// Returns the managed JournalItemStatus
	[System.Security.SecuritySafeCritical]
	internal unsafe static UIFramework.JournalItemStatus ReadJournalItemStatus(JournalItemHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (UIFramework.JournalItemStatus)gCHandle.Target;
	}

	// Sets the managed JournalItemStatus
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static JournalItemHandle* SetJournalItemStatus(JournalItemHandle* self, UIFramework.JournalItemStatus value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		// Only the target changes. The handle value in the slot stays the same, so the native
		// holder needs no update.
		gCHandle.Target = value;
		return self;
	}

	// Frees the JournalItemStatus handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeJournalItemHandle(JournalItemHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		// Each allocated handle must be freed exactly once. After zeroing, any later access
		// through this slot throws instead of reaching a handle value that may have been reused.
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Allocates an empty JournalItemStatus handle
	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static JournalItemHandle* AllocJournalItemHandle(JournalItemHandle* self)
	{
		// Alloc(null) makes a Normal handle with no target, so getters return null until a setter
		// runs. A Normal handle keeps its target reachable but does not pin it, which is why the
		// slot stores the handle and not an address.
		IntPtr fromIntPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)self = fromIntPtr.ToInt64();
		return self;
	}

	// Command state for the key tip validation command
	internal unsafe static CommandState GetKeyTipCommandState(KeyTipValidationHandler* self)
	{
		return CommandState.Available;
	}

	/// <summary>
	/// The result is always true. Availability is decided by IsRibbonControlAvailable, not here.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool CanExecuteKeyTip(KeyTipValidationHandler* self, ACommandContext* context)
	{
		return true;
	}

	// Whether the ribbon control exists
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool IsRibbonControlAvailable(KeyTipValidationHandler* self, ACommandContext* context)
	{
		// Only the existence of the ribbon control is checked, not its tabs.
		return UIFramework.RevitRibbonControl.RibbonControl != null;
	}

	// Runs the key tip validator
	internal unsafe static Err ValidateKeyTips(KeyTipValidationHandler* self, ACommandContext* context)
	{
		new UIFramework.KeyTipValidator().Validate(false);
		// Ok is returned whatever the validator reports. Only an exception from Validate
		// propagates to the caller.
		return Err.Ok;
	}

	// Destroys the key tip validation command handler
	internal unsafe static void DisposeKeyTipCommand(KeyTipValidationHandler* self)
	{
		DestroyCommandHandler((ACommandHandler*)self);
	}

	// Command state for the reload XAML command
	internal unsafe static CommandState GetReloadXamlCommandState(ReloadXamlHandler* self)
	{
		return CommandState.Available;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool CanExecuteReloadXaml(ReloadXamlHandler* self, ACommandContext* context)
	{
		return true;
	}

	// Destroys the reload XAML command handler
	internal unsafe static void DisposeReloadXamlCommand(ReloadXamlHandler* self)
	{
		DestroyCommandHandler((ACommandHandler*)self);
	}

	// Moves count 64-byte elements
	internal unsafe static void CopyBlock64(void* toObj, void* fromObj, ulong count, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool unused)
	{
		// Each element is 64 bytes, so 2 elements move 128 bytes. Overlapping ranges are allowed,
		// and count must stay below 2^58 so the product does not wrap.
		memmove(toObj, fromObj, count * 64);
	}

	// Clears the global calculations panel accessor
	internal unsafe static void ResetCalculationsPanelAccessor(accessedBy_getCalculationsPanelWrapper* self)
	{
		calculationsPanelAccessor = null;
	}

	// Ensures the global calculations panel accessor exists
	internal unsafe static void EnsureCalculationsPanel()
	{
		// The accessor is created only when null. After ResetCalculationsPanelAccessor clears it,
		// the next call creates a fresh one.
		if (calculationsPanelAccessor == null)
		{
			CreateCalculationsPanelAccessor();
		}
	}

	// Command state for toggling the calculations panel
	internal unsafe static CommandState GetToggleCalculationsCommandState(ToggleCalculationsPanelHandler* self)
	{
		return CommandState.Available;
	}

	// Whether toggling the calculations panel is available
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool CanExecuteToggleCalculations(ToggleCalculationsPanelHandler* self, ACommandContext* context)
	{
		return true;
	}

	// Destroys the toggle calculations panel command handler
	internal unsafe static void DisposeToggleCalculationsCommand(ToggleCalculationsPanelHandler* self)
	{
		DestroyCommandHandler((ACommandHandler*)self);
	}

	// Returns the managed WindowInteropHelper
	[System.Security.SecuritySafeCritical]
	internal unsafe static System.Windows.Interop.WindowInteropHelper GetWindowInteropHelper(WindowInteropHandle* self)
	{
		// This uses the same slot rules as the JournalItemStatus slot: a zero slot throws, and a
		// wrong target type throws InvalidCastException.
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (System.Windows.Interop.WindowInteropHelper)gCHandle.Target;
	}

	// Sets the managed WindowInteropHelper
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static WindowInteropHandle* SetWindowInteropHelper(WindowInteropHandle* self, System.Windows.Interop.WindowInteropHelper value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Target = value;
		return self;
	}

	// Frees the WindowInteropHelper handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeWindowInteropHandle(WindowInteropHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Returns the managed collection of calculations panel items
	[System.Security.SecuritySafeCritical]
	internal unsafe static System.Collections.ObjectModel.ObservableCollection<UIFramework.CalculationsPanelItem> GetCalculationsPanelItems(CalculationsPanelItemsHandle* self)
	{
		// This uses the same slot rules as the JournalItemStatus slot. The collection itself is
		// returned, so changes to it are seen by every holder of the handle.
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (System.Collections.ObjectModel.ObservableCollection<UIFramework.CalculationsPanelItem>)gCHandle.Target;
	}

	// Returns the managed collection of calculations panel items
	[System.Security.SecuritySafeCritical]
	internal unsafe static System.Collections.ObjectModel.ObservableCollection<UIFramework.CalculationsPanelItem> ReadCalculationsPanelItems(CalculationsPanelItemsHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (System.Collections.ObjectModel.ObservableCollection<UIFramework.CalculationsPanelItem>)gCHandle.Target;
	}

	// Frees the calculations panel items handle
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void FreeCalculationsPanelItemsHandle(CalculationsPanelItemsHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Returns the managed CalculationsPanel
	[System.Security.SecuritySafeCritical]
	internal unsafe static UIFramework.CalculationsPanel GetCalculationsPanel(CalculationsPanelHandle* self)
	{
		// This uses the same slot rules as the JournalItemStatus slot.
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (UIFramework.CalculationsPanel)gCHandle.Target;
	}

	// Returns the managed CalculationsPanel
	[System.Security.SecuritySafeCritical]
	internal unsafe static UIFramework.CalculationsPanel ReadCalculationsPanel(CalculationsPanelHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (UIFramework.CalculationsPanel)gCHandle.Target;
	}

	// Sets the managed CalculationsPanel
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static CalculationsPanelHandle* SetCalculationsPanel(CalculationsPanelHandle* self, UIFramework.CalculationsPanel value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Target = value;
		return self;
	}

	// Frees the CalculationsPanel handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeCalculationsPanelHandle(CalculationsPanelHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Window hook that answers WM_GETDLGCODE so the window receives all keyboard input
	internal static nint HandleGetDlgCodeMessage(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
	{
		// 135 is the value of WM_GETDLGCODE (0x87). Setting handled stops HwndSource from passing
		// the message on to later hooks and the default window procedure, so the value returned
		// here is what the sender receives.
		if (msg == 135)
		{
			handled = true;
			return new IntPtr(135);
		}

		// For every other message handled stays false, the zero return is ignored, and normal
		// processing continues.
		return IntPtr.Zero;
	}

	// Returns the managed GetPropertyChoiceListEventArgs event handler
	[System.Security.SecuritySafeCritical]
	internal unsafe static System.EventHandler<UIFramework.PropertyGrid.GetPropertyChoiceListEventArgs> GetPropertyChoiceListHandler(PropertyChoiceListHandler* self)
	{
		// This uses the same slot rules as the JournalItemStatus slot. A freshly allocated slot
		// yields a null delegate, so callers must check it before invoking.
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (System.EventHandler<UIFramework.PropertyGrid.GetPropertyChoiceListEventArgs>)gCHandle.Target;
	}

	// Sets the managed GetPropertyChoiceListEventArgs event handler
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static PropertyChoiceListHandler* SetPropertyChoiceListHandler(PropertyChoiceListHandler* self, System.EventHandler<UIFramework.PropertyGrid.GetPropertyChoiceListEventArgs> value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Target = value;
		return self;
	}

	// Frees the GetPropertyChoiceListEventArgs event handler handle
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void FreePropertyChoiceListHandle(PropertyChoiceListHandler* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Allocates an empty GetPropertyChoiceListEventArgs event handler handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static PropertyChoiceListHandler* AllocPropertyChoiceListHandle(PropertyChoiceListHandler* self)
	{
		IntPtr fromIntPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)self = fromIntPtr.ToInt64();
		return self;
	}

	// Returns the managed ExecuteCommandEventArgs event handler
	[System.Security.SecuritySafeCritical]
	internal unsafe static System.EventHandler<UIFramework.PropertyGrid.ExecuteCommandEventArgs> GetPropertyCommandHandler(PropertyCommandHandler* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (System.EventHandler<UIFramework.PropertyGrid.ExecuteCommandEventArgs>)gCHandle.Target;
	}

	// Sets the managed ExecuteCommandEventArgs event handler
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static PropertyCommandHandler* SetPropertyCommandHandler(PropertyCommandHandler* self, System.EventHandler<UIFramework.PropertyGrid.ExecuteCommandEventArgs> value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Target = value;
		return self;
	}

	// Frees the ExecuteCommandEventArgs event handler handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreePropertyCommandHandle(PropertyCommandHandler* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Allocates an empty ExecuteCommandEventArgs event handler handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static PropertyCommandHandler* AllocPropertyCommandHandle(PropertyCommandHandler* self)
	{
		IntPtr fromIntPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)self = fromIntPtr.ToInt64();
		return self;
	}

	// Returns the managed PropertyValueChangedEventArgs event handler
	[System.Security.SecuritySafeCritical]
	internal unsafe static System.EventHandler<UIFramework.PropertyGrid.PropertyValueChangedEventArgs> GetPropertyValueChangedHandler(PropertyValueChangedHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (System.EventHandler<UIFramework.PropertyGrid.PropertyValueChangedEventArgs>)gCHandle.Target;
	}

	// Sets the managed PropertyValueChangedEventArgs event handler
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static PropertyValueChangedHandle* SetPropertyValueChangedHandler(PropertyValueChangedHandle* self, System.EventHandler<UIFramework.PropertyGrid.PropertyValueChangedEventArgs> value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Target = value;
		return self;
	}

	// Frees the PropertyValueChangedEventArgs event handler handle
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void FreePropertyValueChangedHandle(PropertyValueChangedHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Allocates an empty PropertyValueChangedEventArgs event handler handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static PropertyValueChangedHandle* AllocPropertyValueChangedHandle(PropertyValueChangedHandle* self)
	{
		IntPtr fromIntPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)self = fromIntPtr.ToInt64();
		return self;
	}

	// Returns the managed HwndSource
	[System.Security.SecuritySafeCritical]
	internal unsafe static System.Windows.Interop.HwndSource GetHwndSource(HwndSourceHandle* self)
	{
		// This uses the same slot rules as the JournalItemStatus slot.
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (System.Windows.Interop.HwndSource)gCHandle.Target;
	}

	// Sets the managed HwndSource
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static HwndSourceHandle* SetHwndSource(HwndSourceHandle* self, System.Windows.Interop.HwndSource value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Target = value;
		return self;
	}

	// Frees the HwndSource handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeHwndSourceHandle(HwndSourceHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Allocates an empty HwndSource handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static HwndSourceHandle* AllocHwndSourceHandle(HwndSourceHandle* self)
	{
		IntPtr fromIntPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)self = fromIntPtr.ToInt64();
		return self;
	}

	// Returns the managed PropertyGrid
	[System.Security.SecuritySafeCritical]
	internal unsafe static UIFramework.PropertyGrid.PropertyGrid GetPropertyGrid(PropertyGridHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (UIFramework.PropertyGrid.PropertyGrid)gCHandle.Target;
	}

	// Returns the managed PropertyGrid
	[System.Security.SecuritySafeCritical]
	internal unsafe static UIFramework.PropertyGrid.PropertyGrid ReadPropertyGrid(PropertyGridHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (UIFramework.PropertyGrid.PropertyGrid)gCHandle.Target;
	}

	// Sets the managed PropertyGrid
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static PropertyGridHandle* SetPropertyGrid(PropertyGridHandle* self, UIFramework.PropertyGrid.PropertyGrid value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Target = value;
		return self;
	}

	// Frees the PropertyGrid handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreePropertyGridHandle(PropertyGridHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Allocates an empty PropertyGrid handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static PropertyGridHandle* AllocPropertyGridHandle(PropertyGridHandle* self)
	{
		IntPtr fromIntPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)self = fromIntPtr.ToInt64();
		return self;
	}

	// Copies the 64-bit iterator value
	internal unsafe static StdIteratorHandle* CopyStdIteratorHandle(StdIteratorTag* self, StdIteratorHandle* destination)
	{
		*(long*)destination = *(long*)self;
		// All 8 bytes are copied and the source is left unchanged. The destination is returned so
		// the call can be chained.
		return destination;
	}

	internal unsafe static void DisposeStdIterator(StdIteratorTag* self)
	{
		DestroyStdIteratorTag(self);
	}

	internal unsafe static void ReleaseStdNode(StdNodeTag* self)
	{
		ReleaseStdNodeHandle((StdNodeHandle*)self);
	}

	internal unsafe static void DisposeStdBxtyTag(StdBxtyTag* self)
	{
	}

	internal unsafe static void DisposeStdAyTag(StdAyTag* self)
	{
	}

	// Release function for the property grid creator
	internal unsafe static void DisposePropertyGridCreator(PropertyGridInteropCreator* self)
	{
		ReleasePropertyGridCreator((IPropertyGridCreator*)self);
	}

	// Release function for RebarShapeBrowserToolTipContentProvider
	internal unsafe static void DisposeRebarToolTipProvider(RebarShapeBrowserToolTipContentProvider* self)
	{
		ReleaseToolTipContentProvider((AToolTipContentProviderBase*)self);
	}

	// Frees the task dialog callback handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeTaskDialogCallbackHandle(TaskDialogCallbackHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		// The slot is freed exactly once and then zeroed, as with the other handle slots.
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Returns the managed TaskDialogCallbackArgs
	[System.Security.SecuritySafeCritical]
	internal unsafe static Autodesk.Windows.TaskDialogCallbackArgs GetTaskDialogCallbackArgs(TaskDialogArgsHandle* self)
	{
		// This uses the same slot rules as the JournalItemStatus slot.
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (Autodesk.Windows.TaskDialogCallbackArgs)gCHandle.Target;
	}

	// Sets the managed TaskDialogCallbackArgs
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static TaskDialogArgsHandle* SetTaskDialogCallbackArgs(TaskDialogArgsHandle* self, Autodesk.Windows.TaskDialogCallbackArgs value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Target = value;
		return self;
	}

	// Frees the TaskDialogCallbackArgs handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeTaskDialogArgsHandle(TaskDialogArgsHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Allocates an empty TaskDialogCallbackArgs handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static TaskDialogArgsHandle* AllocTaskDialogArgsHandle(TaskDialogArgsHandle* self)
	{
		IntPtr fromIntPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)self = fromIntPtr.ToInt64();
		return self;
	}

	// Returns the managed ActiveTaskDialog
	[System.Security.SecuritySafeCritical]
	internal unsafe static Autodesk.Windows.ActiveTaskDialog GetActiveTaskDialog(ActiveTaskDialogHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (Autodesk.Windows.ActiveTaskDialog)gCHandle.Target;
	}

	// Sets the managed ActiveTaskDialog
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static ActiveTaskDialogHandle* SetActiveTaskDialog(ActiveTaskDialogHandle* self, Autodesk.Windows.ActiveTaskDialog value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Target = value;
		return self;
	}

	// Frees the ActiveTaskDialog handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeActiveTaskDialogHandle(ActiveTaskDialogHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Allocates an empty ActiveTaskDialog handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static ActiveTaskDialogHandle* AllocActiveTaskDialogHandle(ActiveTaskDialogHandle* self)
	{
		IntPtr fromIntPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)self = fromIntPtr.ToInt64();
		return self;
	}

	internal unsafe static void DisposeFrameBufferTag(FrameBufferTag* self)
	{
		
	}

	// Returns the managed TaskDialog
	[System.Security.SecuritySafeCritical]
	internal unsafe static Autodesk.Windows.TaskDialog GetTaskDialog(TaskDialogHandle* self)
	{
		// This uses the same slot rules as the JournalItemStatus slot.
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (Autodesk.Windows.TaskDialog)gCHandle.Target;
	}

	// Returns the managed TaskDialog
	[System.Security.SecuritySafeCritical]
	internal unsafe static Autodesk.Windows.TaskDialog ReadTaskDialog(TaskDialogHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		return (Autodesk.Windows.TaskDialog)gCHandle.Target;
	}

	// Sets the managed TaskDialog
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static TaskDialogHandle* SetTaskDialog(TaskDialogHandle* self, Autodesk.Windows.TaskDialog value)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Target = value;
		return self;
	}

	// Frees the TaskDialog handle
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeTaskDialogHandle(TaskDialogHandle* self)
	{
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new IntPtr(*(long*)self);
		gCHandle.Free();
		*(long*)self = 0L;
	}

	// Copies the 64-bit handle value
	internal unsafe static StdFaHandle* CopyStdFaHandle(StdFaTag* self, StdFaHandle* destination)
	{
		*(long*)destination = *(long*)self;
		return destination;
	}

	// Hides a promoted control on a dialog bar and resizes the bar
	internal unsafe static void HideStatusBarPromotedControl(ApplicationStatusBarWrapper* self, AString* strDialogId, AString* strControlId)
	{
		// Both ids are copied into managed strings before the service calls, so the native
		// AStrings are not referenced afterwards.
		string strDlgBarName = new string(GetStringBuffer(strDialogId));
		string strControlName = new string(GetStringBuffer(strControlId));
		// The bar is resized only when the control was actually hidden, and the list names just
		// this bar.
		if (UIFrameworkServices.DialogBarService.hidePromotedControl(strDlgBarName, strControlName))
		{
			List<string> list = new List<string>();
			list.Add(strDlgBarName);
			UIFrameworkServices.DialogBarService.resizeDBar(list, true);
		}
	}

	// Simulates a command on a dialog bar control
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool SimulateStatusBarCommand(ApplicationStatusBarWrapper* self, AString* strDialogId, AString* strControlId)
	{
		string strDlgBarName = new string(GetStringBuffer(strDialogId));
		string strControlName = new string(GetStringBuffer(strControlId));
		// The result of the simulated command is passed straight back, and false is not
		// interpreted here.
		return UIFrameworkServices.DialogBarService.simulateCommandOnBar(strDlgBarName, strControlName);
	}
}
