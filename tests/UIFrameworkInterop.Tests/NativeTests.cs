/*
 * Checks Module1's native-memory helpers: slots holding managed objects through GCHandles,
 * overlapping block copies, freeing of held blocks and strings, and copies of small native values.
 * It also checks the Collaborate folder helper and the sign-in state. Slots are mostly longs on
 * the stack, passed by address and cast to the handle type, since these handles are single 8-byte
 * values. Several checks read Module1's static fields, such as LastDeleted, FolderReferences and
 * WebServicesManager, so each test resets or restores the fields it relies on.
 */
using System;
using System.Reflection;
using Autodesk.WebServicesUI;
using UIFramework;
using UIFramework.PropertyGrid;
using Xunit;

public unsafe class NativeTests
{
  /// <summary>
  /// Slot, Get and Set let Hold run the same steps for every typed handle, with the cast done in
  /// each lambda.
  /// </summary>
  private delegate void Slot(long* slot);
  private delegate object Get(long* slot);
  private delegate void Set(long* slot, object value);

  /// <summary>
  /// Serves as alloc for handle types that the module has no Alloc for: the slot gets a live
  /// GCHandle to null, so the first get returns null.
  /// </summary>
  private static readonly Slot Plain = slot => *slot = Native.Handle(null);

  [Fact]
  public void ManagedObjectsAreHeldInSlotsUntilFreed()
  {
    // Every handle type runs through Hold; a null read argument means that type has no separate
    // read, so get is checked twice instead.
    Hold(s => Module1.AllocJournalItemHandle((JournalItemHandle*)s), (s, v) => Module1.SetJournalItemStatus((JournalItemHandle*)s, (JournalItemStatus)v),
      s => Module1.GetJournalItemStatus((JournalItemHandle*)s), s => Module1.ReadJournalItemStatus((JournalItemHandle*)s),
      s => Module1.FreeJournalItemHandle((JournalItemHandle*)s), new JournalItemStatus());
    Hold(s => Module1.AllocPropertyGridHandle((PropertyGridHandle*)s), (s, v) => Module1.SetPropertyGrid((PropertyGridHandle*)s, (PropertyGrid)v),
      s => Module1.GetPropertyGrid((PropertyGridHandle*)s), s => Module1.ReadPropertyGrid((PropertyGridHandle*)s),
      s => Module1.FreePropertyGridHandle((PropertyGridHandle*)s), new PropertyGrid());
    Hold(s => Module1.AllocPropertyChoiceListHandle((PropertyChoiceListHandler*)s),
      (s, v) => Module1.SetPropertyChoiceListHandler((PropertyChoiceListHandler*)s, (EventHandler<GetPropertyChoiceListEventArgs>)v),
      s => Module1.GetPropertyChoiceListHandler((PropertyChoiceListHandler*)s), null,
      s => Module1.FreePropertyChoiceListHandle((PropertyChoiceListHandler*)s), new EventHandler<GetPropertyChoiceListEventArgs>((o, e) => { }));
    Hold(s => Module1.AllocPropertyCommandHandle((PropertyCommandHandler*)s),
      (s, v) => Module1.SetPropertyCommandHandler((PropertyCommandHandler*)s, (EventHandler<ExecuteCommandEventArgs>)v),
      s => Module1.GetPropertyCommandHandler((PropertyCommandHandler*)s), null,
      s => Module1.FreePropertyCommandHandle((PropertyCommandHandler*)s), new EventHandler<ExecuteCommandEventArgs>((o, e) => { }));
    Hold(s => Module1.AllocPropertyValueChangedHandle((PropertyValueChangedHandle*)s),
      (s, v) => Module1.SetPropertyValueChangedHandler((PropertyValueChangedHandle*)s, (EventHandler<PropertyValueChangedEventArgs>)v),
      s => Module1.GetPropertyValueChangedHandler((PropertyValueChangedHandle*)s), null,
      s => Module1.FreePropertyValueChangedHandle((PropertyValueChangedHandle*)s), new EventHandler<PropertyValueChangedEventArgs>((o, e) => { }));
    Hold(Plain, (s, v) => Module1.SetTaskDialog((TaskDialogHandle*)s, (Autodesk.Windows.TaskDialog)v),
      s => Module1.GetTaskDialog((TaskDialogHandle*)s), s => Module1.ReadTaskDialog((TaskDialogHandle*)s),
      s => Module1.FreeTaskDialogHandle((TaskDialogHandle*)s), new Autodesk.Windows.TaskDialog());
    Hold(s => Module1.AllocTaskDialogArgsHandle((TaskDialogArgsHandle*)s),
      (s, v) => Module1.SetTaskDialogCallbackArgs((TaskDialogArgsHandle*)s, (Autodesk.Windows.TaskDialogCallbackArgs)v),
      s => Module1.GetTaskDialogCallbackArgs((TaskDialogArgsHandle*)s), null,
      s => Module1.FreeTaskDialogArgsHandle((TaskDialogArgsHandle*)s), new Autodesk.Windows.TaskDialogCallbackArgs());
    Hold(s => Module1.AllocActiveTaskDialogHandle((ActiveTaskDialogHandle*)s),
      (s, v) => Module1.SetActiveTaskDialog((ActiveTaskDialogHandle*)s, (Autodesk.Windows.ActiveTaskDialog)v),
      s => Module1.GetActiveTaskDialog((ActiveTaskDialogHandle*)s), null,
      s => Module1.FreeActiveTaskDialogHandle((ActiveTaskDialogHandle*)s), new Autodesk.Windows.ActiveTaskDialog());
    Hold(Plain, (s, v) => Module1.SetRibbonControlHandleTarget((RibbonControlHandleSlot*)s, (RevitRibbonControl)v),
      s => Module1.GetRibbonControl((RibbonControlHandleSlot*)s), s => Module1.ResolveRibbonControl((RibbonControlHandleSlot*)s),
      s => Module1.FreeRibbonControlHandle((RibbonControlHandleSlot*)s), new RevitRibbonControl());
    Hold(Plain, (s, v) => Module1.SetPaletteManagerHandleTarget((PaletteManagerHandle*)s, (Autodesk.Internal.InfoCenter.PaletteMgr)v),
      s => Module1.GetPaletteManager((PaletteManagerHandle*)s), s => Module1.ResolvePaletteManager((PaletteManagerHandle*)s),
      s => Module1.FreePaletteManagerHandle((PaletteManagerHandle*)s), new Autodesk.Internal.InfoCenter.PaletteMgr());
    Hold(Plain, (s, v) => Module1.SetInfoToolbarHandleTarget((InfoToolbarHandle*)s, (Autodesk.Internal.InfoCenter.InfoToolbar)v),
      s => Module1.GetInfoToolbar((InfoToolbarHandle*)s), s => Module1.ResolveInfoToolbar((InfoToolbarHandle*)s),
      s => Module1.FreeInfoToolbarHandle((InfoToolbarHandle*)s), new Autodesk.Internal.InfoCenter.InfoToolbar());
    Hold(Plain, (s, v) => Module1.SetCalculationsPanel((CalculationsPanelHandle*)s, (CalculationsPanel)v),
      s => Module1.GetCalculationsPanel((CalculationsPanelHandle*)s), s => Module1.ReadCalculationsPanel((CalculationsPanelHandle*)s),
      s => Module1.FreeCalculationsPanelHandle((CalculationsPanelHandle*)s), new CalculationsPanel());
    Hold(Plain, (s, v) => Module1.SetNotificationWindow((GcHandleSlot*)s, (WorksharingNotificationWindow)v),
      s => Module1.GetNotificationWindow((GcHandleSlot*)s), s => Module1.ReadNotificationWindow((GcHandleSlot*)s),
      s => Module1.FreeNotificationHandle((GcHandleSlot*)s), new WorksharingNotificationWindow());
    // This slot holds a plain string rather than a UI object.
    Hold(s => Module1.AllocGCHandle((ErrorMessageSlot*)s), (s, v) => Module1.SetErrorMessage((ErrorMessageSlot*)s, (string)v),
      s => Module1.GetErrorMessage((ErrorMessageSlot*)s), null, s => Module1.FreeGCHandle((ErrorMessageSlot*)s), "failed");

    // The items collection and the task dialog callback have no setter, so their slots are filled
    // directly and only get, read and free are checked.
    var items = new System.Collections.ObjectModel.ObservableCollection<CalculationsPanelItem>();
    long itemsSlot = Native.Handle(items);
    Assert.Same(items, Module1.GetCalculationsPanelItems((CalculationsPanelItemsHandle*)&itemsSlot));
    Assert.Same(items, Module1.ReadCalculationsPanelItems((CalculationsPanelItemsHandle*)&itemsSlot));
    Module1.FreeCalculationsPanelItemsHandle((CalculationsPanelItemsHandle*)&itemsSlot);
    long callbackSlot = Native.Handle(null);
    Module1.FreeTaskDialogCallbackHandle((TaskDialogCallbackHandle*)&callbackSlot);
    // Each free must zero its slot; the sum is 0 when both frees clear theirs.
    Assert.Equal(0L, itemsSlot + callbackSlot);
  }

  /// <summary>
  /// Walks one slot through its life: alloc leaves a null target, set stores value, get and read
  /// must return that same instance, and free must write 0 back.
  /// </summary>
  private static void Hold(Slot alloc, Set set, Get get, Get read, Slot free, object value)
  {
    long slot = 0;
    alloc(&slot);
    Assert.Null(get(&slot));
    set(&slot, value);
    Assert.Same(value, get(&slot));
    Assert.Same(value, (read ?? get)(&slot));
    free(&slot);
    Assert.Equal(0L, slot);
  }

  [Fact]
  public void CopiedNotificationHandleOutlivesTheFirst()
  {
    // The copy must take its own GCHandle: after the first is freed, the second still reaches the
    // window, and is then freed too.
    var window = new WorksharingNotificationWindow();
    long first = Native.Handle(window), second = 0;
    Module1.CopyNotificationHandle((GcHandleSlot*)&second, (GcHandleSlot*)&first);
    Module1.FreeNotificationHandle((GcHandleSlot*)&first);
    Assert.Same(window, Module1.GetNotificationWindow((GcHandleSlot*)&second));
    Module1.FreeNotificationHandle((GcHandleSlot*)&second);
  }

  [Fact]
  public void BlocksAreMovedEvenWhenTheyOverlap()
  {
    long[] values = { 1, 2, 3, 4, 5 };
    fixed (long* v = values)
    {
      // Destination comes first: three longs starting at v[0] move up one place into an
      // overlapping range; a plain forward copy would smear the 1 and give {1,1,1,1,5}.
      Module1.CopyBlock8(v + 1, v, 3, false);
      Assert.Equal(new long[] { 1, 1, 2, 3, 5 }, values);
      // Four longs starting at v[1] move down one place, where a forward copy is right:
      // {1,1,2,3,5} becomes {1,2,3,5,5}.
      Module1.CopyBlock8Alt(v, v + 1, 4, false);
      Assert.Equal(new long[] { 1, 2, 3, 5, 5 }, values);
      // Two longs from v[0] go to v[3] with no overlap, giving {1,2,3,1,2}.
      Module1.CopyBlockCount8(v + 3, v, 2);
      Assert.Equal(new long[] { 1, 2, 3, 1, 2 }, values);
    }
    // Three 64-byte blocks, the first two marked 7 and 8; moving blocks 0 and 1 up one block
    // leaves 7 then 8 in blocks 1 and 2 only if the copy runs backwards.
    var bytes = new byte[192];
    bytes[0] = 7;
    bytes[64] = 8;
    fixed (byte* b = bytes)
      Module1.CopyBlock64(b + 64, b, 2, false);
    Assert.Equal(new byte[] { 7, 7, 8 }, new[] { bytes[0], bytes[64], bytes[128] });
  }

  [Fact]
  public void HeldBlocksAreFreedAndTheirHoldersCleared()
  {
    // Holders point at blocks from @new of 2 and 32 bytes; each release must free its block and
    // zero the holder.
    long small = (long)Module1.@new(2), large = (long)Module1.@new(32);
    Module1.ReleaseSmallHandleBlock((SmallHandleBlock*)&small);
    Assert.Equal(0L, small);
    Module1.ReleaseLargeHandleBlock((LargeHandleBlock*)&large);
    Assert.Equal(0L, large);

    long mute = (long)Native.New<JournalMgrBase.Mute>();
    Module1.FreeJournalMuteHandle((JournalMuteHandle*)&mute);
    Assert.Equal(0L, mute);
    Module1.LastDeleted = null;
    // A second free on the now-zero holder must not reach delete, which would have set
    // LastDeleted.
    Module1.FreeJournalMuteHandle((JournalMuteHandle*)&mute);
    Assert.True(Module1.LastDeleted == null);

    long narrow = NarrowString("abc");
    Module1.ReleaseNarrowStringHandle((NarrowStringHandle*)&narrow);
    Assert.Equal(0L, narrow);
  }

  [Fact]
  public void NarrowStringHolderIsFreedOnlyWithTheFreeFlag()
  {
    NarrowStringHandle* holder = Native.New<NarrowStringHandle>();
    *(long*)holder = NarrowString("abc");
    void* narrow = *(void**)holder;
    // Flag 0 frees only the string the holder points at, clears the holder and returns the
    // holder's own address.
    Assert.True(Module1.ReleaseNarrowStringHandleAndFree(holder, 0) == holder);
    Assert.True(Module1.LastDeleted == narrow);
    Assert.Equal(0L, *(long*)holder);
    *(long*)holder = NarrowString("def");
    // Flag 1 also deletes the holder, so it is the last block freed and is not touched after this.
    Module1.ReleaseNarrowStringHandleAndFree(holder, 1);
    Assert.True(Module1.LastDeleted == holder);
  }

  /// <summary>
  /// Builds a NarrowString whose first 8 bytes point to an ANSI copy of text, and returns its
  /// address ready to store in a holder slot.
  /// </summary>
  private static long NarrowString(string text)
  {
    NarrowString* narrow = Native.New<NarrowString>();
    *(IntPtr*)narrow = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(text);
    return (long)narrow;
  }

  [Fact]
  public void NativeValuesAreCopiedAndDestroyed()
  {
    long source = 42, target = 0;
    // Each copy must move the 8-byte value 42 from source to target; this one also returns the
    // target's address.
    Assert.True(Module1.CopyStdIteratorHandle((StdIteratorTag*)&source, (StdIteratorHandle*)&target) == &target);
    Assert.Equal(42L, target);
    target = 0;
    Module1.CopyStdFaHandle((StdFaTag*)&source, (StdFaHandle*)&target);
    Assert.Equal(42L, target);
    target = 0;
    Module1.CopyHandleValue((StdHandleSource*)&source, (StdHandleValue*)&target);
    Assert.Equal(42L, target);

    AString* text = Native.Text("walls");
    AString* copy = Native.Text("");
    // Assign must copy the text, so destroying the source leaves the copy at "walls" and the
    // source reading as empty.
    AString.Assign(copy, text);
    AString.Destroy(text);
    Assert.Equal("walls", Native.Read(copy));
    Assert.Equal("", Native.Read(text));

    Guid guid = Guid.NewGuid(), guidCopy;
    GUIDvalue.Assign((GUIDvalue*)&guidCopy, (GUIDvalue*)&guid);
    Assert.Equal(guid, guidCopy);
    Guid resource = guid;
    // Destroying a ResourceId zeroes its 16 bytes, which read back as Guid.Empty.
    ResourceId.Destroy((ResourceId*)&resource);
    Assert.Equal(Guid.Empty, resource);

    long handle = 0, command = 0;
    ATL.NativeHandle.Assign((ATL.NativeHandle*)&handle, (ATL.NativeHandle*)&source);
    Assert.Equal(42L, handle);
    ATL.NativeHandle.Destroy((ATL.NativeHandle*)&handle);
    Assert.Equal(0L, handle);
    ACommand.Assign((ACommand*)&command, (ACommand*)&source);
    Assert.Equal(42L, command);
    int coreId = 0, coreSource = 7;
    CoreId.Assign((CoreId*)&coreId, (CoreId*)&coreSource);
    Assert.Equal(7, coreId);
  }

  [Fact]
  public void CollaborateFolderIsReferencedWhileTheHelperLives()
  {
    Guid parent = Guid.NewGuid();
    // Making the helper must reference folder 3 exactly once and keep the parent GUID in the
    // private m_parentGuid field, read here by reflection; Dispose must bring the count back to 0.
    var helper = new ManagementClientHelper(3, (GUIDvalue*)&parent);
    Assert.Equal(1, Module1.FolderReferences[3]);
    Assert.Equal(parent, typeof(ManagementClientHelper).GetField("m_parentGuid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(helper));
    helper.Dispose();
    Assert.Equal(0, Module1.FolderReferences[3]);
  }

  [Fact]
  public void SignInStateComesFromTheManager()
  {
    // With no manager, all three queries must be false whatever the flags say; with one, each
    // answers its flag, here ready and active true and busy false.
    Module1.WebServicesManager = null;
    Module1.WebServicesManagerReady = Module1.WebServicesManagerBusy = Module1.WebServicesManagerActive = true;
    Assert.False(Module1.IsWebServicesUiReady(null) || Module1.IsWebServicesUiBusy(null) || Module1.IsWebServicesUiActive(null));
    Module1.WebServicesManager = Native.New<WebServicesUIManager>();
    Module1.WebServicesManagerBusy = false;
    Assert.True(Module1.IsWebServicesUiReady(null));
    Assert.False(Module1.IsWebServicesUiBusy(null));
    Assert.True(Module1.IsWebServicesUiActive(null));
    // Cleared again so later tests find no manager.
    Module1.WebServicesManager = null;

    // Each setter must pass its status on to the sign-in library, read back here through
    // SsoStatus.
    Module1.SetSsoStatusSignedIn(null);
    Assert.Equal(SSOStatus.SignedIn, Module1.SsoStatus);
    Module1.SetSsoStatusPending(null);
    Assert.Equal(SSOStatus.Pending, Module1.SsoStatus);
    Module1.SetSsoStatusFailed(null);
    Assert.Equal(SSOStatus.Failed, Module1.SsoStatus);
    Module1.SetSsoStatusSignedOut(null);
    Assert.Equal(SSOStatus.SignedOut, Module1.SsoStatus);
  }
}
