/*
 * Exercises the static entry points on Module1 against in-memory ribbon, toolbar, menu and tooltip
 * objects, checking each call by reading back the shared state it changes. Tab and Ribbon build
 * the ribbon fixtures, and Ribbon also installs the result as ComponentManager.Ribbon, which is
 * the ribbon the later Module1 queries see. Much of that state is static, so it carries over
 * between tests. Several tests therefore reset it first, and the counter tests compare against a
 * value captured beforehand rather than a fixed number. Text arguments go through Native.Text, and
 * the leading arguments are passed null throughout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Autodesk.Windows;
using Autodesk.Windows.ToolBars;
using UIFramework;
using UIFrameworkServices;
using Xunit;

/// <summary>
/// Declared unsafe because some tests pass raw pointers, such as a pinned char buffer and a window
/// handle pointer.
/// </summary>
public unsafe class RibbonTests
{
  /// <summary>
  /// Builds a tab with the given contextual and merged flags and one RibbonItem per id, in order.
  /// With no ids the tab is empty.
  /// </summary>
  private static RibbonTab Tab(bool contextual, bool merged, params string[] ids)
  {
    var tab = new RibbonTab { IsContextualTab = contextual, IsMergedContextualTab = merged };
    foreach (string id in ids)
      tab.Items.Add(new RibbonItem { Id = id });
    return tab;
  }

  /// <summary>
  /// Adds the tabs in order and publishes the ribbon globally. Each call replaces whatever ribbon
  /// an earlier test installed.
  /// </summary>
  private static RevitRibbonControl Ribbon(params RibbonTab[] tabs)
  {
    var ribbon = new RevitRibbonControl();
    foreach (RibbonTab tab in tabs)
      ribbon.Tabs.Add(tab);
    ComponentManager.Ribbon = ribbon;
    return ribbon;
  }

  [Fact]
  public void ContextualTabIsActivated()
  {
    // One plain tab plus one contextual, non-merged tab is the smallest layout in which a
    // contextual tab should be found.
    RibbonTab contextual = Tab(true, false);
    Ribbon(Tab(false, false), contextual);
    Assert.Equal(CommandState.Available, Module1.GetContextualTabCommandState(null));
    Assert.True(Module1.HasActiveContextualTab(null, null));
    Assert.Equal(Err.Ok, Module1.ActivateContextualTab(null, null));
    Assert.True(contextual.IsActive);
    // Disposal runs only if every assertion above passes, because a failed Assert throws before
    // it.
    Module1.DisposeContextualTabCommand(null);
  }

  [Fact]
  public void OnlyAContextualTabThatIsNotMergedCounts()
  {
    // Clearing the global ribbon first checks that both calls report failure when there is no
    // ribbon at all.
    ComponentManager.Ribbon = null;
    Assert.False(Module1.HasActiveContextualTab(null, null));
    Assert.Equal(Err.Failed, Module1.ActivateContextualTab(null, null));
    // A tab that is contextual but also merged must be ignored, so activation fails and the tab
    // stays inactive.
    RibbonTab merged = Tab(true, true);
    Ribbon(Tab(false, false), merged);
    Assert.False(Module1.HasActiveContextualTab(null, null));
    Assert.Equal(Err.Failed, Module1.ActivateContextualTab(null, null));
    Assert.False(merged.IsActive);
  }

  [Fact]
  public void CommandHandlersAnswerAndKeyTipsAreValidated()
  {
    // Ribbon availability follows ComponentManager.Ribbon: false while it is null, true once
    // Ribbon() installs an empty control.
    ComponentManager.Ribbon = null;
    Assert.False(Module1.IsRibbonControlAvailable(null, null));
    Ribbon();
    Assert.True(Module1.IsRibbonControlAvailable(null, null));
    // RunCount is static and accumulates over the whole run, so the test checks for an increase of
    // exactly one from the captured value.
    int runs = KeyTipValidator.RunCount;
    Assert.Equal(Err.Ok, Module1.ValidateKeyTips(null, null));
    Assert.Equal(runs + 1, KeyTipValidator.RunCount);
    Assert.Equal(CommandState.Available, Module1.GetKeyTipCommandState(null));
    Assert.Equal(CommandState.Available, Module1.GetReloadXamlCommandState(null));
    Assert.Equal(CommandState.Available, Module1.GetToggleCalculationsCommandState(null));
    Assert.Equal(CommandState.Available, Module1.GetJournalCommandState(null));
    Assert.Equal(CommandState.Available, Module1.GetTestCerCommandState(null));
    Assert.True(Module1.CanExecuteKeyTip(null, null) && Module1.CanExecuteReloadXaml(null, null) && Module1.CanExecuteToggleCalculations(null, null)
      && Module1.CanExecuteJournalCommand(null, null) && Module1.CanExecuteJournalAction(null, null));
    // ExecuteTestCerCommand is expected to raise AccessViolationException. The assertion fails if
    // the call returns normally or throws another type.
    Assert.Throws<AccessViolationException>(() => Module1.ExecuteTestCerCommand(null, null));
    Module1.DisposeKeyTipCommand(null);
    Module1.DisposeReloadXamlCommand(null);
    Module1.DisposeToggleCalculationsCommand(null);
    Module1.DisposeJournalUiCommand(null);
    Module1.DisposeTestCerCommand(null);
  }

  [Fact]
  public void PromotedStatusBarControlIsHiddenAndItsBarResized()
  {
    // Seeds the Status bar with two controls and empties the resize log so that only this test's
    // resizes are counted.
    DialogBarService.Bars["Status"] = new List<string> { "Worksets", "DesignOptions" };
    DialogBarService.ResizedBars.Clear();
    Module1.HideStatusBarPromotedControl(null, Native.Text("Status"), Native.Text("Worksets"));
    Assert.Equal(new[] { "DesignOptions" }, DialogBarService.Bars["Status"]);
    Assert.Equal(new[] { "Status" }, DialogBarService.ResizedBars);
    // Hiding the same control a second time finds nothing to remove, and the log still holds one
    // entry, so no second resize happens.
    Module1.HideStatusBarPromotedControl(null, Native.Text("Status"), Native.Text("Worksets"));
    Assert.Single(DialogBarService.ResizedBars);
    // Simulating a command works only for a control still on the bar. Worksets was removed above,
    // so it returns false.
    Assert.True(Module1.SimulateStatusBarCommand(null, Native.Text("Status"), Native.Text("DesignOptions")));
    Assert.False(Module1.SimulateStatusBarCommand(null, Native.Text("Status"), Native.Text("Worksets")));
  }

  [Fact]
  public void QuickAccessToolbarIsInitializedAndCustomized()
  {
    // A fresh toolbar source and a cleared journaling flag let the test see what initialization
    // sets.
    ComponentManager.QuickAccessToolBar = new ToolBarSource();
    RevitQuickAccessToolbar.ShouldJournal = false;
    Module1.InitializeQuickAccessToolbar(null);
    // After two initialization calls the assertion pins the item count at 2.
    Module1.InitializeQuickAccessToolbar(null);
    Assert.Equal(2, Module1.GetQuickAccessToolbarItemCount(null));
    Assert.True(RevitQuickAccessToolbar.ShouldJournal);
    // Hides the second item directly on the toolbar source, so the visibility query is checked per
    // index: 0 stays visible, 1 does not.
    ComponentManager.QuickAccessToolBar.Items[1].IsVisible = false;
    Assert.True(Module1.IsQuickAccessToolbarItemVisible(null, 0));
    Assert.False(Module1.IsQuickAccessToolbarItemVisible(null, 1));
    ComponentManager.QuickAccessToolBarLocation = QuickAccessToolBarLocation.Below;
    Assert.False(Module1.IsQuickAccessToolbarAtDefaultLocation(null));
    ComponentManager.QuickAccessToolBarLocation = QuickAccessToolBarLocation.Above;
    Assert.True(Module1.IsQuickAccessToolbarAtDefaultLocation(null));

    // The clear between the two adds drops ID_UNDO, so the dictionary holds only ID_SAVE, mapped
    // to false.
    Module1.AddQatCustomizeItem(null, Native.Text("ID_UNDO"), true);
    Module1.ClearQatCustomizeItems(null);
    Module1.AddQatCustomizeItem(null, Native.Text("ID_SAVE"), false);
    Assert.Equal(new Dictionary<string, bool> { ["ID_SAVE"] = false }, RevitQuickAccessToolbar.CustomizeItems);
    // The flag is reset first so the assertion shows that EnableQatJournaling is what turns
    // journaling back on.
    RevitQuickAccessToolbar.ShouldJournal = false;
    Module1.EnableQatJournaling(null);
    Assert.True(RevitQuickAccessToolbar.ShouldJournal);
  }

  [Fact]
  public void QuickAccessToolbarWithoutItemsAsksTheNativeBase()
  {
    // With Items null, the count reads 0 and any index reads as not visible.
    ComponentManager.QuickAccessToolBar = new ToolBarSource { Items = null };
    Assert.Equal(0, Module1.GetQuickAccessToolbarItemCount(null));
    Assert.False(Module1.IsQuickAccessToolbarItemVisible(null, 0));
    // Restores a usable toolbar so later tests don't start from a null item list.
    ComponentManager.QuickAccessToolBar = new ToolBarSource();
  }

  [Fact]
  public void UiStateIsSavedToTheFile()
  {
    string path = Path.GetTempFileName();
    // The location is switched back to Above before the file is read. The file holding "Below"
    // therefore shows it was written at save time.
    ComponentManager.QuickAccessToolBarLocation = QuickAccessToolBarLocation.Below;
    Module1.SaveUiState(null, Native.Text(path));
    ComponentManager.QuickAccessToolBarLocation = QuickAccessToolBarLocation.Above;
    Assert.Equal("Below", File.ReadAllText(path));
    // The temp file is deleted only when the assertion passes.
    File.Delete(path);
  }

  [Fact]
  public void RibbonNotificationsReachTheRibbon()
  {
    // Captures the three static counters so the check is a delta of one each, independent of
    // earlier tests.
    int lineStyle = LineStyleComboEnabledState.NotifyCount, stairs = StairsAlignWithComboEnabledState.NotifyCount, layout = Module1.UiLayoutRefreshCount;
    Module1.NotifyLineStyleEnabledChanged(null);
    Module1.NotifyStairsAlignEnabledChanged(null);
    Module1.RefreshUiLayout(null);
    Assert.Equal(new[] { lineStyle + 1, stairs + 1, layout + 1 },
      new[] { LineStyleComboEnabledState.NotifyCount, StairsAlignWithComboEnabledState.NotifyCount, Module1.UiLayoutRefreshCount });
  }

  [Fact]
  public void CommandControlIsFoundOnTheRibbonMenuToolbarOrInfoCenter()
  {
    // Places one id in each of four containers: a ribbon tab, the application menu, the quick
    // access toolbar and the info center host. Each id must then be found.
    Ribbon(Tab(false, false, "ID_WALL"));
    RevitApplicationMenu.Items.Add(new RibbonItem { Id = "ID_OPEN" });
    ComponentManager.QuickAccessToolBar = new ToolBarSource { Items = { new RibbonItem { Id = "ID_UNDO" } } };
    ComponentManager.InfoCenterToolBarHost.Items.Add(new RibbonItem { Id = "ID_HELP" });
    foreach (string id in new[] { "ID_WALL", "ID_OPEN", "ID_UNDO", "ID_HELP" })
      Assert.True(Module1.FindCommandControl(null, Native.Text(id)), id);
    Assert.False(Module1.FindCommandControl(null, Native.Text("ID_NONE")));
    // An empty id is not matched, even against items whose ids are set.
    Assert.False(Module1.FindCommandControl(null, Native.Text("")));
    // Looking up controls leaves the application menu marked as initialized.
    Assert.True(RevitApplicationMenu.IsMenuInitialized);
  }

  [Fact]
  public void JournalEntriesArePlayedBackUnlessEmpty()
  {
    // The played list is static, so it is cleared to make the expected sequence exact.
    JournalRibbonEvent.Played.Clear();
    Module1.PlayBackJournalEvent(null, Native.Text("Ribbon:Wall"));
    Assert.True(Module1.ReplayJournalEntry(null, null, Native.Text("Ribbon:Door")));
    // An empty entry returns false and is not recorded, so only Wall and Door appear, in call
    // order.
    Assert.False(Module1.ReplayJournalEntry(null, null, Native.Text("")));
    Assert.Equal(new[] { "Ribbon:Wall", "Ribbon:Door" }, JournalRibbonEvent.Played);
  }

  [Fact]
  public void ApplicationMenuIsDrivenAndAnswers()
  {
    // Recent docs are cleared before seeding, which makes the count exactly 2. PinnedDocs is only
    // appended to, and b.rvt is pinned either way.
    RevitApplicationMenu.RecentDocs.Clear();
    RevitApplicationMenu.RecentDocs.AddRange(new[] { "a.rvt", "b.rvt" });
    RevitApplicationMenu.PinnedDocs.Add("b.rvt");
    Module1.InitializeRevitAppMenu(null);
    Module1.ShowRevitAppMenu(null);
    Assert.True(RevitApplicationMenu.IsInitialized && RevitApplicationMenu.IsShown);
    Module1.HideRevitAppMenu(null);
    Assert.False(RevitApplicationMenu.IsShown);
    Assert.Equal(2, Module1.GetRecentDocCount(null));
    Assert.True(Module1.IsDocPinned(null, Native.Text("b.rvt")));
    Assert.False(Module1.IsDocPinned(null, Native.Text("a.rvt")));
  }

  [Fact]
  public void RibbonStateIsReadAndSet()
  {
    ComponentManager.AreKeyTipsVisible = true;
    Assert.True(Module1.GetKeyTipsVisible(null));
    // SetKeyTipsVisible with these arguments turns key tips off, as the assertion below shows.
    Module1.SetKeyTipsVisible(null);
    Assert.False(ComponentManager.AreKeyTipsVisible);
    // With no ribbon installed, enabling has no target and IsRibbonEnabled reports false. After
    // Ribbon() the same call sets the control's IsEnabled.
    ComponentManager.Ribbon = null;
    Module1.SetRibbonEnabled(null, true);
    Assert.False(Module1.IsRibbonEnabled(null));
    RevitRibbonControl ribbon = Ribbon();
    Module1.SetRibbonEnabled(null, true);
    Assert.True(ribbon.IsEnabled && Module1.IsRibbonEnabled(null));

    // OpenDocs is appended to, not reset, so the check is only that a.rvt is gone after the close
    // notification.
    DocSwitchManager.OpenDocs.AddRange(new[] { "a.rvt", "b.rvt" });
    Module1.NotifyDocClosed(null, Native.Text("a.rvt"));
    Assert.DoesNotContain("a.rvt", DocSwitchManager.OpenDocs);
    Module1.ActivateStartupDoc(null);
    Assert.True(DocSwitchManager.IsStartupDocActive);
    Module1.DeactivateStartupDoc(null);
    Assert.False(DocSwitchManager.IsStartupDocActive);

    // Same delta technique as above, applied to the pre-touch and recent panel counters.
    int preTouch = RibbonPerformance.PreTouchCount, combos = RbsRecentPanels.UpdateCount;
    Module1.PreTouchRibbonPerformance(null);
    Module1.UpdateRecentPanelCombos(null);
    Assert.Equal(new[] { preTouch + 1, combos + 1 }, new[] { RibbonPerformance.PreTouchCount, RbsRecentPanels.UpdateCount });
    Module1.UpdateSketchGalleryCommand(null, Native.Text("ID_SKETCH_LINE"));
    Assert.Equal("ID_SKETCH_LINE", SketchGallery.Command);
    // Pins the literal "Duct" with fixed and passes its char pointer directly instead of going
    // through Native.Text. The pointer is valid only inside this statement.
    fixed (char* panel = "Duct")
      Module1.UpdateRbsSystemSelector(null, panel);
    Assert.Equal("Duct", RbsSystemSelector.PanelName);
  }

  [Fact]
  public void ToolTipsAreFoundAndShown()
  {
    // Registers a tooltip under one parameter id, so the lookup is true for it and false for an id
    // never added.
    RvtTooltip.ToolTips["WALL_HEIGHT"] = "Height of the wall";
    Assert.True(Module1.HasToolTipForParamId(null, Native.Text("WALL_HEIGHT")));
    Assert.False(Module1.HasToolTipForParamId(null, Native.Text("WALL_COLOR")));
    Module1.ShowEnhancedTooltip(null, Native.Text("Wall"));
    Assert.Equal("Wall", EnhancedTooltipImpl.Text);
    Module1.ShowEnhancedTooltipWithOrigin(null, Native.Text("Ribbon"), Native.Text("Door"));
    // The call with an origin sets origin, text and the open flag together, and they are compared
    // as one tuple.
    Assert.Equal(("Ribbon", "Door", true), (EnhancedTooltipImpl.Origin, EnhancedTooltipImpl.Text, EnhancedTooltipImpl.IsOpen));
    Module1.CloseEnhancedTooltip(null);
    Assert.False(EnhancedTooltipImpl.IsOpen);
    // With Suppressible false, the call returns false when passed true and true when passed false.
    EnhancedTooltipImpl.Suppressible = false;
    Assert.False(Module1.SuppressEnhancedTooltipOnShow(null, true));
    Assert.True(Module1.SuppressEnhancedTooltipOnShow(null, false));
  }

  [Fact]
  public void ShortcutDialogOpensOverItsParent()
  {
    // The pointer is only compared for identity, never dereferenced, so any non-null value serves.
    var parent = (WindowHandleNative*)0x1234;
    Module1.ShowShortcutDialogWithParent(null, parent);
    Assert.True(Module1.ShortcutDialogParent == parent);
    Assert.Equal(CommandState.eOpenShortcutDialog, Module1.GetShortcutDialogWsFlags(null));
    Assert.True(Module1.CanExecuteShortcutCommand(null, null) && Module1.ShouldShowShortcutDialog(null, null));
    Module1.ReleaseShortcutDialogHandler(null);
  }

  [Fact]
  public void KeyboardHooksHandleOnlyGetDlgCode()
  {
    bool handled = false;
    // For message 0x87 the first handler returns 135, which is the same value in decimal, and
    // marks the message handled.
    Assert.Equal((IntPtr)135, (IntPtr)Module1.HandleGetDlgCodeMessage(IntPtr.Zero, 0x87, IntPtr.Zero, IntPtr.Zero, ref handled));
    Assert.True(handled);
    handled = false;
    // The want-all-keys variant returns 4 for the same message and also sets handled.
    Assert.Equal((IntPtr)4, Module1.HandleGetDlgCodeWantAllKeys(IntPtr.Zero, 0x87, IntPtr.Zero, IntPtr.Zero, ref handled));
    Assert.True(handled);
    handled = false;
    // For 0x100 both handlers return zero and leave handled false, so only the 0x87 message is
    // claimed.
    Assert.Equal(IntPtr.Zero, (IntPtr)Module1.HandleGetDlgCodeMessage(IntPtr.Zero, 0x100, IntPtr.Zero, IntPtr.Zero, ref handled));
    Assert.Equal(IntPtr.Zero, Module1.HandleGetDlgCodeWantAllKeys(IntPtr.Zero, 0x100, IntPtr.Zero, IntPtr.Zero, ref handled));
    Assert.False(handled);
  }
}
