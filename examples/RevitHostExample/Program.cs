// Plays native Revit's part for a short session: sets up the stand-in host, then calls the module as Revit does.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Internal.InfoCenter;
using Autodesk.Windows;
using UIFramework;
using UIFrameworkServices;

/// <summary>
/// Main first fills the shared UI services with a ribbon, a quick access toolbar, the application
/// menu's document lists and a status bar. It then creates each native wrapper with Module1.@new
/// and calls Module1 entry points in turn, printing what comes back. The setup must come first,
/// because the calls get only freshly allocated wrappers, names and nulls.
/// </summary>
internal static unsafe class Program
{
  // An AString as native Revit makes one
  private static AString* Text(string text) => Module1.CopyAString((AString*)Module1.@new((ulong)sizeof(AString)), text);

  private static void Main()
  {
    // ID_OBJECTS_WALL is on the architecture tab, so of the two lookups below one id exists and
    // ID_UNKNOWN does not; the contextual modify tab gives ActivateContextualTab a target whose
    // IsActive is printed afterwards.
    var ribbon = new RevitRibbonControl();
    var architecture = new RibbonTab();
    architecture.Items.Add(new RibbonItem { Id = "ID_OBJECTS_WALL" });
    architecture.Items.Add(new RibbonItem { Id = "ID_OBJECTS_DOOR" });
    var modify = new RibbonTab { IsContextualTab = true };
    ribbon.Tabs.Add(architecture);
    ribbon.Tabs.Add(modify);
    ComponentManager.Ribbon = ribbon;
    ComponentManager.QuickAccessToolBar.Items.Add(new RibbonItem { Id = "ID_REVIT_FILE_SAVE" });
    // Office.rvt is both recent and pinned while House.rvt is only recent, so the two IsDocPinned
    // lines cover both cases.
    RevitApplicationMenu.RecentDocs.AddRange(new[] { "House.rvt", "Office.rvt" });
    RevitApplicationMenu.PinnedDocs.Add("Office.rvt");
    // One promoted control sits on StatusBar, so the count printed after hiding it shows whether
    // it was removed.
    DialogBarService.Bars["StatusBar"] = new List<string> { "Worksets" };

    var app = (DLLAccess_UIFrameworkInteropImpl*)Module1.@new((ulong)sizeof(DLLAccess_UIFrameworkInteropImpl));
    Console.WriteLine($"FindCommandControl(ID_OBJECTS_WALL): {Module1.FindCommandControl(app, Text("ID_OBJECTS_WALL"))}");
    Console.WriteLine($"FindCommandControl(ID_UNKNOWN): {Module1.FindCommandControl(app, Text("ID_UNKNOWN"))}");

    var contextualTab = (ActivateContextualTabHandler*)Module1.@new((ulong)sizeof(ActivateContextualTabHandler));
    Console.WriteLine($"HasActiveContextualTab: {Module1.HasActiveContextualTab(contextualTab, null)}");
    Console.WriteLine($"ActivateContextualTab: {Module1.ActivateContextualTab(contextualTab, null)} (tab active: {modify.IsActive})");

    var qat = (QuickAccessToolbarWrapper*)Module1.@new((ulong)sizeof(QuickAccessToolbarWrapper));
    Module1.InitializeQuickAccessToolbar(qat);
    Console.WriteLine($"InitializeQuickAccessToolbar, then GetQuickAccessToolbarItemCount: {Module1.GetQuickAccessToolbarItemCount(qat)}");

    var menu = (AppMenuWrapper*)Module1.@new((ulong)sizeof(AppMenuWrapper));
    Console.WriteLine($"GetRecentDocCount: {Module1.GetRecentDocCount(menu)}");
    Console.WriteLine($"IsDocPinned(House.rvt): {Module1.IsDocPinned(menu, Text("House.rvt"))}");
    Console.WriteLine($"IsDocPinned(Office.rvt): {Module1.IsDocPinned(menu, Text("Office.rvt"))}");

    Module1.HideStatusBarPromotedControl(null, Text("StatusBar"), Text("Worksets"));
    Console.WriteLine($"HideStatusBarPromotedControl(StatusBar, Worksets): promoted left {DialogBarService.Bars["StatusBar"].Count}, bars resized: {string.Join(", ", DialogBarService.ResizedBars)}");

    Module1.OnInfoToolbarItemClicked(null, new InfoToolbarItemClickedEventArgs { PaletteIndex = 0, QueryText = "curtain wall" });
    Console.WriteLine("OnInfoToolbarItemClicked(search, \"curtain wall\"), journal:");
    foreach (string line in CommCtrConnector.Journal)
      Console.WriteLine("  " + line);

    // The state file goes in the temp folder and is read straight back, so the printed text is
    // what SaveUiState wrote; ReadAllText throws if no file was created.
    string stateFile = Path.Combine(Path.GetTempPath(), "RevitHostExample.uistate");
    Module1.SaveUiState(app, Text(stateFile));
    Console.WriteLine($"SaveUiState({stateFile}): {File.ReadAllText(stateFile)}");
  }
}
