/*
 * Holds process-wide paths and identifiers that Initialize resolves once; they are then read
 * through properties that throw until initialization has completed. Initialize also creates the
 * inter-task messenger and subscribes a handler that exits the application on a terminate message
 * whose close code is not NotBusy. Deinitialize deletes the temporary files registered during the
 * run and disposes the messenger, so it is meant to follow Initialize.
 */
using System;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.ICSupportTools.FileManager
{
   public static class FileManagerContext
   {
      /// <summary>
      /// Repeated calls return at once. The flag is set only after every lookup has returned, so an
      /// exception from a lookup leaves the context uninitialized and a later call tries again.
      /// </summary>
      public static void Initialize()
      {
         if (_isInitialized)
         {
            return;
         }

         _fileManagerLogPath = getFileManagerLogPath();
         _zallabexLogPath = ICUtil.GetZallabexLogPath();
         _icSupportToolsConfigPath = getICSupportToolsConfigPath();
         _serialNumber = ICUtil.GetSerialNumber();
         _quareviaVersion = ICUtil.GetQuareviaVersion();
         _appDataPath = getAppDataPath();
         _privatePath = getPrivatePath();
         _installPath = getInstallPath();
         _tempPath = getTempPath();

         _isInitialized = true;

         ZallabexInterTaskMessenger = new ZallabexInterTaskMessenger();
         ZallabexInterTaskMessenger.QuareviaIntertaskMessageRecieved += (sender, args) =>
         {
            // A terminate message with close code NotBusy is let through; any other close code
            // ends the application.
            if ((int) args.WParam == (int) ZallabexInterTaskMessage.CQGPC_IT_TERMINATE && args.LParam != (int) ZallabexTaskCloseCode.NotBusy)
            {
               Application.Exit();
            }
         };
      }

      public static void Deinitialize()
      {
         clearTemporaryFiles();
         ZallabexInterTaskMessenger.Dispose();
      }

      public static string ZallabexLogPath
      {
         get
         {
            verifyInitialized();
            return _zallabexLogPath;
         }
      }

      public static string FileManagerLogPath
      {
         get
         {
            verifyInitialized();
            return _fileManagerLogPath;
         }
      }

      public static string ICSupportToolsConfigPath
      {
         get
         {
            verifyInitialized();
            return _icSupportToolsConfigPath;
         }
      }

      public static string SerialNumber
      {
         get
         {
            verifyInitialized();
            return _serialNumber;
         }
      }

      public static string QuareviaVersion
      {
         get
         {
            verifyInitialized();
            return _quareviaVersion;
         }
      }

      public static string AppDataPath
      {
         get
         {
            verifyInitialized();
            return _appDataPath;
         }
      }

      public static string PrivatePath
      {
         get
         {
            verifyInitialized();
            return _privatePath;
         }
      }

      public static string InstallPath
      {
         get
         {
            verifyInitialized();
            return _installPath;
         }
      }

      public static string TempPath
      {
         get
         {
            verifyInitialized();
            return _tempPath;
         }
      }

      /// <summary>
      /// Not guarded by verifyInitialized: it stays null until Initialize runs, and callers such as
      /// SystemStatusDumper check for that.
      /// </summary>
      public static ZallabexInterTaskMessenger ZallabexInterTaskMessenger { get; private set; }

      /// <summary>
      /// Paths are only collected here; they are deleted in Deinitialize.
      /// </summary>
      public static void RegisterTemporaryFile(string filePath)
      {
         _temporaryFiles.Add(filePath);
      }

      private static void verifyInitialized()
      {
         QUAREVIAUtils.Verify(_isInitialized, "File manager context is not initialized.");
      }

      /// <summary>
      /// Uses the same lookup as the ZALLABEX log path, but falls back to a log folder under the
      /// application's base directory when that lookup throws.
      /// </summary>
      private static string getFileManagerLogPath()
      {
         try
         {
            return ICUtil.GetZallabexLogPath();
         }
         catch (Exception e)
         {
            Log.Warn(e, "Failed to get '{0}' log directory of ZALLABEX. Local 'log' dir will be used.", "log");
            return System.IO.Path.Combine(_basePath, "log");
         }
      }

      private static string getICSupportToolsConfigPath()
      {
         // No fallback here, so a failed registry lookup propagates out of Initialize.
         return System.IO.Path.Combine(ZallabexPathFinder.GetRegistryValue("public"), "ICSupportTools");
      }

      private static string getAppDataPath()
      {
         return ZallabexPathFinder.GetRegistryValue("appdata");
      }

      private static string getPrivatePath()
      {
         return ZallabexPathFinder.GetRegistryValue("private");
      }

      /// <summary>
      /// Null when the lookup fails, so users of InstallPath must handle a missing value.
      /// </summary>
      private static string getInstallPath()
      {
         try
         {
            return ZallabexPathFinder.GetRegistryValue("install");
         }
         catch (Exception e)
         {
            Log.Warn(e, "Failed to get '{0}' via ZallabexPathFinder.", "install");
            return null;
         }
      }

      /// <summary>
      /// The fallback is a new, unique path under the system temp folder; it is only a path and is
      /// not created here.
      /// </summary>
      private static string getTempPath()
      {
         try
         {
            return ZallabexPathFinder.GetRegistryValue("temp");
         }
         catch (Exception e)
         {
            Log.Warn(e, "Failed to get '{0}' via ZallabexPathFinder.", "temp");
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString());
         }
      }

      /// <summary>
      /// Missing files are skipped, and delete errors are logged and ignored so one locked file
      /// does not stop the rest; the set is emptied afterwards.
      /// </summary>
      private static void clearTemporaryFiles()
      {
         foreach (var fileName in _temporaryFiles)
         {
            try
            {
               if (System.IO.File.Exists(fileName))
               {
                  System.IO.File.Delete(fileName);
               }
            }
            catch (Exception e)
            {
               Log.Debug(e, "Failed to delete temporary file: {0}.", fileName);
            }
         }
         _temporaryFiles.Clear();
      }

      private static readonly string _basePath = AppDomain.CurrentDomain.BaseDirectory;
      private static readonly CaseInsensitiveStringSet _temporaryFiles = new CaseInsensitiveStringSet();

      private static bool _isInitialized;
      private static string _fileManagerLogPath;
      private static string _zallabexLogPath;
      private static string _icSupportToolsConfigPath;
      private static string _serialNumber;
      private static string _quareviaVersion;
      private static string _appDataPath;
      private static string _privatePath;
      private static string _installPath;
      private static string _tempPath;
   }
}
