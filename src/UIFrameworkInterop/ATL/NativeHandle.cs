/*
 * Eight-byte native handle whose assignment and destruction are both forwarded to Module1, taking
 * raw struct pointers that must stay valid for the whole call.
 */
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
    public unsafe static void Assign(NativeHandle* self, NativeHandle* source)
    {
      Module1.AssignNativeHandle(self, source);
    }

    [SpecialName]
    public unsafe static void Destroy(NativeHandle* self)
    {
      Module1.DestroyNativeHandle(self);
    }
  }
}
