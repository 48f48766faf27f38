using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ATL
{
  [StructLayout(LayoutKind.Sequential, Size = 8)]
  [NativeCppClass]
  internal struct NativeHandle
  {
    private long handle;

    [SpecialName]
    public unsafe static void Assign(NativeHandle* A_0, NativeHandle* A_1)
    {
      Module1.AssignNativeHandle(A_0, A_1);
    }

    [SpecialName]
    public unsafe static void Destroy(NativeHandle* A_0)
    {
      Module1.DestroyNativeHandle(A_0);
    }
  }
}
