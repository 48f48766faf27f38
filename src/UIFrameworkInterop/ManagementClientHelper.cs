/*
 * Keeps a shell folder, identified by its index, referenced while the object lives, and stores the
 * parent GUID as a managed System.Guid. The constructor takes the reference and Dispose releases
 * it by the same index whichever branch runs, so each instance should be disposed exactly once.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

internal class ManagementClientHelper : IDisposable
{
  private int m_nFolderIndex;
  private System.Guid m_parentGuid;

  public unsafe ManagementClientHelper(int nFolderIndex, GUIDvalue* parentGuid)
  {
    this.m_nFolderIndex = nFolderIndex;
    // The native GUID is read and converted once here; the field is a value copy, so it does not
    // follow later changes to the native value.
    this.m_parentGuid = Module1.ToManagedGuid(Module1.GetGuidValue(parentGuid));
    Module1.CollaborateShellFolderUtils_referenceFolder(this.m_nFolderIndex);
  }

  private void ReleaseOnDestroy()
  {
    Module1.CollaborateShellFolderUtils_releaseFolder(this.m_nFolderIndex);
  }

  private void ReleaseOnFinalize()
  {
    Module1.CollaborateShellFolderUtils_releaseFolder(this.m_nFolderIndex);
  }

  private void releaseFolder()
  {
    Module1.CollaborateShellFolderUtils_releaseFolder(this.m_nFolderIndex);
  }

  private void referenceFolder()
  {
    Module1.CollaborateShellFolderUtils_referenceFolder(this.m_nFolderIndex);
  }

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      Module1.CollaborateShellFolderUtils_releaseFolder(this.m_nFolderIndex);
    }
    else
    {
      Module1.CollaborateShellFolderUtils_releaseFolder(this.m_nFolderIndex);
    }
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }
}
