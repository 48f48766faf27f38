/*
 * Checks Module1's Info Center event handlers by calling them directly with built event arguments,
 * then comparing the static CommCtrConnector.Journal with the exact lines expected, in order. The
 * constructor empties that journal before each test. This is needed because xUnit builds a new
 * instance for every test and each assertion compares the whole list. InfoCenterHostTests checks
 * the handlers that pass help and search requests to CommCtrConnector and read the toolbar host
 * and palette manager from ComponentManager. Those are static too, so its steps depend on what the
 * step before them set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using Autodesk.Internal.InfoCenter;
using Autodesk.Windows;
using Autodesk.Private.InfoCenter;
using UIFramework;
using Xunit;

public unsafe class InfoCenterTests
{
  public InfoCenterTests()
  {
    CommCtrConnector.Journal.Clear();
    // An asserting branch neither prints nor stops
    Trace.Listeners.Clear();
  }

  [Fact]
  public void ToolbarClickIsJournaled()
  {
    // Palette index 0 is the search button: the query text follows the label, so "walls" gives the
    // single line asserted below.
    Module1.OnInfoToolbarItemClicked(null, new InfoToolbarItemClickedEventArgs { PaletteIndex = 0, QueryText = "walls" });
    Assert.Equal(new[] { "Search Button Clicked [Query String]:walls" }, CommCtrConnector.Journal);
  }

  [Fact]
  public void ToolbarPalettesAreNamedAndAnUnknownOneIsNotJournaled()
  {
    // Expected text for indexes 1 to 4, read as expected[index - 1]; the null for index 4 means
    // that click must write nothing.
    string[] expected = { "Subscription Center Button Clicked", "Communication Center Button Clicked", "Favorites Button Clicked", null };
    for (int index = 1; index <= 4; index++)
    {
      // Cleared on each pass so the assertion sees only the one click made in it; for example,
      // index 2 must give exactly "Communication Center Button Clicked".
      CommCtrConnector.Journal.Clear();
      Module1.OnInfoToolbarItemClicked(null, new InfoToolbarItemClickedEventArgs { PaletteIndex = index });
      Assert.Equal(expected[index - 1] == null ? new string[0] : new[] { expected[index - 1] }, CommCtrConnector.Journal);
    }
  }

  [Fact]
  public void NullArgumentsAreNotJournaled()
  {
    // Each handler gets null event arguments, and the settings, close and pin handlers also a null
    // sender; none of these calls may throw or write a line.
    Module1.OnInfoToolbarItemClicked(null, null);
    Module1.OnInfoCenterLaunch(null, null);
    Module1.OnSettingsDialogLaunched(null, EventArgs.Empty);
    Module1.OnHelpClicked(null, null);
    Module1.OnPaletteClosed(null, EventArgs.Empty);
    Module1.OnPalettePinStateToggled(null, EventArgs.Empty);
    Module1.OnRssCollectionChanged(null, null);
    Module1.OnSearchCollectionChanged(null, null);
    Module1.OnSearchDropDownClicked(null, null);
    Assert.Empty(CommCtrConnector.Journal);
  }

  [Fact]
  public void LaunchAndPaletteEventsAreJournaled()
  {
    // The sender's PaletteName goes in front of the closed and pin-state texts, as the second and
    // third expected lines show.
    var palette = new InfoPalette { PaletteName = "Favorites" };
    Module1.OnInfoCenterLaunch(null, new IcLaunchEventArgs { mGroup = "G", mCategory = "C", mTitle = "T", mUrl = "http://localhost/a" });
    Module1.OnPaletteClosed(palette, EventArgs.Empty);
    Module1.OnPalettePinStateToggled(palette, EventArgs.Empty);
    Assert.Equal(new[]
    {
      "InfoCenter Item Clicked [Group]:G [Category]:C [Title]:T [URL]:http://localhost/a",
      "Favorites Palette Closed",
      "Favorites Palette's Pin State Toggled",
    }, CommCtrConnector.Journal);
  }

  [Fact]
  public void SettingsDialogIsJournaledBySenderType()
  {
    // The text is chosen by the sender's type, so the plain object at 376 matches none and writes
    // nothing, leaving three lines.
    Module1.OnSettingsDialogLaunched(new SearchOptions(), EventArgs.Empty);
    Module1.OnSettingsDialogLaunched(new CommunicationCenter(), EventArgs.Empty);
    Module1.OnSettingsDialogLaunched(new SubscriptionInfoPalette { PaletteName = "Subscription Center" }, EventArgs.Empty);
    Module1.OnSettingsDialogLaunched(new object(), EventArgs.Empty);
    Assert.Equal(new[]
    {
      "Settings Dialog Launched from Search drop-down menu",
      "Settings Dialog Launched from Communication Center",
      "Settings Dialog Launched from Subscription Center Palette",
    }, CommCtrConnector.Journal);
  }

  [Fact]
  public void HelpIsJournaledAsChmOrUrl()
  {
    // IsChmFile picks the format: true journals the CHM file name and topic, while the default
    // false journals the Uri.
    Module1.OnHelpClicked(null, new HelpEventArgs { IsChmFile = true, ChmFilename = "revit.chm", Topic = "walls" });
    Module1.OnHelpClicked(null, new HelpEventArgs { Uri = "http://localhost/help" });
    Assert.Equal(new[] { "InfoCenter Help Button Clicked [CHM File Name]:revit.chm [Topic]:walls", "InfoCenter Help Button Clicked [URL]:http://localhost/help" },
      CommCtrConnector.Journal);
  }

  [Fact]
  public void CollectionChangesJournalEachItemAddedOrRemoved()
  {
    // The null in the middle must be skipped, so three items give two lines per call; Checked is
    // written as Yes or No, and Blog's unset Checked gives No.
    var items = new List<ConfigurationUnit>
    {
      new ConfigurationUnit { Checked = true, Name = "News", Group = "Web", DisplayNum = 5, Url = "u1", Description = "d1" },
      null,
      new ConfigurationUnit { Name = "Blog", Group = "Web", DisplayNum = 3, Url = "u2", Description = "d2" },
    };
    // The same list is passed for Add and for Remove; NotifyCollectionChangedEventArgs exposes it
    // as NewItems for Add and as OldItems for Remove.
    Module1.OnRssCollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items, 0));
    Module1.OnRssCollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items, 0));
    // Search locations use other labels than RSS feeds: the name appears as Search Location and
    // the Group is included, which the RSS lines leave out.
    Module1.OnSearchCollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items, 0));
    Module1.OnSearchCollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items, 0));
    // A Reset carries no items, so nothing is added after the eight lines.
    Module1.OnRssCollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    Assert.Equal(new[]
    {
      "RSS Feed Added [Checked]: Yes [Subscription name]: News [Items to Display]: 5 [Source]: u1 [Description]: d1",
      "RSS Feed Added [Checked]: No [Subscription name]: Blog [Items to Display]: 3 [Source]: u2 [Description]: d2",
      "RSS Feed Removed [Checked]: Yes [Subscription name]: News [Items to Display]: 5 [Source]: u1 [Description]: d1",
      "RSS Feed Removed [Checked]: No [Subscription name]: Blog [Items to Display]: 3 [Source]: u2 [Description]: d2",
      "Search Location Added [Checked]: Yes [Search Location]: News [Group]: Web [Items to Display]: 5 [Source]: u1 [Description]: d1",
      "Search Location Added [Checked]: No [Search Location]: Blog [Group]: Web [Items to Display]: 3 [Source]: u2 [Description]: d2",
      "Search Location Removed [Checked]: Yes [Search Location]: News [Group]: Web [Items to Display]: 5 [Source]: u1 [Description]: d1",
      "Search Location Removed [Checked]: No [Search Location]: Blog [Group]: Web [Items to Display]: 3 [Source]: u2 [Description]: d2",
    }, CommCtrConnector.Journal);
  }

  [Fact]
  public void SearchDropDownIsJournaledByScope()
  {
    // SearchAll alone gives a fixed text; with only a group the group is written, and a category,
    // when set, follows it.
    Module1.OnSearchDropDownClicked(null, new SearchLocationClickedEventArgs { SearchAll = true });
    Module1.OnSearchDropDownClicked(null, new SearchLocationClickedEventArgs { SearchGroup = "Web" });
    Module1.OnSearchDropDownClicked(null, new SearchLocationClickedEventArgs { SearchGroup = "Web", SearchCategory = "Blogs" });
    Assert.Equal(new[]
    {
      "Search drop-down menu's Item Clicked Search All",
      "Search drop-down menu's Item Clicked [Search Group]:Web",
      "Search drop-down menu's Item Clicked [Search Group]:Web [Search Category]:Blogs",
    }, CommCtrConnector.Journal);
  }
}

public unsafe class InfoCenterHostTests
{
  [Fact]
  public void InfoCenterAnswersAndHandsOnHelpAndSearch()
  {
    // The test expects the static host handle back unchanged as the native window pointer: 0x4321
    // in, 0x4321 out.
    ComponentManager.InfoCenterToolBarHost.Handle = (IntPtr)0x4321;
    Assert.True(Module1.GetInfoCenterHostWindowHandle(null) == (WindowHandleNative*)0x4321);
    // For CHM help the file name and topic are passed on; for a URL, at 445, the Uri takes the
    // file's place beside its topic.
    Module1.OnInfoCenterHelpRequested(null, new HelpEventArgs { IsChmFile = true, ChmFilename = "revit.chm", Topic = "walls" });
    Assert.Equal(("revit.chm", "walls"), (CommCtrConnector.HelpFile, CommCtrConnector.HelpTopic));
    Module1.OnInfoCenterHelpRequested(null, new HelpEventArgs { Uri = "http://localhost/help", Topic = "doors" });
    Assert.Equal(("http://localhost/help", "doors"), (CommCtrConnector.HelpFile, CommCtrConnector.HelpTopic));

    // Reset first, so the null asserted after the search-box event shows that event was ignored,
    // not left over from before.
    CommCtrConnector.SearchQuery = null;
    Module1.OnInfoToolbarSearchRequested(null, new InfoToolbarItemEventArgs { ToolbarItem = InfoToolbarControls.SearchBox, QueryText = "roof" });
    Assert.Null(CommCtrConnector.SearchQuery);
    Module1.OnInfoToolbarSearchRequested(null, new InfoToolbarItemEventArgs { ToolbarItem = InfoToolbarControls.SearchButton, QueryText = "walls" });
    Assert.Equal("walls", CommCtrConnector.SearchQuery);

    // Sub-aware only with a palette manager whose status is Valid: null gives false, Valid gives
    // true, Unknown gives false.
    ComponentManager.InfoCenterPaletteManager = null;
    Assert.False(Module1.IsInfoCenterSubAware(null));
    ComponentManager.InfoCenterPaletteManager = new PaletteMgr { SubAwareStatus = SubAwareStatus.Valid };
    Assert.True(Module1.IsInfoCenterSubAware(null));
    ComponentManager.InfoCenterPaletteManager.SubAwareStatus = SubAwareStatus.Unknown;
    Assert.False(Module1.IsInfoCenterSubAware(null));
  }
}
