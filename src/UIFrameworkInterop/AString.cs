using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct AString
{
  private long value;

  [SpecialName]
  public unsafe static void Assign(AString* A_0, AString* A_1)
  {
    Module1.AssignString(A_0, A_1);
  }

  [SpecialName]
  public unsafe static void Destroy(AString* A_0)
  {
    Module1.DestroyString(A_0);
  }
}
