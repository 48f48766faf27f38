/*
 * Represents an 8-byte native value that is copied by raw bitwise assignment and whose destroy
 * step does nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ACommand
{
  private long value;

  [SpecialName]
  public unsafe static void Assign(ACommand* self, ACommand* source)
  {
    *(long*) self = *(long*) source;
  }

  [SpecialName]
  public unsafe static void Destroy(ACommand* self)
  {
  }
}
