using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CoreId
{
  private int value;

  [SpecialName]
  public unsafe static void Assign(CoreId* A_0, CoreId* A_1)
  {
    *(int*) A_0 = *(int*) A_1;
  }
}
