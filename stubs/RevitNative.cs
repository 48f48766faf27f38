// Stand-in for the native side the module imports: Revit's AString, GUIDvalue, ATL handle and base-class parts,
// the Autodesk sign-in library, Collaborate's shell folder utilities, Revit's UI shell, the C runtime and Win32.
// Plain: it keeps just the state that the module's calls set or read.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.WebServicesUI;

internal partial class Module1
{
	// AString: 8 bytes, a pointer to a NUL-terminated UTF-16 buffer
	unsafe internal static char* EmptyStringBuffer = (char*)@new(2);

	unsafe internal static char* GetStringBuffer(AString* str)
	{
		char* buffer = *(char**)str;
		return buffer != null ? buffer : EmptyStringBuffer;
	}

	unsafe internal static bool IsEmptyString(AString* str)
	{
		return *GetStringBuffer(str) == '\0';
	}

	unsafe internal static void SetString(ATL.NativeHandle* str, string value)
	{
		*(IntPtr*)str = Marshal.StringToHGlobalUni(value);
	}

	unsafe internal static void AssignString(AString* str, AString* source)
	{
		IntPtr old = *(IntPtr*)str;
		*(IntPtr*)str = Marshal.StringToHGlobalUni(new string(GetStringBuffer(source)));
		Marshal.FreeHGlobal(old);
	}

	unsafe internal static void DestroyString(AString* str)
	{
		Marshal.FreeHGlobal(*(IntPtr*)str);
		*(long*)str = 0L;
	}

	// GUIDvalue: 16 bytes
	unsafe internal static void* GetGuidValue(GUIDvalue* guid)
	{
		return guid;
	}

	unsafe internal static void AssignGuid(GUIDvalue* guid, GUIDvalue* source)
	{
		*(System.Guid*)guid = *(System.Guid*)source;
	}

	unsafe internal static void AssignNativeHandle(ATL.NativeHandle* handle, ATL.NativeHandle* source)
	{
		*(long*)handle = *(long*)source;
	}

	unsafe internal static void DestroyNativeHandle(ATL.NativeHandle* handle)
	{
		*(long*)handle = 0L;
	}

	unsafe internal static void DestroyResourceId(ResourceId* id)
	{
		*(System.Guid*)id = System.Guid.Empty;
	}

	// Revit base-class destructors: none of their native state exists here
	unsafe internal static void DestroyCommandHandler(ACommandHandler* self) { }
	unsafe internal static void ReleaseToolTipContentProvider(AToolTipContentProviderBase* self) { }
	unsafe internal static void ReleaseElemGridToolTipContentProviderBase(ElemGridToolTipContentProviderBase* self) { }
	unsafe internal static void ReleaseJournalDataAttribute(JournalDataAttribute* self) { }
	unsafe internal static void ReleaseOnDocWorksharedObserverBase(OnDocWorksharedObserverBase* self) { }
	unsafe internal static void ReleaseUIUpdateObserverBase(UIUpdateObserverBase* self) { }
	unsafe internal static void ReleaseSingleton(Singleton* self) { }
	unsafe internal static void ReleasePropertyGridCreator(IPropertyGridCreator* self) { }
	unsafe internal static void ReleaseMute(JournalMgrBase.Mute* self) { }
	unsafe internal static void DestroyStdIteratorTag(StdIteratorTag* self) { }
	unsafe internal static void ReleaseStdNodeHandle(StdNodeHandle* self) { }

	// A NarrowString's first 8 bytes point to its buffer
	unsafe internal static void FreeNarrowString(NarrowString* str)
	{
		Marshal.FreeHGlobal(*(IntPtr*)str);
		*(long*)str = 0L;
	}

	// The native quick access toolbar base's answers when the ribbon library has no items
	unsafe internal static int GetBaseQuickAccessToolbarItemCount(QuickAccessToolbarWrapperBase* self)
	{
		return 0;
	}

	unsafe internal static bool IsBaseQuickAccessToolbarItemVisible(QuickAccessToolbarWrapperBase* self, int index)
	{
		return false;
	}

	// Sign-in library: no manager until the host makes one
	unsafe internal static WebServicesUIManager* WebServicesManager;
	internal static bool WebServicesManagerReady;
	internal static bool WebServicesManagerBusy;
	internal static bool WebServicesManagerActive;
	internal static SSOStatus SsoStatus;

	unsafe internal static WebServicesUIManager* GetWebServicesUIManager()
	{
		return WebServicesManager;
	}

	unsafe internal static bool IsManagerReady(WebServicesUIManager* manager)
	{
		return WebServicesManagerReady;
	}

	unsafe internal static bool IsManagerBusy(WebServicesUIManager* manager)
	{
		return WebServicesManagerBusy;
	}

	unsafe internal static bool IsManagerActive(WebServicesUIManager* manager)
	{
		return WebServicesManagerActive;
	}

	internal static void SetSsoStatus(SSOStatus status)
	{
		SsoStatus = status;
	}

	// Collaborate: references held on each shell folder
	internal static Dictionary<int, int> FolderReferences = new Dictionary<int, int>();

	internal static void CollaborateShellFolderUtils_referenceFolder(int folderIndex)
	{
		FolderReferences.TryGetValue(folderIndex, out int count);
		FolderReferences[folderIndex] = count + 1;
	}

	internal static void CollaborateShellFolderUtils_releaseFolder(int folderIndex)
	{
		FolderReferences[folderIndex]--;
	}

	// Revit's UI shell
	unsafe internal static WindowHandleNative* ShortcutDialogParent;
	internal static int UiLayoutRefreshCount;
	internal static string AppliedThemeDictionary;

	unsafe internal static void ShowShortcutDialog(WindowHandleNative* hParent)
	{
		ShortcutDialogParent = hParent;
	}

	internal static void RefreshLayout()
	{
		UiLayoutRefreshCount++;
	}

	internal static void ApplyThemeDictionary(string dictionaryName)
	{
		AppliedThemeDictionary = dictionaryName;
	}

	// C runtime and Win32
	unsafe internal static void* @new(ulong size)
	{
		// The block is zeroed here, unlike C++ operator new, which leaves it uninitialized.
		void* block = Marshal.AllocHGlobal(new IntPtr((long)size)).ToPointer();
		memset(block, 0, size);
		return block;
	}

	// The block that was freed last
	unsafe internal static void* LastDeleted;

	unsafe internal static void delete(void* block, ulong size)
	{
		LastDeleted = block;
		Marshal.FreeHGlobal(new IntPtr(block));
	}

	unsafe internal static void memset(void* block, byte value, ulong size)
	{
		for (ulong i = 0; i < size; i++)
			((byte*)block)[i] = value;
	}

	// Copies backwards when the destination overlaps the end of the source (Mono's Buffer.MemoryCopy does not)
	unsafe internal static void memmove(void* destination, void* source, ulong size)
	{
		byte* to = (byte*)destination, from = (byte*)source;
		if (to > from && to < from + size)
			for (ulong i = size; i-- > 0;)
				to[i] = from[i];
		else
			for (ulong i = 0; i < size; i++)
				to[i] = from[i];
	}

	// Copies when it fits, else zeroes the destination
	unsafe internal static void memcpy_s(void* destination, ulong destinationSize, void* source, ulong count)
	{
		// This returns nothing and checks no null pointers, unlike the C runtime's memcpy_s, which
		// returns an error code.
		if (count <= destinationSize)
			memmove(destination, source, count);
		else
			memset(destination, 0, destinationSize);
	}

	unsafe internal static void* EncodePointer(void* pointer)
	{
		return pointer;
	}

	unsafe internal static HICON__* DuplicateIcon(void* instance, HICON__* icon)
	{
		return icon;
	}

	// DuplicateIcon hands back the same handle here, so there is no copy to destroy
	unsafe internal static int DestroyIcon(HICON__* icon)
	{
		// This frees nothing and always returns nonzero, unlike Win32's DestroyIcon, which frees
		// the icon.
		return 1;
	}

	/// <summary>
	/// This does nothing, unlike the C runtime's _cexit, which runs atexit handlers and flushes
	/// streams.
	/// </summary>
	internal static void _cexit()
	{
	}
}
