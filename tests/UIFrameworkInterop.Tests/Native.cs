using System;
using System.Runtime.InteropServices;

// Native objects as native Revit makes them
internal static unsafe class Native
{
  /// <summary>
  /// Memory comes from the module's own new, sized to the struct, so module code may later delete
  /// it.
  /// </summary>
  public static T* New<T>() where T : unmanaged => (T*)Module1.@new((ulong)sizeof(T));

  /// <summary>
  /// Copies the managed text into a freshly allocated AString.
  /// </summary>
  public static AString* Text(string text) => Module1.CopyAString(New<AString>(), text);

  public static string Read(AString* text) => new string(Module1.GetStringBuffer(text));

  // A GCHandle slot as native code fills it where the module has no Alloc of its own
  public static long Handle(object target) => GCHandle.ToIntPtr(GCHandle.Alloc(target)).ToInt64();
}
