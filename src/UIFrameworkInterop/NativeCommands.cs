/*
 * Declares managed mirrors of native C++ classes for the interop layer: command handlers with
 * their context, journal and property grid handles, window and visual handles, palette, info
 * toolbar and task dialog handles, and two enums for command state and result. Each struct is
 * fixed at 8 bytes and holds one private long. Managed code therefore allocates these structs and
 * passes them by pointer, as Program does with sizeof and Module1.@new, rather than reading their
 * contents.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Native command handlers and their context

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ACommandContext
{
  /// <summary>
  /// The single long fills the declared 8 bytes exactly; changing its type or the Size would change
  /// sizeof for callers that allocate by it.
  /// </summary>
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ACommandHandler
{
  private long value;
}

/// <summary>
/// Program allocates this handler and passes it to HasActiveContextualTab and ActivateContextualTab
/// with a null context.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ActivateContextualTabHandler
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct TestCERManagedHandler
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct DebugJournalUIState
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct KeyTipValidationHandler
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ReloadXamlHandler
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ToggleCalculationsPanelHandler
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ShortcutDialogHandler
{
  private long value;
}

/// <summary>
/// Members take 0 and 1 in declaration order, so reordering or inserting members changes their
/// numeric values.
/// </summary>
internal enum CommandState
{
  Available,
  eOpenShortcutDialog,
}

/// <summary>
/// Ok is 0 and Failed is 1, so a zero-initialized Err reads as Ok.
/// </summary>
internal enum Err
{
  Ok,
  Failed,
}

// Native slots that hold one GCHandle to a managed object

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct GcHandleSlot
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ErrorMessageSlot
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct JournalItemHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct PropertyGridHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct PropertyChoiceListHandler
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct PropertyCommandHandler
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct PropertyValueChangedHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct HwndSourceHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct WindowInteropHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CalculationsPanelHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CalculationsPanelItemsHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct RibbonControlHandleSlot
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct VisualHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct PaletteManagerHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct InfoToolbarHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct TaskDialogHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct TaskDialogArgsHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ActiveTaskDialogHandle
{
  private long value;
}

/// <summary>
/// Like every struct here, only its size and NativeCppClass marking matter to managed code, since
/// its field is private and nothing in this code reads it.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct TaskDialogCallbackHandle
{
  private long value;
}
