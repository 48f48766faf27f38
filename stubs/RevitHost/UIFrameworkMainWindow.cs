// Stand-in for Revit's main window (WPF). Compile-only here: WPF does not run under Mono.
using System;
using System.Windows;
using System.Windows.Interop;

namespace UIFramework
{
  public class MainWindow : Window
  {
    private static MainWindow mainWindow;

    public MainWindow()
    {
      mainWindow = this;
    }

    public static MainWindow getMainWnd() => mainWindow;

    public bool IsOptionBarShown { get; private set; }
    public bool IsStartupPageOpen { get; private set; } = true;
    public bool IsLayoutLoaded { get; private set; }
    public int LayoutSaveCount { get; private set; }

    public void closeMainWindow() => Close();
    public void closeStartupPage() => IsStartupPageOpen = false;
    public void ShowOptionBar(bool show) => IsOptionBarShown = show;
    public void LoadLayout() => IsLayoutLoaded = true;
    public void SaveLayout() => LayoutSaveCount++;
    public IntPtr GetMainWindowHWND() => new WindowInteropHelper(this).Handle;
  }
}
