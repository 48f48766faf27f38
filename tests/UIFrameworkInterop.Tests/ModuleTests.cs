/*
 * Checks Module1's start, its shut-down and its lazily made singletons. Domain tests run a static
 * callback in a new AppDomain, where the module starts afresh, and pass the result back through a
 * Probe. The assembly-wide attribute below runs tests one at a time, because all test classes
 * share static state in Module1 and CommCtrConnector.
 */
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Carries a result out of a second AppDomain
public class Probe : MarshalByRefObject
{
  /// <summary>
  /// Set in the second domain through a proxy, since Probe derives from MarshalByRefObject, and
  /// read back in the first domain.
  /// </summary>
  public string Result { get; set; }
}

public unsafe class ModuleTests
{
  [Fact]
  public void FirstUseStartsTheModule()
  {
    // A fresh start must leave a 32-entry exit list and a lock object, with native startup not yet
    // complete and the module counted as loaded only in the default domain.
    Assert.Equal(32UL, Module1.__exit_list_size_m);
    Assert.True(Module1.HasLockObject());
    Assert.False(Module1.IsNativeStartupComplete());
    Assert.Equal(AppDomain.CurrentDomain.IsDefaultAppDomain(), Module1.IsModuleLoaded());
  }

  [Fact]
  public void DomainUnloadResetsTheSingletonsAndAsksForANewStart()
  {
    // 41 exit handlers run newest first: forty 2s from LaterExit, then the 1 from FirstExit, which
    // was registered first.
    Assert.Equal("ribbon reset: True, new start needed: True, lock held: False, exit order: " + new string('2', 40) + "1",
      RunInSecondDomain(StartThenWatchUnload));
  }

  [Fact]
  public void LoadFailureIsWrappedWithTheSlotsMessage()
  {
    Assert.Equal("ModuleLoadException: The C++ module failed to load during registration for the unload events.\n",
      RunInSecondDomain(StartWithoutUninitializer));
  }

  [Fact]
  public void SingletonsAreMadeOnceUntilReset()
  {
    var singletons = new (Action ensure, Action reset, Func<IntPtr> get)[]
    {
      (Module1.EnsureWebServicesInstance, () => Module1.ResetWebServicesInstance(null), () => (IntPtr)Module1.webServicesInstance),
      (Module1.EnsureMainWindow, () => Module1.ResetMainWindowAccessor(null), () => (IntPtr)Module1.mainWindowAccessor),
      (Module1.EnsureCalculationsPanel, () => Module1.ResetCalculationsPanelAccessor(null), () => (IntPtr)Module1.calculationsPanelAccessor),
      (Module1.EnsureRibbonControlAccessor, () => Module1.ResetRibbonControlAccessor(null), () => (IntPtr)Module1.ribbonControlAccessor),
      (Module1.EnsureDocWorksharedObserverCreated, () => Module1.ResetDocWorksharedObserverCache(null), () => (IntPtr)Module1.docWorksharedObserver),
      (Module1.EnsureRibbonCreated, () => Module1.ResetRibbonCache(null), () => (IntPtr)Module1.updateRibbon),
      (Module1.EnsureRibbonDesignOptionsCreated, () => Module1.ResetRibbonDesignOptions(null), () => (IntPtr)Module1.updateRibbonDesignOptions),
      (Module1.EnsureEnhancedTooltipCreated, () => Module1.ResetEnhancedTooltipCache(null), () => (IntPtr)Module1.enhancedTooltipAccessor),
      (Module1.EnsureManagerStateChangeHandler, () => Module1.ClearManagerStateChangeHandler(null), () => (IntPtr)Module1.managerStateChangeReceiver),
      (Module1.EnsureHardwareAccelerationHandler, () => Module1.ClearHardwareAccelerationHandler(null), () => (IntPtr)Module1.hardwareAccelerationReceiver),
    };
    foreach (var (ensure, reset, get) in singletons)
    {
      // A second ensure must keep the pointer, a reset must clear it, and the next ensure must
      // make a new object at another address.
      ensure();
      IntPtr first = get();
      ensure();
      Assert.NotEqual(IntPtr.Zero, first);
      Assert.Equal(first, get());
      reset();
      Assert.Equal(IntPtr.Zero, get());
      ensure();
      Assert.NotEqual(first, get());
    }
  }

  private static string RunInSecondDomain(CrossAppDomainDelegate callback)
  {
    AppDomain domain = AppDomain.CreateDomain("second", null, AppDomain.CurrentDomain.SetupInformation);
    var probe = new Probe();
    domain.SetData("probe", probe);
    domain.DoCallBack(callback);
    // Unload raises DomainUnload inside the second domain, so the handler added there has set
    // probe.Result before this returns.
    AppDomain.Unload(domain);
    return probe.Result;
  }

  private static string exitOrder = "";
  private static void FirstExit() => exitOrder += "1";
  private static void LaterExit() => exitOrder += "2";

  // Exit handlers past the list's first 32 entries grow it; they run newest first
  private static void StartThenWatchUnload()
  {
    Module1.EnsureRibbonCreated();
    Module1._atexit_m(&FirstExit);
    for (int i = 0; i < 40; i++)
      Module1._atexit_m(&LaterExit);
    var probe = (Probe)AppDomain.CurrentDomain.GetData("probe");
    // Read after the unload has run the exit handlers: the ribbon pointer must be cleared, the
    // lock object gone, and IsNativeStartupComplete must report true.
    AppDomain.CurrentDomain.DomainUnload += (sender, e) => probe.Result = $"ribbon reset: {Module1.updateRibbon == null}, " +
      $"new start needed: {Module1.IsNativeStartupComplete()}, lock held: {Module1.HasLockObject()}, exit order: {exitOrder}";
  }

  private static void StartWithoutUninitializer()
  {
    // Done before any other use of Module1 in this domain, so the module's start runs without it.
    CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer = null;
    var probe = (Probe)AppDomain.CurrentDomain.GetData("probe");
    try
    {
      Module1.EnsureRibbonCreated();
      probe.Result = "started";
    }
    catch (TypeInitializationException e)
    {
      // A failing static initializer surfaces as TypeInitializationException, so the module's own
      // exception is the inner one.
      probe.Result = e.InnerException.GetType().Name + ": " + e.InnerException.Message;
    }
  }
}
