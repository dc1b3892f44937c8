/*
 * Writes a text report of the in-process server files registered for COM classes. It walks every
 * subkey of HKEY_CLASSES_ROOT\CLSID and reads the default value of each class's InProcserver32
 * subkey. For each one it writes either the resolved file path or a not-found or error line to the
 * target file. Pause and stop are checked before each class, and progress is reported as the share
 * of classes processed.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;

namespace QUAREVIA.ICSupportTools.FileManager
{
    // The ComObjectsInfoCollector class is used to export the COM objects information.
    internal class ComObjectsInfoCollector : LongOperation
    {
        public ComObjectsInfoCollector(BackgroundWorker worker, Range<int> progressRange) : base(worker, progressRange)
        {
        }

        public ComObjectsInfoCollector(BackgroundWorker worker) : base(worker)
        {
        }

        protected override void ExecuteInternal(object parameters,
            DoWorkEventArgs doWorkEventArgs)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(parameters, nameof(parameters));
            QUAREVIAUtils.VerifyArgument(
                typeof(ComObjectsInfoCollectorParameters).IsAssignableFrom(
                    parameters.GetType()),
                "parameters must be of '{0}' type.",
                typeof(ComObjectsInfoCollectorParameters));
            QUAREVIAUtils.VerifyArgumentNotNull(doWorkEventArgs, nameof(doWorkEventArgs));

            var comInfoParameters = (ComObjectsInfoCollectorParameters)parameters;

            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(comInfoParameters.TargetFullFileName, "targetFile");

            try
            {
                // The target file is created or overwritten and lines are written as the loop
                // runs, so a cancelled run leaves a partial list.
                using (StreamWriter targetFile = File.CreateText(comInfoParameters.TargetFullFileName))
                {
                    using (var classesRegKey = Registry.ClassesRoot.OpenSubKey("CLSID"))
                    {
                        // A missing CLSID key leaves an empty report and no error.
                        if (classesRegKey != null)
                        {
                            var objectNamesArray = classesRegKey.GetSubKeyNames();
                            for (var objectNameIndex = 0; objectNameIndex < objectNamesArray.Length; objectNameIndex++)
                            {
                                WaitWhilePaused();
                                // A stop request marks the background work as cancelled and ends
                                // the loop before the next class is read.
                                if (this.IsStopRequested)
                                {
                                    doWorkEventArgs.Cancel = true;
                                    break;
                                }

                                var oneObjName = objectNamesArray[objectNameIndex];
                                try
                                {
                                    using (var objectRegKey = classesRegKey.OpenSubKey(oneObjName + @"\InProcserver32"))
                                    {
                                        if (objectRegKey != null)
                                        {
                                            // The unnamed (default) value holds the server path;
                                            // classes without the subkey and non-string values are
                                            // skipped with nothing written.
                                            var filePath = objectRegKey.GetValue(null) as string;
                                            if (filePath != null)
                                            {
                                                // Quotes are removed and variables such as
                                                // %SystemRoot% are expanded before the existence
                                                // check.
                                                filePath = filePath.StripQuotes();
                                                if (!string.IsNullOrEmpty(filePath))
                                                {
                                                    filePath = Environment.ExpandEnvironmentVariables(filePath);

                                                    if (new FileInfo(filePath).Exists)
                                                    {
                                                        targetFile.WriteLine(filePath);
                                                    }
                                                    else
                                                    {
                                                        // The line carries the registry key's name and the
                                                        // path; the format's trailing line break plus
                                                        // WriteLine's own leaves a blank line after the
                                                        // entry.
                                                        targetFile.WriteLine("{0} -- Target file {1} not found\r\n", objectRegKey, filePath);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An error for one class is written into the report, and the
                                    // loop goes on with the next class.
                                    targetFile.WriteLine("{0} -- Processing error: {1}\r\n", oneObjName, ex.Message);
                                }

                                if (!this.IsStopRequested)
                                {
                                    if (objectNamesArray.Length != 0)
                                    {
                                        // Share of classes done: with 400 classes, after the 100th
                                        // it is 100 * 100 / 400 = 25.
                                        var percent = 100 * (objectNameIndex + 1) / objectNamesArray.Length;
                                        OnProgress(percent);
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Failures creating the file or opening the registry are only logged; the
                // operation then ends without being marked cancelled.
                Log.Error(e, "Failed to collect com objects information.");
            }
        }

    }
}
