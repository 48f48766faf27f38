// Stand-in for Revit's managed UI (UIFramework): the application menu, ribbon walkers, quick access toolbar,
// tool tips, journaling and the other services the module calls. Plain: the state those calls set or read.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Autodesk.Windows;

namespace UIFramework
{
  public static class RevitApplicationMenu
  {
    public static List<string> RecentDocs { get; } = new List<string>();
    public static List<string> PinnedDocs { get; } = new List<string>();
    public static Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
    public static bool IsInitialized { get; set; }
    public static bool IsMenuInitialized { get; set; }
    public static bool IsShown { get; set; }

    public static void Initialize() => IsInitialized = true;
    public static void InitializeMenu() => IsMenuInitialized = true;
    public static void Show() => IsShown = true;
    public static void Hide() => IsShown = false;
    public static int NumRecentDocs() => RecentDocs.Count;
    public static bool IsDocPinned(string docName) => PinnedDocs.Contains(docName);
  }

  public class RevitRibbonControl : RibbonControl
  {
    public static RevitRibbonControl RibbonControl => ComponentManager.Ribbon as RevitRibbonControl;
  }

  public interface IRibbonItemProcessor
  {
    void processItem(RibbonItem item);
  }

  // Hands each item of its source to the processor
  public abstract class WalkerBase
  {
    private readonly IRibbonItemProcessor processor;

    protected WalkerBase(IRibbonItemProcessor processor)
    {
      this.processor = processor;
    }

    protected abstract IEnumerable<RibbonItem> Items { get; }

    public void process()
    {
      foreach (RibbonItem item in Items)
        processor.processItem(item);
    }
  }

  public class RibbonControlWalker : WalkerBase
  {
    public RibbonControlWalker(IRibbonItemProcessor processor, bool includeContextualTabs) : base(processor) { }

    protected override IEnumerable<RibbonItem> Items
    {
      get
      {
        if (RevitRibbonControl.RibbonControl == null)
          yield break;
        foreach (RibbonTab tab in RevitRibbonControl.RibbonControl.Tabs)
          foreach (RibbonItem item in tab.Items)
            yield return item;
      }
    }
  }

  public class ApplicationMenuWalker : WalkerBase
  {
    public ApplicationMenuWalker(IRibbonItemProcessor processor) : base(processor) { }
    protected override IEnumerable<RibbonItem> Items => RevitApplicationMenu.Items;
  }

  public class QATWalker : WalkerBase
  {
    public QATWalker(IRibbonItemProcessor processor) : base(processor) { }
    protected override IEnumerable<RibbonItem> Items => ComponentManager.QuickAccessToolBar.Items ?? new Collection<RibbonItem>();
  }

  public class InfoCenterWalker : WalkerBase
  {
    public InfoCenterWalker(IRibbonItemProcessor processor) : base(processor) { }
    protected override IEnumerable<RibbonItem> Items => ComponentManager.InfoCenterToolBarHost.Items;
  }

  public class CommandControlExistenceChecker : IRibbonItemProcessor
  {
    private readonly string id;

    public CommandControlExistenceChecker(string id)
    {
      this.id = id;
    }

    public bool Found { get; private set; }

    public void processItem(RibbonItem item)
    {
      if (item != null && item.Id == id)
        Found = true;
    }
  }

  public class KeyTipValidator
  {
    public static int RunCount { get; set; }

    public void Validate(bool showResults) => RunCount++;
  }

  public static class DocSwitchManager
  {
    public static List<string> OpenDocs { get; } = new List<string>();
    public static bool IsStartupDocActive { get; set; }

    public static void onCloseDoc(string docName) => OpenDocs.Remove(docName);
    public static void onActivateStartupDoc() => IsStartupDocActive = true;
    public static void onDeactivateStartupDoc() => IsStartupDocActive = false;
  }

  public static class RibbonPerformance
  {
    public static int PreTouchCount { get; set; }
    public static void OnPreTouchCT() => PreTouchCount++;
  }

  public static class RbsRecentPanels
  {
    public static int UpdateCount { get; set; }
    public static void updateRecentPanelCombos() => UpdateCount++;
  }

  public static class LineStyleComboEnabledState
  {
    public static int NotifyCount { get; set; }
    public static void notifyNewTransactionPermittedChanged() => NotifyCount++;
  }

  public static class StairsAlignWithComboEnabledState
  {
    public static int NotifyCount { get; set; }
    public static void notifyConnectedLevelsChanged() => NotifyCount++;
  }

  public static class SketchGallery
  {
    public static string Command { get; set; }
    public static void updateSketchGallery(string command) => Command = command;
  }

  public static class RbsSystemSelector
  {
    public static string PanelName { get; set; }
    public static void updateRbsSystemSelector(string panelName) => PanelName = panelName;
  }

  public static class RvtTooltip
  {
    public static Dictionary<string, string> ToolTips { get; } = new Dictionary<string, string>();

    public static string LoadToolTip(string paramId)
    {
      ToolTips.TryGetValue(paramId, out string toolTip);
      return toolTip;
    }
  }

  public static class EnhancedTooltipImpl
  {
    public static string Text { get; set; }
    public static string Origin { get; set; }
    public static bool IsOpen { get; set; }
    public static bool Suppressible { get; set; }

    public static void Show(string text) => Show(null, text);

    public static void Show(string origin, string text)
    {
      Origin = origin;
      Text = text;
      IsOpen = true;
    }

    public static void Close() => IsOpen = false;

    // Returns the previous setting
    public static bool SuppressOnShow(bool suppressible)
    {
      bool previous = Suppressible;
      Suppressible = suppressible;
      return previous;
    }
  }

  public static class CommCtrConnector
  {
    public static List<string> Journal { get; } = new List<string>();
    public static string HelpFile { get; set; }
    public static string HelpTopic { get; set; }
    public static string SearchQuery { get; set; }

    public static void RecordJournalAndCIPEvent(string label, string queryString, bool recordCip)
    {
      Journal.Add(queryString == null ? label : label + " " + queryString);
    }

    public static void InvokeHelp(string file, string topic)
    {
      HelpFile = file;
      HelpTopic = topic;
    }

    public static void SearchHelp(string query) => SearchQuery = query;
  }

  public static class RevitQuickAccessToolbar
  {
    public static bool ShouldJournal { get; set; }
    public static Dictionary<string, bool> CustomizeItems { get; } = new Dictionary<string, bool>();

    // Adds the Undo and Redo items once
    public static void InitializeUndoRedoButtons()
    {
      Collection<RibbonItem> items = ComponentManager.QuickAccessToolBar.Items;
      foreach (string id in new[] { "Undo", "Redo" })
        if (!items.Any(item => item.Id == id))
          items.Add(new RibbonItem { Id = id });
    }

    public static void InitializeJournaling() => ShouldJournal = true;
    public static void ClearCustomizeQATDlgItems() => CustomizeItems.Clear();
    public static void AddCustomizeQATDlgItem(string id, bool available) => CustomizeItems[id] = available;
  }

  // Keeps the quick access toolbar's location in the state file
  public static class UIStateManager
  {
    public static void SaveState(string path)
    {
      File.WriteAllText(path, ComponentManager.QuickAccessToolBarLocation.ToString());
    }

    public static void LoadState(string path)
    {
      ComponentManager.QuickAccessToolBarLocation = (Autodesk.Windows.ToolBars.QuickAccessToolBarLocation)System.Enum.Parse(
        typeof(Autodesk.Windows.ToolBars.QuickAccessToolBarLocation), File.ReadAllText(path));
    }
  }

  public static class JournalRibbonEvent
  {
    public static List<string> Played { get; } = new List<string>();
    public static void playBack(string entry) => Played.Add(entry);
  }

  public class JournalItemStatus
  {
  }

  public class CalculationsPanel
  {
  }

  public class CalculationsPanelItem
  {
  }

  public class WorksharingNotificationWindow
  {
  }
}

namespace UIFramework.PropertyGrid
{
  public class PropertyGrid
  {
  }

  public class ExecuteCommandEventArgs : System.EventArgs
  {
  }

  public class GetPropertyChoiceListEventArgs : System.EventArgs
  {
  }

  public class PropertyValueChangedEventArgs : System.EventArgs
  {
  }
}
