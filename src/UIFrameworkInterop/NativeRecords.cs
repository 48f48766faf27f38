/*
 * Declares the native records and standard-library pieces that the module handles only by pointer,
 * as opaque value types. Each has NativeCppClass, sequential layout and a fixed size, with one
 * private field that only reserves the bytes. Most are 8 bytes, but JournalMgrBase.Mute is 4 and
 * NarrowString is 16, and the field's own size matches the struct size only for the 8- and 4-byte
 * ones. __scrt_native_startup_state is the three-step native start-up state that Module1 keeps.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Native tool tip, journal and property grid classes

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct AToolTipContentProviderBase
{
  /// <summary>
  /// The long only gives the struct its size and 8-byte alignment; it is private and no member
  /// reads it, which holds for every struct in this group.
  /// </summary>
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CommonToolTipContentProvider
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ElemGridToolTipContentProvider
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ElemGridToolTipContentProviderBase
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct RebarShapeBrowserToolTipContentProvider
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ForceRibbonMasterFile
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct JournalDataAttribute
{
  private long value;
}

/// <summary>
/// PlayBackJournalEntry takes a pointer to this type.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct JournalFileArchive
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct PropertyGridInteropCreator
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IPropertyGridCreator
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct JournalMgrBase
{
  private long value;

  /// <summary>
  /// Nested in JournalMgrBase only by name: a nested type adds nothing to the outer layout, so
  /// Mute's 4 bytes are separate from JournalMgrBase's 8.
  /// </summary>
  [NativeCppClass]
  [StructLayout(LayoutKind.Sequential, Size = 4)]
  internal struct Mute
  {
    private int value;
  }
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct SelfDisposingQATJournalingShutOff
{
  private long value;
}

// Native memory blocks, standard library pieces and Win32 handles

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct LargeHandleBlock
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct JournalMuteHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NarrowStringHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct SmallHandleBlock
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StdAyTag
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StdBxtyTag
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StdFaHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StdFaTag
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StdHandleSource
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StdHandleValue
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StdIteratorHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StdIteratorTag
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StdNodeTag
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StdNodeHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct FrameBufferTag
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CrsFunctionHandle
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct WindowHandleNative
{
  private long value;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct HICON__
{
  /// <summary>
  /// The trailing underscores follow the Win32 headers, where the HICON handle is declared as a
  /// pointer to a struct of this name.
  /// </summary>
  private long value;
}

// A narrow string: its buffer and its length
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct NarrowString
{
  /// <summary>
  /// Size = 16 reserves 16 bytes although this field covers only the first 8, so
  /// sizeof(NarrowString) is 16 and an array of them steps by 16.
  /// </summary>
  private long value;
}

/// <summary>
/// Declared without explicit values, so uninitialized is 0 and a static field of this type starts
/// there; MarkDefaultDomainInitialized sets initialized.
/// </summary>
internal enum __scrt_native_startup_state
{
  uninitialized,
  initializing,
  initialized,
}
