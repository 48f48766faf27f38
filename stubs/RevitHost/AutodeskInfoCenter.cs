// Stand-in for Autodesk's InfoCenter library: the event arguments, palettes and palette manager
// whose events the module journals. Plain state only.
using System;

namespace Autodesk.Internal.InfoCenter
{
  public class InfoToolbarItemClickedEventArgs : EventArgs
  {
    public int PaletteIndex { get; set; }
    public string QueryText { get; set; }
  }

  public class IcLaunchEventArgs : EventArgs
  {
    public string mGroup;
    public string mCategory;
    public string mTitle;
    public string mUrl;
  }

  public class HelpEventArgs : EventArgs
  {
    public bool IsChmFile { get; set; }
    public string ChmFilename { get; set; }
    public string Topic { get; set; }
    public string Uri { get; set; }
  }

  public class ConfigurationUnit
  {
    public bool Checked { get; set; }
    public string Name { get; set; }
    public string Group { get; set; }
    public int DisplayNum { get; set; }
    public string Url { get; set; }
    public string Description { get; set; }
  }

  public class SearchLocationClickedEventArgs : EventArgs
  {
    public bool SearchAll { get; set; }
    public string SearchGroup { get; set; }
    public string SearchCategory { get; set; }
  }

  public class InfoToolbarItemEventArgs : EventArgs
  {
    public InfoToolbarControls ToolbarItem { get; set; }
    public string QueryText { get; set; }
  }

  public enum InfoToolbarControls
  {
    SearchBox,
    SearchButton,
  }

  public class PaletteMgr
  {
    public SubAwareStatus SubAwareStatus { get; set; }
  }

  public enum SubAwareStatus
  {
    Unknown,
    Valid,
  }

  public class InfoToolbar
  {
  }
}

// Senders of InfoCenter events, told apart by their type names
namespace Autodesk.Private.InfoCenter
{
  public class InfoPalette
  {
    public string PaletteName { get; set; }
  }

  public class SubscriptionInfoPalette : InfoPalette
  {
  }

  public class SearchOptions
  {
  }

  public class CommunicationCenter
  {
  }
}
