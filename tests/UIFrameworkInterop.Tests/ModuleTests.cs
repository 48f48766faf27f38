using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class ModuleTests
{
  [Fact]
  public void StartRunsOnFirstUse()
  {
    Assert.Equal(32UL, Module1.ayz);
    Assert.True(Module1.HasLockObject());
    Assert.False(Module1.IsNativeStartupComplete());
    Assert.Equal(AppDomain.CurrentDomain.IsDefaultAppDomain(), Module1.IsModuleLoaded());
  }
}
