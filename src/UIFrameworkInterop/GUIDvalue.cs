/*
 * Sixteen-byte native GUID value whose assignment is delegated to Module1.AssignGuid instead of a
 * direct field copy.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct GUIDvalue
{
  private int data;

  [SpecialName]
  public unsafe static void Assign(GUIDvalue* self, GUIDvalue* source)
  {
    Module1.AssignGuid(self, source);
  }
}
