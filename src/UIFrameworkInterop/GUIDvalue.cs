using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct GUIDvalue
{
  private int data;

  [SpecialName]
  public unsafe static void Assign(GUIDvalue* A_0, GUIDvalue* A_1)
  {
    Module1.AssignGuid(A_0, A_1);
  }
}
