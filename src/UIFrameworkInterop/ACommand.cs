using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ACommand
{
  private long value;

  [SpecialName]
  public unsafe static void Assign(ACommand* A_0, ACommand* A_1)
  {
    *(long*) A_0 = *(long*) A_1;
  }

  [SpecialName]
  public unsafe static void Destroy(ACommand* A_0)
  {
  }
}
