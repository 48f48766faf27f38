/*
 * Eight-byte native string value; copying and destruction go through Module1 routines on raw
 * pointers, so managed code never touches its bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct AString
{
  private long value;

  [SpecialName]
  public unsafe static void Assign(AString* self, AString* source)
  {
    Module1.AssignString(self, source);
  }

  [SpecialName]
  public unsafe static void Destroy(AString* self)
  {
    Module1.DestroyString(self);
  }
}
