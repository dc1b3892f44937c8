/*
 * Static helpers that turn configured path masks into file sets and dump the registered COM object
 * list to a file. Masks from the application settings are expanded through a macro interpreter,
 * and the results go into case-insensitive sets, so paths differing only in case collapse into
 * one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.FileManager.Properties;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.ICSupportTools.FileManager
{
  public static class FileManagerUtil
  {
    public static IEnumerable<string> GetZallabexLogFiles(uint logDayLimit)
    {
      var macroInterpreter = new CustExpMacroInterpreter();
      var files = new CaseInsensitiveStringSet();


       // Additional log files are added without any age check.
       files.UnionWith(
        PathUtil.GetFilesByPathsWithMask(Settings.Default.LogAdditionalFiles, macroInterpreter));
     

      foreach (string logFilePath in
        PathUtil.GetFilesByPathsWithMask(Settings.Default.LogFiles, macroInterpreter))
      {
       try
       {
        if (logDayLimit != 0)
        {
      
          // A file is dropped when its last-write date plus the limit is on or before today: with
          // a limit of 1, a file written yesterday gives today <= today and is dropped, while one
          // written today is kept.
          if (new FileInfo(logFilePath).LastWriteTime.Date.AddDays(logDayLimit) <= DateTime.Today)
          {
            continue;
          }
        }

        

        files.Add(logFilePath);
      }
       catch (Exception x)
       {
      // A file whose write time cannot be read is left out and only logged at debug level.
      Log.Debug(x, "Failed to check log file last write time: {0}.", logFilePath);
       }
      }

      return files;
    }

    public static IEnumerable<string> GetZallabexSettingFiles()
    {
      var macroInterpreter = new CustExpMacroInterpreter();
      var files = new CaseInsensitiveStringSet();

      
        files.UnionWith(
        PathUtil.GetFilesByPathsWithMask(Settings.Default.IncludedSettingFiles, macroInterpreter));  
     

      // Exclusions take priority because they are removed after all inclusions are added.
      files.ExceptWith(
        PathUtil.GetFilesByPathsWithMask(Settings.Default.ExcludedSettingFiles, macroInterpreter));

      return files;
    }

    public static void DumpRegisteredComObjectsToFile(string targetFile)
    {
      QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(targetFile, "targetFile");

      // The worker is never started, so IsBusy stays false, OnProgress skips reporting, and the
      // collection runs synchronously on the caller's thread.
      var comObjectsInfoCollector = new ComObjectsInfoCollector(new BackgroundWorker {WorkerReportsProgress = true});
      var comObjectsInfoCollectorParameters = new ComObjectsInfoCollectorParameters(targetFile);
      comObjectsInfoCollector.Execute(comObjectsInfoCollectorParameters, new DoWorkEventArgs(null));
    }
  }
}
