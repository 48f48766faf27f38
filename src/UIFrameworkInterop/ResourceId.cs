/*
 * Sixteen-byte native resource identifier that only has a destructor, forwarded to
 * Module1.DestroyResourceId.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct ResourceId
{
  private long value;

  [SpecialName]
  public unsafe static void Destroy(ResourceId* self)
  {
    Module1.DestroyResourceId(self);
  }
}
