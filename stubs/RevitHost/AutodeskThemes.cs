// Stand-in for the ribbon library's themes (WPF): the brushes the module sets on the light and dark themes.
// Compile-only here: WPF does not run under Mono.
using System.Windows.Media;

namespace Autodesk.Internal.Windows
{
  public class Theme
  {
    public RibbonTheme Ribbon { get; } = new RibbonTheme();
    public ToolbarItemTheme ToolbarItem { get; } = new ToolbarItemTheme();
  }

  public class RibbonTheme
  {
    public Brush PanelBarBackground { get; set; }
    public Brush TabBarBackground { get; set; }
    public Brush TabBarBorder { get; set; }
    public RibbonItemStyle ItemStyle { get; } = new RibbonItemStyle();
    public RibbonMainTab MainTab { get; } = new RibbonMainTab();
  }

  public class RibbonItemStyle
  {
    public Brush GalleryBackgroundFillBrush { get; set; }
  }

  public class RibbonMainTab
  {
    public Brush PanelContentBackground { get; set; }
    public Brush PanelBackground { get; set; }
    public Brush PanelBackgroundVerticalLeft { get; set; }
    public Brush PanelBackgroundVerticalRight { get; set; }
    public Brush PanelTitleBorderBrushVertical { get; set; }
    public Brush PanelTitleBackground { get; set; }
    public Brush PanelSeparatorBrush { get; set; }
    public Brush PanelBorder { get; set; }
    public Brush InnerBorder { get; set; }
    public Brush OuterBorder { get; set; }
    public Brush TabHeaderForeground { get; set; }
    public Brush TabHeaderBackground { get; set; }
    public Brush SelectedTabHeaderBackground { get; set; }
    public Brush SelectedTabHeaderForeground { get; set; }
    public Brush RolloverTabHeaderForeground { get; set; }
    public Brush RolloverTabHeaderBackground { get; set; }
    public Brush SlideoutPanelSeparatorColor { get; set; }
  }

  public class ToolbarItemTheme
  {
    public QuickAccessToolBarItemStyle QuickAccessToolBarItemStyle { get; } = new QuickAccessToolBarItemStyle();
  }

  public class QuickAccessToolBarItemStyle
  {
    public Brush LoginTextForeground { get; set; }
  }

  public static class Themes
  {
    public static Theme Light { get; } = new Theme();
    public static Theme Dark { get; } = new Theme();
  }
}

namespace Autodesk.Internal.Windows.ToolBars
{
  public class ToolBarTheme
  {
    public Brush ActiveBrush { get; set; }
    public Brush ActiveBorderBrush { get; set; }
    public Brush InactiveBrush { get; set; }
    public Brush InactiveBorderBrush { get; set; }
  }

  public static class ToolBarThemes
  {
    public static ToolBarTheme LightInfoCenterToolBar { get; } = new ToolBarTheme();
    public static ToolBarTheme LightInfoCenterToolBarWithMenuBar { get; } = new ToolBarTheme();
    public static ToolBarTheme DynamicLightInfoCenterToolBar { get; } = new ToolBarTheme();
    public static ToolBarTheme LightQuickAccessToolBar { get; } = new ToolBarTheme();
    public static ToolBarTheme LightQuickAccessToolBarWithMenuBar { get; } = new ToolBarTheme();
    public static ToolBarTheme DynamicLightQuickAccessToolBar { get; } = new ToolBarTheme();
    public static ToolBarTheme DarkInfoCenterToolBar { get; } = new ToolBarTheme();
    public static ToolBarTheme DarkInfoCenterToolBarWithMenuBar { get; } = new ToolBarTheme();
    public static ToolBarTheme DynamicDarkInfoCenterToolBar { get; } = new ToolBarTheme();
    public static ToolBarTheme DarkQuickAccessToolBar { get; } = new ToolBarTheme();
    public static ToolBarTheme DarkQuickAccessToolBarWithMenuBar { get; } = new ToolBarTheme();
    public static ToolBarTheme DynamicDarkQuickAccessToolBar { get; } = new ToolBarTheme();
  }
}
