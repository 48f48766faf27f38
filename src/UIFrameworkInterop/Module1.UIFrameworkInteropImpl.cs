/*
 * Static entry points that native wrapper objects call to reach the managed ribbon, application
 * menu, tool tip, InfoCenter, shortcut and quick access toolbar APIs. Native strings are copied
 * into System.String values from the buffer that GetStringBuffer returns. Several cached accessors
 * come in reset/ensure pairs: the reset clears a static field, and the ensure method recreates the
 * object lazily the next time it is needed. Native handle slots keep a GCHandle as a 64-bit
 * integer; the get, set and free helpers convert that integer back into a GCHandle. The InfoCenter
 * handlers turn each UI event into a label and tagged detail text and record them through
 * CommCtrConnector. Because DEBUG is defined here, the Debug.WriteLine and Debug.Assert calls in
 * this file are compiled in.
 */
#define DEBUG
// UIFrameworkInteropImpl: application menu, ribbon state, tool tips, InfoCenter journaling, shortcuts and quick access toolbar

internal partial class Module1
{
	#region RevitApplicationMenuAccessor
	/// <summary>
	/// The wrapper pointer is never read here. Every application menu entry point forwards to the
	/// static RevitApplicationMenu, so it acts on that class no matter which wrapper instance calls
	/// it.
	/// </summary>
	unsafe internal static void InitializeRevitAppMenu(AppMenuWrapper* self)
	{
		UIFramework.RevitApplicationMenu.Initialize();
	}

	unsafe internal static void ShowRevitAppMenu(AppMenuWrapper* self)
	{
		UIFramework.RevitApplicationMenu.Show();
	}

	unsafe internal static void HideRevitAppMenu(AppMenuWrapper* self)
	{
		UIFramework.RevitApplicationMenu.Hide();
	}

	unsafe internal static int GetRecentDocCount(AppMenuWrapper* self)
	{
		return UIFramework.RevitApplicationMenu.NumRecentDocs();
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool IsDocPinned(AppMenuWrapper* self, AString* strDocName)
	{
		// The document name is copied from the native AString buffer into a managed string before
		// the pinned-state lookup.
		return UIFramework.RevitApplicationMenu.IsDocPinned(new System.String(GetStringBuffer(strDocName)));
	}
	#endregion

	#region ribbonControlAccessor
	unsafe internal static void ResetRibbonControlAccessor(accessedBy_getARibbonControl* accessor)
	{
		// Clearing the cache makes the next EnsureRibbonControlAccessor call build a new accessor.
		ribbonControlAccessor = null;
	}

	unsafe internal static void EnsureRibbonControlAccessor()
	{
		// The accessor is created only when the field is null, so repeated calls reuse one
		// instance until a reset clears it.
		if (ribbonControlAccessor == null)
			CreateRibbonControlAccessor();
	}
	#endregion

	#region featuresExposed
	unsafe internal static void ReleaseDocWorksharedObserver(OnDocWorksharedObserver* self)
	{
		// Release goes through the base observer type, so the pointer is reinterpreted as its base
		// class before the shared release runs.
		ReleaseOnDocWorksharedObserverBase((OnDocWorksharedObserverBase*)self);
	}

	unsafe internal static void ResetDocWorksharedObserverCache(namespace_getOnDocWorksharedObserver.accessedBy_getOnDocWorksharedObserver* accessor)
	{
		// After this reset, EnsureDocWorksharedObserverCreated creates a fresh observer on its
		// next call.
		docWorksharedObserver = null;
	}

	unsafe internal static void EnsureDocWorksharedObserverCreated()
	{
		if (docWorksharedObserver == null)
			CreateDocWorksharedObserver();
	}
	#endregion

	#region UIUpdateObserver
	unsafe internal static void ReleaseUiUpdateObserver(UIUpdateObserver* self)
	{
		// Same pattern as the worksharing observer: the pointer is cast to its base type and the
		// base release does the work.
		ReleaseUIUpdateObserverBase((UIUpdateObserverBase*)self);
	}
	#endregion

	#region Functions to check state of control

	/// <summary>
	/// The signature fits a WPF HwndSource hook, which lets a Win32 dialog host keep keyboard input
	/// inside the hosted WPF content.
	/// </summary>
	unsafe internal static System.IntPtr HandleGetDlgCodeWantAllKeys(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
	{
		// For WM_GETDLGCODE the hook answers DLGC_WANTALLKEYS, so the dialog manager delivers Tab,
		// Enter and arrow keys to this window instead of using them for dialog navigation.
		if (msg == 0x0087) //0x0087 WM_GETDLGCODE
		{
			handled = true;
			return new System.IntPtr(4); //0x0004 DLGC_WANTALLKEYS
		}
		// Any other message leaves handled false and returns zero, so normal processing continues.
		return System.IntPtr.Zero;
	}

	#region Ribbon Control State Query Functions
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool GetKeyTipsVisible(ARibbonControlWrapper* self)
	{
		return Autodesk.Windows.ComponentManager.AreKeyTipsVisible;
	}

	unsafe internal static void SetKeyTipsVisible(ARibbonControlWrapper* self)
	{
		Autodesk.Windows.ComponentManager.AreKeyTipsVisible = false;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool IsComboBoxItemFocused(ARibbonControlWrapper* self)
	{
		// FocusedElement is null when no WPF element has keyboard focus, and in that case the
		// method returns false.
		var focused = System.Windows.Input.Keyboard.FocusedElement;
		if (focused != null)
		{
			var type = focused.GetType();
			var comboBoxType = typeof(System.Windows.Controls.ComboBoxItem);
			// The exact-type check plus IsSubclassOf accepts ComboBoxItem and any derived item
			// type. A focused plain ComboBox, which is not a ComboBoxItem, returns false.
			if (type == comboBoxType || type.IsSubclassOf(comboBoxType))
			{
				return true;
			}
		}
		return false;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool IsTextInputFocused(ARibbonControlWrapper* self)
	{
		var focused = System.Windows.Input.Keyboard.FocusedElement;
		if (focused != null)
		{
			var type = focused.GetType();
			var textBoxType = typeof(System.Windows.Controls.TextBox);
			var richtextBoxType = typeof(System.Windows.Controls.RichTextBox);
			// Only TextBox, RichTextBox and their subclasses count as text input. Controls that
			// derive from neither of them, such as PasswordBox, return false.
			if (type == textBoxType || type == richtextBoxType || type.IsSubclassOf(textBoxType) || type.IsSubclassOf(richtextBoxType))
			{
				return true;
			}
		}
		return false;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool IsTreeViewItemFocused(ARibbonControlWrapper* self)
	{
		var focused = System.Windows.Input.Keyboard.FocusedElement;
		if (focused != null)
		{
			var type = focused.GetType();
			var treeViewItemType = typeof(System.Windows.Controls.TreeViewItem);
			// Like the combo box check, this accepts TreeViewItem or a subclass, but not the
			// TreeView itself.
			if (type == treeViewItemType || type.IsSubclassOf(treeViewItemType))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Updates status when a doc window is closed.
	/// </summary>
	unsafe internal static void NotifyDocClosed(ARibbonControlWrapper* self, AString* strDocName)
	{
		// The closed document's name is copied to a managed string and handed to DocSwitchManager.
		UIFramework.DocSwitchManager.onCloseDoc(new System.String(GetStringBuffer(strDocName)));
	}

	unsafe internal static void ActivateStartupDoc(ARibbonControlWrapper* self)
	{
		UIFramework.DocSwitchManager.onActivateStartupDoc();
	}

	unsafe internal static void DeactivateStartupDoc(ARibbonControlWrapper* self)
	{
		UIFramework.DocSwitchManager.onDeactivateStartupDoc();
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool IsRibbonEnabled(ARibbonControlWrapper* self)
	{
		// When no ribbon exists the method reports false rather than failing.
		return (Autodesk.Windows.ComponentManager.Ribbon != null) && Autodesk.Windows.ComponentManager.Ribbon.IsEnabled;
	}

	unsafe internal static void SetRibbonEnabled(ARibbonControlWrapper* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bEnabled)
	{
		// Without a ribbon the requested state is dropped. Nothing stores it for a ribbon created
		// later.
		if (Autodesk.Windows.ComponentManager.Ribbon != null)
		{
			Autodesk.Windows.ComponentManager.Ribbon.IsEnabled = bEnabled;
		}
	}

	unsafe internal static void InvalidateRequerySuggested(ARibbonControlWrapper* self)
	{
		// This raises CommandManager.RequerySuggested, so WPF commands bound to ribbon controls
		// re-evaluate CanExecute and refresh their enabled state.
		System.Windows.Input.CommandManager.InvalidateRequerySuggested();
	}

	#endregion  // Ribbon Control State Query Functions

	#region Masterfile
	unsafe internal static void ReleaseForceRibbonMasterFile(ForceRibbonMasterFile* self)
	{
		// The attribute is released through its JournalDataAttribute base.
		ReleaseJournalDataAttribute((JournalDataAttribute*)self);
	}

	#endregion // Masterfile

	#region ribbonPerformance

	unsafe internal static void PreTouchRibbonPerformance(ARibbonControlWrapper* self)
	{
		UIFramework.RibbonPerformance.OnPreTouchCT();
	}

	#endregion // ribbonPerformance

	#region UpdateSketchGallery

	unsafe internal static void UpdateSketchGalleryCommand(ARibbonControlWrapper* self, AString* strCommand)
	{
		// The command string is copied from the native AString and passed to the sketch gallery
		// update.
		UIFramework.SketchGallery.updateSketchGallery(new System.String(GetStringBuffer(strCommand)));
	}

	#endregion // UpdateSketchGallery

	#region combo

	unsafe internal static void UpdateRbsSystemSelector(ARibbonControlWrapper* self, char* strPanelName)
	{
		// Unlike most entry points, the panel name arrives as a raw char pointer. String(char*)
		// copies characters up to the first null character, so the buffer must be null-terminated.
		UIFramework.RbsSystemSelector.updateRbsSystemSelector(new System.String(strPanelName));
	}

	unsafe internal static void UpdateRecentPanelCombos(ARibbonControlWrapper* self)
	{
		UIFramework.RbsRecentPanels.updateRecentPanelCombos();
	}

	#endregion // combo
	#endregion

	#region UpdateRibbon class
	unsafe internal static void ResetRibbonCache(UpdateRibbon* self)
	{
		// A later EnsureRibbonCreated call recreates the object after this reset.
		updateRibbon = null;
	}

	unsafe internal static void EnsureRibbonCreated()
	{
		// CreateUpdateRibbon runs only while the cached field is null.
		if (updateRibbon == null)
			CreateUpdateRibbon();
	}
	#endregion

	#region UpdateRibbonDesignOptions class
	unsafe internal static void ResetRibbonDesignOptions(UpdateRibbonDesignOptions* self)
	{
		// Clearing this field lets EnsureRibbonDesignOptionsCreated build a new instance on
		// demand.
		updateRibbonDesignOptions = null;
	}

	unsafe internal static void EnsureRibbonDesignOptionsCreated()
	{
		if (updateRibbonDesignOptions == null)
			CreateUpdateRibbonDesignOptions();
	}
	#endregion

	#region RibbonControlHolder class
	[System.Security.SecuritySafeCritical]
	unsafe internal static System.Windows.Media.Visual GetVisualFromHandle(VisualHandle* self)
	{
		// The first 8 bytes of the native slot hold the GCHandle as an integer, which converts
		// back through IntPtr. Target is null if the handle points at nothing, and the cast throws
		// InvalidCastException if the target is not a Visual.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		return (System.Windows.Media.Visual)(handle.Target);
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	unsafe internal static void FreeVisualHandle(VisualHandle* self)
	{
		// Once Free runs the slot is zeroed. Calling this again or reading the slot then converts
		// zero into an unallocated GCHandle, and both Free and Target throw
		// InvalidOperationException on such a handle.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		handle.Free();
		*(long*)self = 0L;
	}
	#endregion

	unsafe internal static void DisposeCrsHandle(CrsFunctionHandle* self)
	{
	}

	#region RevitRibbonControl class
	[System.Security.SecuritySafeCritical]
	unsafe internal static UIFramework.RevitRibbonControl GetRibbonControl(RibbonControlHandleSlot* self)
	{
		// Reads the handle stored in the slot and returns its target as the ribbon control, or
		// null if the handle has no target.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		return (UIFramework.RevitRibbonControl)(handle.Target);
	}

	[System.Security.SecuritySafeCritical]
	unsafe internal static UIFramework.RevitRibbonControl ResolveRibbonControl(RibbonControlHandleSlot* self)
	{
		// Same lookup as GetRibbonControl, reading the same slot.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		return (UIFramework.RevitRibbonControl)(handle.Target);
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	unsafe internal static RibbonControlHandleSlot* SetRibbonControlHandleTarget(RibbonControlHandleSlot* self, UIFramework.RevitRibbonControl value)
	{
		// Set does not allocate a handle. It retargets the one already in the slot, so the slot
		// must hold an allocated handle. It returns the same pointer so the call can be chained.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		handle.Target = value;
		return self;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	unsafe internal static void FreeRibbonControlHandle(RibbonControlHandleSlot* self)
	{
		// The handle is freed and the slot cleared. After this, the get and set helpers must not
		// be used until a new handle is stored.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		handle.Free();
		*(long*)self = 0L;
	}
	#endregion

	#region toolTip
	unsafe internal static StdHandleValue* CopyHandleValue(StdHandleSource* source, StdHandleValue* result)
	{
		*(long*)result = *(long*)source;
		return result;
	}

	unsafe internal static void ReleaseCommonToolTipProvider(CommonToolTipContentProvider* self)
	{
		// The tool tip provider is released through its AToolTipContentProviderBase base.
		ReleaseToolTipContentProvider((AToolTipContentProviderBase*)self);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool HasToolTipForParamId(DLLAccess_UIFrameworkInteropImpl* self, AString* strParamId)
	{
		// The result is true when RvtTooltip.LoadToolTip returns a non-null tool tip for the
		// parameter id, and false otherwise.
		return UIFramework.RvtTooltip.LoadToolTip(new System.String(GetStringBuffer(strParamId))) != null;
	}

	unsafe internal static void ReleaseElemGridToolTipProvider(ElemGridToolTipContentProvider* self)
	{
		// The element-grid provider uses its own base release, not the common tool tip release.
		ReleaseElemGridToolTipContentProviderBase((ElemGridToolTipContentProviderBase*)self);
	}
	#endregion // toolTip

	#region enhancedTooltip
	unsafe internal static void ResetEnhancedTooltipCache(accessedBy_getEnhancedTooltipWrapperAccessor* accessor)
	{
		// After this reset, EnsureEnhancedTooltipCreated builds a new accessor.
		enhancedTooltipAccessor = null;
	}

	unsafe internal static void EnsureEnhancedTooltipCreated()
	{
		// The accessor is created only when the cached field is null.
		if (enhancedTooltipAccessor == null)
			CreateEnhancedTooltipAccessor();
	}

	unsafe internal static void ShowEnhancedTooltip(EnhancedTooltipWrapper* self, AString* str)
	{
		UIFramework.EnhancedTooltipImpl.Show(new System.String(GetStringBuffer(str)));
	}

	unsafe internal static void ShowEnhancedTooltipWithOrigin(EnhancedTooltipWrapper* self, AString* origin, AString* str)
	{
		// In the two-string overload the origin text comes first and the tool tip content second.
		UIFramework.EnhancedTooltipImpl.Show(new System.String(GetStringBuffer(origin)), new System.String(GetStringBuffer(str)));
	}

	unsafe internal static void CloseEnhancedTooltip(EnhancedTooltipWrapper* self)
	{
		UIFramework.EnhancedTooltipImpl.Close();
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool SuppressEnhancedTooltipOnShow(EnhancedTooltipWrapper* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSuppressible)
	{
		// The value EnhancedTooltipImpl.SuppressOnShow returns for the given flag is passed
		// straight back to native code.
		return UIFramework.EnhancedTooltipImpl.SuppressOnShow(bSuppressible);
	}
	#endregion // enhancedTooltip

	#region palettes

	#region InfoCenter event journaling
	/// <summary>
	/// The palette index picks the journal label: 0 is search, 1 subscription, 2 communication and
	/// 3 favorites. Only search adds detail text. For example, index 0 with query "walls" records
	/// "Search Button Clicked" with "[Query String]:walls".
	/// </summary>
	internal static void OnInfoToolbarItemClicked(object sender, Autodesk.Internal.InfoCenter.InfoToolbarItemClickedEventArgs args)
	{
		if (args == null)
		{
			System.Diagnostics.Debug.WriteLine("OnToolbarButtonClicked called with NULL argument");
		}
		else
		{
			// str stays null for indexes 1 to 3, so those events are recorded with no detail.
			string str = null;
			System.String label;
			if (args.PaletteIndex == 0)
			{
				label = "Search Button Clicked";
				str = "[Query String]:";
				// C# string concatenation treats a null QueryText as empty, so the detail is then
				// just the tag.
				str += args.QueryText;
			}
			else if (args.PaletteIndex == 1)
			{
				label = "Subscription Center Button Clicked";
			}
			else if (args.PaletteIndex == 2)
			{
				label = "Communication Center Button Clicked";
			}
			else if (args.PaletteIndex == 3)
			{
				label = "Favorites Button Clicked";
			}
			else
			{
				// An index outside 0 to 3 asserts and then returns, so nothing is recorded for it.
				System.Diagnostics.Debug.Assert(false, "ERROR: Unknown Button Clicked");
				return;
			}
			UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(label, str, true);
		}
	}

	internal static void OnInfoCenterLaunch(object sender, Autodesk.Internal.InfoCenter.IcLaunchEventArgs args)
	{
		if (args == null)
		{
			System.Diagnostics.Debug.WriteLine("OnIcLaunch called with NULL argument");
		}
		else
		{
			// The detail joins four fields with bracketed tags, for example "[Group]:g
			// [Category]:c [Title]:t [URL]:u".
			System.String str = "InfoCenter Item Clicked";
			System.String queryString = "[Group]:";
			queryString += args.mGroup;
			queryString += " [Category]:";
			queryString += args.mCategory;
			queryString += " [Title]:";
			queryString += args.mTitle;
			queryString += " [URL]:";
			queryString += args.mUrl;
			UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(str, queryString, true);
		}
	}

	internal static void OnSettingsDialogLaunched(object sender, System.EventArgs _e)
	{
		if (sender == null)
		{
			System.Diagnostics.Debug.WriteLine("OnSettingsDialogLaunched called with NULL sender object");
		}
		else
		{
			System.String str = "Settings Dialog Launched from ";
			// The sender is identified by comparing the text of sender.ToString() with full type
			// names, so the match depends on what that method returns.
			if (sender.ToString() == "Autodesk.Private.InfoCenter.SearchOptions")
			{
				str += "Search drop-down menu";
			}
			else if (sender.ToString() == "Autodesk.Private.InfoCenter.CommunicationCenter")
			{
				str += "Communication Center";
			}
			else if (sender.ToString() == "Autodesk.Private.InfoCenter.InfoPalette" || sender.ToString() == "Autodesk.Private.InfoCenter.SubscriptionInfoPalette")
			{
				// Both palette type names lead to a hard cast to InfoPalette. The cast throws
				// InvalidCastException if the sender is not an InfoPalette.
				Autodesk.Private.InfoCenter.InfoPalette sendingPalette = (Autodesk.Private.InfoCenter.InfoPalette)sender;
				str += sendingPalette.PaletteName;
				str += " Palette";
			}
			else
			{
				System.Diagnostics.Debug.Assert(false, "ERROR: Settings Dialog Launched from Unknown location: " + sender.ToString());
				return;
			}
			// Settings launches are recorded with a label only and no detail.
			UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(str, null, true);
		}
	}

	internal static void OnHelpClicked(object sender, Autodesk.Internal.InfoCenter.HelpEventArgs args)
	{
		if (args == null)
		{
			System.Diagnostics.Debug.WriteLine("OnHelpClicked called with NULL argument");
		}
		else
		{
			System.String str = "InfoCenter Help Button Clicked";
			System.String queryString = "";
			// CHM help records the file name and topic. Other help records only the URI, for
			// example "[URL]:" followed by the address.
			if (args.IsChmFile)
			{
				queryString += "[CHM File Name]:";
				queryString += args.ChmFilename;
				queryString += " [Topic]:";
				queryString += args.Topic;
			}
			else
			{
				queryString += "[URL]:";
				queryString += args.Uri;
			}
			UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(str, queryString, true);
		}
	}

	internal static void OnPaletteClosed(object sender, System.EventArgs _e)
	{
		if (sender == null)
		{
			System.Diagnostics.Debug.WriteLine("OnPaletteClosed called with NULL sender object");
		}
		else
		{
			// This is a hard cast, so any sender other than an InfoPalette throws instead of being
			// logged.
			Autodesk.Private.InfoCenter.InfoPalette sendingPalette = (Autodesk.Private.InfoCenter.InfoPalette)sender;
			System.String str = sendingPalette.PaletteName;
			str += " Palette Closed";
			UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(str, null, true);
		}
	}

	internal static void OnPalettePinStateToggled(object sender, System.EventArgs _e)
	{
		if (sender == null)
		{
			System.Diagnostics.Debug.WriteLine("OnPalettePinStateToggled called with NULL sender object");
		}
		else
		{
			// Same journaling as palette close, but with the pin-toggle suffix on the palette
			// name.
			Autodesk.Private.InfoCenter.InfoPalette sendingPalette = (Autodesk.Private.InfoCenter.InfoPalette)sender;
			System.String str = sendingPalette.PaletteName;
			str += " Palette's Pin State Toggled";
			UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(str, null, true);
		}
	}

	internal static void OnRssCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
	{
		if (args == null)
		{
			System.Diagnostics.Debug.WriteLine("OnRssCollectionChanged called with NULL argument");
		}
		else
		{
			// Each added feed gets its own journal entry, so adding three items records three
			// events with the same label.
			if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				System.String label = "RSS Feed Added";
				for (int i = 0; i < args.NewItems.Count; i++)
				{
					// An element that is not a ConfigurationUnit makes the cast throw. A null
					// element reaches the assert branch instead.
					Autodesk.Internal.InfoCenter.ConfigurationUnit item = (Autodesk.Internal.InfoCenter.ConfigurationUnit)(args.NewItems[i]);
					if (item != null)
					{
						System.String queryString = "[Checked]: ";
						if (item.Checked)
						{
							queryString += "Yes";
						}
						else
						{
							queryString += "No";
						}
						queryString += " [Subscription name]: ";
						queryString += item.Name;
						queryString += " [Items to Display]: ";
						// DisplayNum is appended as text, so a feed showing 5 items produces "...
						// [Items to Display]: 5 ...".
						queryString += item.DisplayNum;
						queryString += " [Source]: ";
						queryString += item.Url;
						queryString += " [Description]: ";
						queryString += item.Description;
						UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(label, queryString, true);
					}
					else
					{
						System.Diagnostics.Debug.Assert(false, "ERROR: New RSS Feed added is NULL");
					}
				}
			}
			else if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				System.String label = "RSS Feed Removed";
				// Removals walk OldItems, building the same detail string as for added feeds, with
				// the "RSS Feed Removed" label.
				for (int i = 0; i < args.OldItems.Count; i++)
				{
					Autodesk.Internal.InfoCenter.ConfigurationUnit item = (Autodesk.Internal.InfoCenter.ConfigurationUnit)(args.OldItems[i]);
					if (item != null)
					{
						System.String queryString = "[Checked]: ";
						if (item.Checked)
						{
							queryString += "Yes";
						}
						else
						{
							queryString += "No";
						}
						queryString += " [Subscription name]: ";
						queryString += item.Name;
						queryString += " [Items to Display]: ";
						queryString += item.DisplayNum;
						queryString += " [Source]: ";
						queryString += item.Url;
						queryString += " [Description]: ";
						queryString += item.Description;
						UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(label, queryString, true);
					}
					else
					{
						System.Diagnostics.Debug.Assert(false, "ERROR: Old RSS Feed removed is NULL");
					}
				}
			}
			else
			{
				// Not supporting NotifyCollectionChangedAction.Replace or .Reset
				System.Diagnostics.Debug.Assert(false, "ERROR: Unhandled RssCollectionChanged Action: " + args.Action.ToString());
			}
		}
	}

	/// <summary>
	/// Same structure as the RSS handler, but the detail also carries the item's Group after the
	/// location name.
	/// </summary>
	internal static void OnSearchCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
	{
		if (args == null)
		{
			System.Diagnostics.Debug.WriteLine("OnSearchCollectionChanged called with NULL argument");
		}
		else
		{
			if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				System.String label = "Search Location Added";
				for (int i = 0; i < args.NewItems.Count; i++)
				{
					Autodesk.Internal.InfoCenter.ConfigurationUnit item = (Autodesk.Internal.InfoCenter.ConfigurationUnit)(args.NewItems[i]);
					if (item != null)
					{
						System.String queryString = "[Checked]: ";
						if (item.Checked)
						{
							queryString += "Yes";
						}
						else
						{
							queryString += "No";
						}
						// Example detail: "[Checked]: No [Search Location]: n [Group]: g [Items to
						// Display]: 3 [Source]: u [Description]: d".
						queryString += " [Search Location]: ";
						queryString += item.Name;
						queryString += " [Group]: ";
						queryString += item.Group;
						queryString += " [Items to Display]: ";
						queryString += item.DisplayNum;
						queryString += " [Source]: ";
						queryString += item.Url;
						queryString += " [Description]: ";
						queryString += item.Description;
						UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(label, queryString, true);
					}
					else
					{
						System.Diagnostics.Debug.Assert(false, "ERROR: New Search Location added is NULL");
					}
				}
			}
			else if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				System.String label = "Search Location Removed";
				for (int i = 0; i < args.OldItems.Count; i++)
				{
					Autodesk.Internal.InfoCenter.ConfigurationUnit item = (Autodesk.Internal.InfoCenter.ConfigurationUnit)(args.OldItems[i]);
					if (item != null)
					{
						System.String queryString = "[Checked]: ";
						if (item.Checked)
						{
							queryString += "Yes";
						}
						else
						{
							queryString += "No";
						}
						queryString += " [Search Location]: ";
						queryString += item.Name;
						queryString += " [Group]: ";
						queryString += item.Group;
						queryString += " [Items to Display]: ";
						queryString += item.DisplayNum;
						queryString += " [Source]: ";
						queryString += item.Url;
						queryString += " [Description]: ";
						queryString += item.Description;
						UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(label, queryString, true);
					}
					else
					{
						System.Diagnostics.Debug.Assert(false, "ERROR: Old Search Location removed is NULL");
					}
				}
			}
			else
			{
				// Not supporting NotifyCollectionChangedAction.Replace or .Reset
				System.Diagnostics.Debug.Assert(false, "ERROR: Unhandled SearchCollectionChanged Action: " + args.Action.ToString());
			}
		}
	}

	internal static void OnSearchDropDownClicked(object sender, Autodesk.Internal.InfoCenter.SearchLocationClickedEventArgs args)
	{
		if (args == null)
		{
			System.Diagnostics.Debug.WriteLine("OnSearchDropDownClicked called with NULL argument");
		}
		else
		{
			System.String str = "Search drop-down menu's Item Clicked";
			System.String queryString = "";
			// Search All replaces the group and category text entirely.
			if (args.SearchAll)
			{
				queryString += "Search All";
			}
			else
			{
				queryString += "[Search Group]:";
				queryString += args.SearchGroup;
				// The category is appended only when it is non-empty. Group "Help" with an empty
				// category records "[Search Group]:Help".
				if (!System.String.IsNullOrEmpty(args.SearchCategory))
				{
					queryString += " [Search Category]:";
					queryString += args.SearchCategory;
				}
			}
			UIFramework.CommCtrConnector.RecordJournalAndCIPEvent(str, queryString, true);
		}
	}
	#endregion

	#region palette

	#region PaletteMgr wrapper
	[System.Security.SecuritySafeCritical]
	unsafe internal static Autodesk.Internal.InfoCenter.PaletteMgr GetPaletteManager(PaletteManagerHandle* self)
	{
		// Same GCHandle slot pattern as the ribbon control: the stored integer becomes a handle,
		// and its target is cast to PaletteMgr.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		return (Autodesk.Internal.InfoCenter.PaletteMgr)(handle.Target);
	}

	[System.Security.SecuritySafeCritical]
	unsafe internal static Autodesk.Internal.InfoCenter.PaletteMgr ResolvePaletteManager(PaletteManagerHandle* self)
	{
		// This returns the same target as GetPaletteManager.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		return (Autodesk.Internal.InfoCenter.PaletteMgr)(handle.Target);
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	unsafe internal static PaletteManagerHandle* SetPaletteManagerHandleTarget(PaletteManagerHandle* self, Autodesk.Internal.InfoCenter.PaletteMgr value)
	{
		// This retargets the existing handle without allocating one and returns the slot for
		// chaining.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		handle.Target = value;
		return self;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	unsafe internal static void FreePaletteManagerHandle(PaletteManagerHandle* self)
	{
		// The handle is freed and the slot zeroed, so the slot must not be read again until a new
		// handle is stored.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		handle.Free();
		*(long*)self = 0L;
	}
	#endregion
	#endregion // palette
	#region infoToolbar

	#region InfoToolbar wrapper
	[System.Security.SecuritySafeCritical]
	unsafe internal static Autodesk.Internal.InfoCenter.InfoToolbar GetInfoToolbar(InfoToolbarHandle* self)
	{
		// The target of the stored handle is cast to InfoToolbar, and the result is null if the
		// handle has no target.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		return (Autodesk.Internal.InfoCenter.InfoToolbar)(handle.Target);
	}

	[System.Security.SecuritySafeCritical]
	unsafe internal static Autodesk.Internal.InfoCenter.InfoToolbar ResolveInfoToolbar(InfoToolbarHandle* self)
	{
		// This is the same lookup as GetInfoToolbar.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		return (Autodesk.Internal.InfoCenter.InfoToolbar)(handle.Target);
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	unsafe internal static InfoToolbarHandle* SetInfoToolbarHandleTarget(InfoToolbarHandle* self, Autodesk.Internal.InfoCenter.InfoToolbar value)
	{
		// The slot must already hold an allocated handle, because only its Target is replaced.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		handle.Target = value;
		return self;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	unsafe internal static void FreeInfoToolbarHandle(InfoToolbarHandle* self)
	{
		// Freeing and then zeroing the slot means a second free would act on an unallocated
		// handle.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(long*)self);
		handle.Free();
		*(long*)self = 0L;
	}
	#endregion
	#endregion // infoToolbar
	#region infoCenter
	#region InfoCenterWrapper class
	unsafe internal static WindowHandleNative* GetInfoCenterHostWindowHandle(InfoCenterWrapper* self)
	{
		// The host's handle IntPtr is reinterpreted as a native window handle pointer without
		// copying.
		var result = Autodesk.Windows.ComponentManager.InfoCenterToolBarHost.Handle;
		return (WindowHandleNative*)result.ToPointer();
	}
	#endregion

	internal static void OnInfoCenterHelpRequested(object sender, Autodesk.Internal.InfoCenter.HelpEventArgs args)
	{
		System.String arg;
		// args is read without a null check here, so callers must pass non-null arguments. The
		// first help argument is the CHM file name or the URI, and the topic is always passed
		// second.
		if (args.IsChmFile)
		{
			arg = args.ChmFilename;
		}
		else
		{
			arg = args.Uri;
		}
		UIFramework.CommCtrConnector.InvokeHelp(arg, args.Topic);
	}

	internal static void OnInfoToolbarSearchRequested(object sender, Autodesk.Internal.InfoCenter.InfoToolbarItemEventArgs args)
	{
		// Only the search button triggers a help search. Other toolbar items are ignored.
		if (args.ToolbarItem == Autodesk.Internal.InfoCenter.InfoToolbarControls.SearchButton)
		{
			UIFramework.CommCtrConnector.SearchHelp(args.QueryText);
		}
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool IsInfoCenterSubAware(InfoCenterWrapper* self)
	{
		var mgr = Autodesk.Windows.ComponentManager.InfoCenterPaletteManager;
		// The result is true only when the palette manager exists and its status is Valid. A
		// missing manager reports false.
		return ((mgr != null) && (mgr.SubAwareStatus == Autodesk.Internal.InfoCenter.SubAwareStatus.Valid));
	}
	#endregion	// infoCenter
	#endregion // palettes

	#region shortcuts
	unsafe internal static void ShowShortcutDialogWithParent(DLLAccess_UIFrameworkInteropImpl* self, WindowHandleNative* hParent)
	{
		// The parent window handle is passed on so the shortcut dialog can be owned by that
		// window. The self pointer is not read.
		ShowShortcutDialog(hParent);
	}

	#region ShortcutDialogHandler
	unsafe internal static CommandState GetShortcutDialogWsFlags(ShortcutDialogHandler* self)
	{
		// The handler always reports the eOpenShortcutDialog command state.
		return CommandState.eOpenShortcutDialog;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool CanExecuteShortcutCommand(ShortcutDialogHandler* self, ACommandContext* context)
	{
		// The command is never blocked by context, because the method returns true
		// unconditionally.
		return true;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool ShouldShowShortcutDialog(ShortcutDialogHandler* self, ACommandContext* context)
	{
		return true;
	}

	unsafe internal static void ReleaseShortcutDialogHandler(ShortcutDialogHandler* self)
	{
		// The handler is destroyed through its ACommandHandler base.
		DestroyCommandHandler((ACommandHandler*)self);
	}

	#endregion  // ShortcutDialogHandler
	#endregion

	#region QuickAccessToolbarWrapper class
	unsafe internal static void FreeJournalMuteHandle(JournalMuteHandle* self)
	{
		// The slot holds a pointer to the Mute object as a 64-bit value. A null slot skips the
		// release, and the slot is zeroed in both cases, so a second call does nothing.
		JournalMgrBase.Mute* mute = (JournalMgrBase.Mute*)(*(long*)self);
		if (mute != null)
		{
			// ReleaseMute runs on the live object before its memory is deleted, because it still
			// needs that object.
			ReleaseMute(mute);
			delete(mute, 4);
		}
		*(long*)self = 0L;
	}
	#region functions: public

	unsafe internal static void InitializeQuickAccessToolbar(QuickAccessToolbarWrapper* self)
	{
		// Undo/redo buttons are initialized first and journaling second, in that order.
		UIFramework.RevitQuickAccessToolbar.InitializeUndoRedoButtons();
		UIFramework.RevitQuickAccessToolbar.InitializeJournaling();
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool IsQuickAccessToolbarAtDefaultLocation(QuickAccessToolbarWrapper* self)
	{
		// The toolbar counts as being at its default location only when it sits Above. Any other
		// location returns false.
		return Autodesk.Windows.ComponentManager.QuickAccessToolBarLocation == Autodesk.Windows.ToolBars.QuickAccessToolBarLocation.Above;
	}

	unsafe internal static int GetQuickAccessToolbarItemCount(QuickAccessToolbarWrapper* self)
	{
		var qat = Autodesk.Windows.ComponentManager.QuickAccessToolBar;
		// If the toolbar has no Items collection, the count comes from the base wrapper instead.
		var items = qat.Items;
		if (items != null)
		{
			return items.Count;
		}
		return GetBaseQuickAccessToolbarItemCount((QuickAccessToolbarWrapperBase*)self);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	unsafe internal static bool IsQuickAccessToolbarItemVisible(QuickAccessToolbarWrapper* self, int index)
	{
		var qat = Autodesk.Windows.ComponentManager.QuickAccessToolBar;
		var items = qat.Items;
		if (items != null)
		{
			// The index is not range-checked here. Callers must keep it between 0 and Count minus
			// 1, using the Count from GetQuickAccessToolbarItemCount.
			return items[index].IsVisible;
		}
		return IsBaseQuickAccessToolbarItemVisible((QuickAccessToolbarWrapperBase*)self, index);
	}

	unsafe internal static void ClearQatCustomizeItems(QuickAccessToolbarWrapper* self)
	{
		// This empties the customize-dialog list, which AddQatCustomizeItem then fills one id at a
		// time.
		UIFramework.RevitQuickAccessToolbar.ClearCustomizeQATDlgItems();
	}

	unsafe internal static void AddQatCustomizeItem(QuickAccessToolbarWrapper* self, AString* Id, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bAvailable)
	{
		// Each id is copied from the native AString and added together with its availability flag.
		UIFramework.RevitQuickAccessToolbar.AddCustomizeQATDlgItem(new System.String(GetStringBuffer(Id)), bAvailable);
	}
	#endregion (functions: public)
	unsafe internal static void EnableQatJournaling(SelfDisposingQATJournalingShutOff* self)
	{
		// This turns QAT journaling back on by setting the static flag. The pointer itself is not
		// read.
		UIFramework.RevitQuickAccessToolbar.ShouldJournal = true;
	}
	#endregion
}
