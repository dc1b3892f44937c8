using System.Drawing;
using System.IO;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.FileManager
{
  /// <summary>
  ///   Reads icons for different file types.
  /// </summary>
  static internal class IconReader
  {
    /// <summary>
    ///   Icon type.
    /// </summary>
    private enum IconType
    {
      File = 0,
      Folder = 1
    }

    /// <summary>
    ///   Icon size.
    /// </summary>
    private enum IconSize
    {
      Small,
      Large
    }

    #region Operations
    /// <summary>
    ///   Gets file icon.
    /// </summary>
    /// <param name="filePath">File path.</param>
    /// <returns>Icon for the specified file.</returns>
    static public Icon GetFileIcon(string filePath)
    {
      return getFileIcon(filePath, IconSize.Small, false);
    }

    /// <summary>
    ///   Gets folder icon.
    /// </summary>
    /// <param name="folderPath">Folder path.</param>
    /// <param name="isOpen">Indicates that icon will be chosen for an open folder.</param>
    /// <returns>Icon for the specified folder.</returns>
    static public Icon GetFolderIcon(string folderPath, bool isOpen)
    {
      return getFolderIcon(folderPath, IconSize.Small, isOpen);
    }

    private static Icon getFileIcon(string path, IconSize iconSize, bool linkOverlay)
    {
      return getIcon(path, IconType.File, iconSize, linkOverlay, false);
    }

    private static Icon getFolderIcon(string path, IconSize iconSize, bool isOpen)
    {
      return getIcon(path, IconType.Folder, iconSize, false, isOpen);
    }
    #region Private methods

    /// <summary>
    /// Flags are combined with +, which works like | because every added bit is distinct.
    /// </summary>
    private static Icon getIcon(string path, IconType iconType, IconSize iconSize, bool linkOverlay, bool isOpen)
    {
      //SHGFI_ICON | SHGFI_USEFILEATTRIBUTES
      uint flags = 0x100 | 0x10;

      //SHGFI_LINKOVERLAY
      if (linkOverlay)
        flags += 0x8000;

      //SHGFI_OPENICON
      if (isOpen)
        flags += 0x2;

      switch (iconSize)
      {
          //SHGFI_SMALLICON
        case IconSize.Small:
          // SHGFI_SMALLICON is 0x1. Incrementing sets it because the low bit is still clear at
          // this point.
          flags++;
          break;
        case IconSize.Large:
          //No flag
          break;
        default:
          QUAREVIAUtils.Verify(false, "Unknown icon size: {0}.", iconSize);
          break;
      }

      var shfi = new NativeMethods.SHFILEINFO();
      // SHGetFileInfo needs the structure size in cbFileInfo.
      var shFileInfoStructSize = (uint) System.Runtime.InteropServices.Marshal.SizeOf(shfi);
      // With SHGFI_USEFILEATTRIBUTES the shell uses these attributes instead of the file, so the
      // path need not exist.
      uint shFileInfoAttributes = 0;

      switch (iconType)
      {
          //FILE_ATTRIBUTE_NORMAL
        case IconType.File:
          shFileInfoAttributes = 0x80;
          break;
          //FILE_ATTRIBUTE_DIRECTORY
        case IconType.Folder:
          shFileInfoAttributes = 0x10;
          break;
        default:
          QUAREVIAUtils.Verify(false, "Unknown icon type: {0}.", iconType);
          break;
      }

      NativeMethods.SHGetFileInfo(path, shFileInfoAttributes, ref shfi, shFileInfoStructSize, flags);
      // Icon.FromHandle does not own the handle, so the clone keeps the icon valid after the shell
      // handle is destroyed below.
      var result = (Icon) Icon.FromHandle(shfi.hIcon).Clone();

      NativeMethods.DestroyIcon(shfi.hIcon);
      return result;
    }

    #endregion

    #endregion
  }
}
