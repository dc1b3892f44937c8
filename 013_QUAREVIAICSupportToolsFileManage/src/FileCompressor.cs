/*
 * Builds a zip archive from two lists of files on a background worker. Log files go in first, then
 * setting files, with one archive update per file. Gzip files are unpacked into memory and stored
 * under their name without the .gz suffix; other files are stored as they are. Entry names are
 * made relative to a root directory when the file lies under it. A text report of added and
 * skipped files is built up and written into the archive as the last entry. Progress is reported
 * as the share of bytes processed, and a stop request cancels the work and deletes the partial
 * archive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using static QUAREVIA.Framework.Core.Utility.Zipper;
using QUAREVIA.Framework.Domain.Data;
using ICSharpCode.SharpZipLib.Zip;
using ZipFile = ICSharpCode.SharpZipLib.Zip.ZipFile;

namespace QUAREVIA.ICSupportTools.FileManager
{
   internal sealed class FileCompressor : LongOperation
   {
      public FileCompressor(BackgroundWorker worker, Range<int> progressRange)
         : base(worker, progressRange)
      {
      }

      public FileCompressor(BackgroundWorker worker)
         : base(worker)
      {
      }

      protected override void ExecuteInternal(object parameters, DoWorkEventArgs doWorkEventArgs)
      {
         parameters.VerifyArgumentNotNull("parameters");
         parameters.VerifyArgument(typeof (FileCompressionParameters).IsAssignableFrom(parameters.GetType()), "parameters must be of '{0}' type.", typeof (FileCompressionParameters));
         doWorkEventArgs.VerifyArgumentNotNull("doWorkEventArgs");

         var parametersData = (FileCompressionParameters) parameters;

         // Any earlier archive at the path is removed first; File.Delete does not throw when the
         // file is absent, so a first run goes ahead.
         File.Delete(parametersData.ZipFilePath);
         using (var stream = new FileStream(parametersData.ZipFilePath, FileMode.Create))
         using (var zipFile = ZipFile.Create(stream))
         {
            var entryFactory = (ZipEntryFactory) zipFile.EntryFactory;
            // The Fixed time setting makes each new entry take FixedDateTime, which is set per
            // file below to the source's last write time, so entries keep their original
            // timestamps.
            entryFactory.Setting = ZipEntryFactory.TimeSetting.Fixed;

            // Total bytes drive the percentage; files whose size cannot be read count as zero
            // here.
            var totalSize = getTotalFilesSize(parametersData.LogFilesToAdd) + getTotalFilesSize(parametersData.SettingFilesToAdd);
            var currentSize = 0L;

            var report = new StringBuilder();
            var logFileEnumerator = parametersData.LogFilesToAdd.GetEnumerator();
            var settingsFileEnumerator = parametersData.SettingFilesToAdd.GetEnumerator();
            // Each pass handles one file. It honours pause and stop first, then takes the next log
            // file, or a setting file once the log list is used up, and ends when both lists are
            // used up.
            while (true)
            {
               WaitWhilePaused();
               if (IsStopRequested)
               {
                  doWorkEventArgs.Cancel = true;
                  break;
               }

               // Declared outside the try so the finally block can add whatever size was read,
               // including for a file that failed after its length was known.
               var fileSize = 0L;
               var sourceFileEnumerator = logFileEnumerator.MoveNext() ? logFileEnumerator : (settingsFileEnumerator.MoveNext() ? settingsFileEnumerator : null);
               if (sourceFileEnumerator == null)
               {
                  break;
               }

               var fileName = Path.GetFullPath(sourceFileEnumerator.Current);

               try
               {
                  var fileInfo = new FileInfo(fileName);
                  fileSize = fileInfo.Length;
                  using (var fsds = new FileStreamDataSource(fileInfo))
                  {
                     // The entry name drops the root prefix, compared case-insensitively; for
                     // example root C:\Logs and file C:\Logs\app\a.txt give \app\a.txt, while a
                     // file outside the root keeps its full path.
                     var zipFileName = fileName.StartsWith(parametersData.RootDirectory, StringComparison.InvariantCultureIgnoreCase) ? fileName.Substring(parametersData.RootDirectory.Length) : fileName;
                     entryFactory.FixedDateTime = File.GetLastWriteTime(fileName);

                     // Every file gets its own Begin/CommitUpdate pair, so a failure aborts only
                     // that file's update and earlier entries stay committed.
                     zipFile.BeginUpdate();
                     if (fileInfo.Extension == ".gz")
                     {
                        // Both names lose the three-character .gz suffix, so \app\a.log.gz becomes
                        // \app\a.log and the report shows the trimmed path; the extension check
                        // above is case-sensitive.
                        zipFileName = zipFileName.Substring(0, zipFileName.Length - 3);
                        fileName = fileName.Substring(0, fileName.Length - 3);
                        using (var gzDataSource = new GZipStream(fsds.GetDataSource().GetSource(), CompressionMode.Decompress))
                        {
                           // The whole decompressed content is buffered in memory and rewound so
                           // the archive reads it from the start.
                           var unpackedStream = new MemoryStream();
                           gzDataSource.CopyTo(unpackedStream);
                           unpackedStream.Position = 0;
                           zipFile.Add(new StreamDataSource(unpackedStream), zipFileName);
                        }
                     }
                     else
                     {
                        zipFile.Add(new StreamDataSource(fsds.GetDataSource().GetSource()), zipFileName);
                     }

                     zipFile.CommitUpdate();
                     report.AppendFormat("{0} : Added", fileName).AppendLine();
                  }

                  WaitWhilePaused();
               }
               catch (Exception e)
               {
                  // Failures are not rethrown: the file is marked Skipped with the exception
                  // message, and any pending update is aborted so the next file can begin a new
                  // one.
                  Log.Debug(e, "Failed to add file to zip archive: {0}.", fileName);
                  report.AppendFormat("{0} : Skipped [{1}]", fileName, e.Message).AppendLine();
                  if (zipFile.IsUpdating)
                  {
                     zipFile.AbortUpdate();
                  }
               }
               finally
               {
                  // Skipped when stopping or when totalSize is zero, which also avoids dividing by
                  // zero. Example: totalSize 400 and files of 100 and 300 bytes report 25 then
                  // 100. The cap at 100 holds when lengths read while adding exceed those summed
                  // at the start.
                  if (!IsStopRequested && (totalSize != 0))
                  {
                     currentSize += fileSize;
                     var progressValue = Math.Min((int) ((100*currentSize)/totalSize), 100);
                     OnProgress(progressValue);
                  }
               }
            }
            // The report entry is written only for a finished run; a stopped run's archive is
            // deleted below, after the using blocks have closed it.
            if (!IsStopRequested)
            {
               AddReportToArchive(zipFile, report, REPORT_FILE_NAME);
            }
         }

         if (IsStopRequested)
         {
            File.Delete(parametersData.ZipFilePath);
         }
      }

      /// <summary>
      /// Adds the report text as one entry in its own update, encoded with the system default code
      /// page; failures are logged as warnings and swallowed, and the update is aborted.
      /// </summary>
      internal static void AddReportToArchive(ZipFile zipFile, StringBuilder report, string reportFileName)
      {
         zipFile.VerifyArgumentNotNull("zipFile");
         report.VerifyArgumentNotNull("report");
         reportFileName.VerifyArgumentNotNullOrEmpty("reportFileName");

         try
         {
            using (Stream stream = new MemoryStream(System.Text.Encoding.Default.GetBytes(report.ToString())))
            {
               zipFile.BeginUpdate();
               zipFile.Add(new StreamDataSource(stream), reportFileName);
               zipFile.CommitUpdate();
            }
         }
         catch (Exception e)
         {
            Log.Warn(e, "Failed to add file to zip archive: {0}.", reportFileName);
            if (zipFile.IsUpdating)
            {
               zipFile.AbortUpdate();
            }
         }
      }

      /// <summary>
      /// Sums file lengths, logging and skipping any file that cannot be read; an empty sequence
      /// gives 0.
      /// </summary>
      private static long getTotalFilesSize(IEnumerable<string> files)
      {
         files.VerifyArgumentNotNull("files");

         var res = 0L;
         foreach (var f in files)
         {
            try
            {
               res += new FileInfo(f).Length;
            }
            catch (Exception e)
            {
               Log.Debug(e, "Failed to get size of file '{0}'.", f);
            }
         }

         return res;
      }

      private const string REPORT_FILE_NAME = "_FileList_.txt";
   }

   /// <summary>
   /// Input for FileCompressor: both paths must be non-empty and both file sequences non-null,
   /// which the constructor checks.
   /// </summary>
   internal sealed class FileCompressionParameters
   {
      public FileCompressionParameters(string zipFilePath, string rootDirectory, IEnumerable<string> logFilesToAdd, IEnumerable<string> settingFilesToAdd)
      {
         _zipFilePath = zipFilePath.EnsureArgumentNotNullOrEmpty("zipFilePath");
         _rootDirectory = rootDirectory.EnsureArgumentNotNullOrEmpty("rootDirectory");
         _logFilesToAdd = logFilesToAdd.EnsureArgumentNotNull("logFilesToAdd");
         _settingFilesToAdd = settingFilesToAdd.EnsureArgumentNotNull("settingFilesToAdd");
      }

      public string ZipFilePath
      {
         get { return _zipFilePath; }
      }

      public string RootDirectory
      {
         get { return _rootDirectory; }
      }

      public IEnumerable<string> LogFilesToAdd
      {
         get { return _logFilesToAdd; }
      }

      public IEnumerable<string> SettingFilesToAdd
      {
         get { return _settingFilesToAdd; }
      }

      public override string ToString()
      {
         return string.Format("ZipFilePath:{0},RootDirectory:{1},LogFilesToAdd:{2},SettingFilesToAdd:{3}", ZipFilePath, RootDirectory, LogFilesToAdd.ToDisplayString(), SettingFilesToAdd.ToDisplayString());
      }

      private readonly string _zipFilePath;
      private readonly string _rootDirectory;
      private readonly IEnumerable<string> _logFilesToAdd;
      private readonly IEnumerable<string> _settingFilesToAdd;
   }
}
