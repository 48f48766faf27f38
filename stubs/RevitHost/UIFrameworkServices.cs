// Stand-in for Revit's UIFrameworkServices: debug warnings and the dialog bars of the status bar. Plain state only.
using System.Collections.Generic;

namespace UIFrameworkServices
{
  public static class DebugWarnService
  {
    public static List<string> Warnings { get; } = new List<string>();

    public static void warn(string message, string owner, string date)
    {
      Warnings.Add(message + " (" + owner + ", " + date + ")");
    }
  }

  public static class DialogBarService
  {
    // Each dialog bar's promoted controls
    public static Dictionary<string, List<string>> Bars { get; } = new Dictionary<string, List<string>>();
    public static List<string> ResizedBars { get; } = new List<string>();

    public static bool hidePromotedControl(string bar, string control)
    {
      return Bars.TryGetValue(bar, out List<string> controls) && controls.Remove(control);
    }

    public static void resizeDBar(List<string> bars, bool resize)
    {
      ResizedBars.AddRange(bars);
    }

    public static bool simulateCommandOnBar(string bar, string control)
    {
      return Bars.TryGetValue(bar, out List<string> controls) && controls.Contains(control);
    }
  }
}
