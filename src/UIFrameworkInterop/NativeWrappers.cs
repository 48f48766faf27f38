/*
 * Declares the native wrappers, observers and accessor tags that the module points at, each as an
 * 8-byte opaque value type with NativeCppClass, sequential layout and one private long that only
 * reserves space. Module1 allocates ten of these types by sizeof and keeps the pointers in static
 * fields. Two accessor tags sit in namespaces of their own. SSOStatus, in Autodesk.WebServicesUI
 * beside WebServicesUIManager, is the one enum here.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Native wrappers and accessors that native Revit hands to the module as 'self'

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct AppMenuWrapper
{
  /// <summary>
  /// The long fixes the size at 8 with 8-byte alignment; it is private and no member reads it, as
  /// in every struct in this group.
  /// </summary>
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ARibbonControlWrapper
{
  /// <summary>
  /// Module1.ribbonControlAccessor points at one of these, allocated by CreateRibbonControlAccessor
  /// as sizeof(ARibbonControlWrapper), 8 bytes.
  /// </summary>
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct AMainWindowWrapper
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct QuickAccessToolbarWrapper
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct QuickAccessToolbarWrapperBase
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct InfoCenterWrapper
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct EnhancedTooltipWrapper
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ApplicationStatusBarWrapper
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct AdWebServicesUIWrapper
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct WebServicesUIObserver
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct DLLAccess_UIFrameworkInteropImpl
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct DllBasedSingleton
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct Singleton
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct UpdateRibbon
{
  /// <summary>
  /// Module1.updateRibbon points at one of these, allocated by CreateUpdateRibbon.
  /// </summary>
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct UpdateRibbonDesignOptions
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct OnDocWorksharedObserver
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct UIUpdateObserver
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct OnDocWorksharedObserverBase
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct UIUpdateObserverBase
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ReceiverForManagerStateChange
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ReceiverForHardwareAccleerationOptionChange
{
  /// <summary>
  /// The type name is used as it stands by Module1.hardwareAccelerationReceiver and
  /// CreateHardwareAccelerationReceiver, so renaming it means changing both.
  /// </summary>
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct accessedBy_getARibbonControl
{
  /// <summary>
  /// The accessedBy_ tags carry no readable data either; only their size of 8 bytes is defined.
  /// </summary>
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct accessedBy_getMainWindow
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct accessedBy_getCalculationsPanelWrapper
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct accessedBy_getEnhancedTooltipWrapperAccessor
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CalculationsPanelWrapper
{
  private long value;
}

namespace namespace_getAdWebServicesUIInstance
{
  [NativeCppClass]
  [StructLayout(LayoutKind.Sequential, Size = 8)]
  internal struct accessedBy_getAdWebServicesUIInstance
  {
    private long value;
  }
}

namespace namespace_getOnDocWorksharedObserver
{
  [NativeCppClass]
  [StructLayout(LayoutKind.Sequential, Size = 8)]
  internal struct accessedBy_getOnDocWorksharedObserver
  {
    private long value;
  }
}

namespace Autodesk.WebServicesUI
{
  [NativeCppClass]
  [StructLayout(LayoutKind.Sequential, Size = 8)]
  internal struct WebServicesUIManager
  {
    private long value;
  }

  /// <summary>
  /// The values run from 0 to 3 in the order listed, so SignedOut is 0 and is also the default of
  /// any field of this type.
  /// </summary>
  internal enum SSOStatus
  {
    SignedOut,
    SignedIn,
    Pending,
    Failed,
  }
}
