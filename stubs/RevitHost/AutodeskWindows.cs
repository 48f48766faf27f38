// Stand-in for Autodesk's ribbon library (AdWindows): the ribbon, quick access toolbar and InfoCenter host
// that the module reads and drives. Plain state only.
using System;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
  public static class ComponentManager
  {
    public static bool AreKeyTipsVisible { get; set; }
    public static RibbonControl Ribbon { get; set; }
    public static ToolBars.ToolBarSource QuickAccessToolBar { get; set; } = new ToolBars.ToolBarSource();
    public static ToolBars.QuickAccessToolBarLocation QuickAccessToolBarLocation { get; set; }
    public static InfoCenterToolBarHost InfoCenterToolBarHost { get; set; } = new InfoCenterToolBarHost();
    public static Autodesk.Internal.InfoCenter.PaletteMgr InfoCenterPaletteManager { get; set; }
  }

  public class InfoCenterToolBarHost
  {
    public IntPtr Handle { get; set; }
    public Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
  }

  public class RibbonControl
  {
    public Collection<RibbonTab> Tabs { get; } = new Collection<RibbonTab>();
    public bool IsEnabled { get; set; }
  }

  public class RibbonTab
  {
    public bool IsContextualTab { get; set; }
    public bool IsMergedContextualTab { get; set; }
    public bool IsActive { get; set; }
    public Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
  }

  public class RibbonItem
  {
    public string Id { get; set; }
    // The item's image: its ToString() is the image's URI
    public object Image { get; set; }
    public bool IsVisible { get; set; } = true;
  }

  public class TaskDialog
  {
  }

  public class ActiveTaskDialog
  {
  }

  public class TaskDialogCallbackArgs
  {
  }
}

namespace Autodesk.Windows.ToolBars
{
  public class ToolBarSource
  {
    public Collection<RibbonItem> Items { get; set; } = new Collection<RibbonItem>();
  }

  public enum QuickAccessToolBarLocation
  {
    Above,
    Below,
  }
}
