/*
 * Four-byte native identifier; assignment copies the single integer directly, with no Module1 call
 * and no destructor.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CoreId
{
  private int value;

  [SpecialName]
  public unsafe static void Assign(CoreId* self, CoreId* source)
  {
    *(int*) self = *(int*) source;
  }
}
