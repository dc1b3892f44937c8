/*
 * Imports pac files waiting in a queue directory after asking the user through a toast prompt.
 * Start runs on the calling thread: it reads an ini switch, collects general info for each *.pac
 * in the queue directory, analyzes each one, and, if any are new, starts the prompt through a
 * delegate's asynchronous call. The callback either posts importPacs to the synchronization
 * context created with the instance, or deletes the converted-pacs temporary directory. importPacs
 * imports each pac, sends per-pac and summary system messages, and deletes that directory as well.
 * The instance must therefore be built on the user interface thread that later runs the import.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.MessageBox;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.ExportImport.Import;
using QUAREVIA.ICSupportTools.ExportImport.Properties;
using QUAREVIA.Framework.UI.Branding;
using DialogResult = QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult;
using MessageBox = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBox;
using MessageBoxButtons = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxButtons;
using MessageBoxIcon = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxIcon;

#endregion

namespace QUAREVIA.ICSupportTools.ExportImport
{
    public sealed class PacQueueImporter
    {
        /// <summary>
        /// Pattern for Directory.GetFiles, which searches only the top level of the queue
        /// directory.
        /// </summary>
        const string PacsWildcard = "*.pac";
        const string ToastCaption = "Pac Updater";

        // context have to be created in a user interface thread (this is a reason why we have constructor for this context creation)
        readonly SynchronizationContext _context = new WindowsFormsSynchronizationContext();
        /// <summary>
        /// One data source serves both the analysis, on the thread that calls Start, and the
        /// import, on the context's thread.
        /// </summary>
        readonly ExportImportDataSource _dataSource = new ExportImportDataSource();

        public PacQueueImporter()
        {
            // The shared branding helper is initialized only if nothing has initialized it yet.
            // The prompt later reads FullProductName from it.
            if (!BrandingHelper.Instance.Initialized)
            {
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(), new IcSupportIniFileAccessor());
            }
        }

        public void Start()
        {
            // Stays false unless the prompt was started. It decides whether Start itself cleans up
            // the temporary directory at the end.
            bool isAnyPacExpectToBeImported = false;

            try
            {
                Log.Info("Starting pac import queue processing.");

                // With notifications turned off, nothing is prompted or imported. This early
                // return also exits before the cleanup step at the end of Start.
                if (!canDisplayNotifications())
                {
                    return;
                }

                var importPacsQueuePath = ICUtil.GetZallabexPacImportQueuePath();
                // If reading one file's info throws, the exception escapes getPacsGeneralInfo and
                // lands in the catch below, so no pac from this run is analyzed.
                var pacsGeneralInfo = getPacsGeneralInfo(importPacsQueuePath);
                if (pacsGeneralInfo.Count == 0)
                {
                    return;
                }

                var pacsAnalysisResult = analyzePacs(pacsGeneralInfo);
                if (pacsAnalysisResult.PacsForImport.Count > 0)
                {
                    // async work starts here
                    askUserForPermissionToImportPacsNowAsync(pacsAnalysisResult);
                    // Set once the prompt has only been started, not answered. From here on,
                    // cleanup belongs to the callback or to importPacs.
                    isAnyPacExpectToBeImported = true;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Pac import queue processing failed.");
            }

            // Reached only when no early return fired, meaning analysis found no new pac or
            // something threw. Example: two queued pacs that are both already loaded give an empty
            // PacsForImport, so the directory is deleted here.
            if (!isAnyPacExpectToBeImported)
            {
                DirectoryUtil.DeleteDirectorySafe(getConvertedImportPacsQueuePath()); // nothing to do with pacs in this temporary directory
            }
        }

        static bool canDisplayNotifications()
        {
            return ICUtil.GetQuareviaIniBoolValue("PacUpdater", "DisplayNotifications", true);
        }

        public static bool GetDeleteFilesAfterImportQuareviaIniParameter()
        {
            return ICUtil.GetQuareviaIniBoolValue("PacUpdater", "DeleteFilesAfterImport", true);
        }

        ICollection<DIOPacGeneralInfo> getPacsGeneralInfo(string pacsDirectoryPath)
        {
            var pacsGeneralInfo = new List<DIOPacGeneralInfo>();

            foreach (var pacFile in Directory.GetFiles(pacsDirectoryPath, PacsWildcard))
            {
                pacsGeneralInfo.Add(_dataSource.GetImportPacGeneralInfo(pacFile));
            }

            return pacsGeneralInfo;
        }

        PacsAnalysisResult analyzePacs(IEnumerable<DIOPacGeneralInfo> pacsInfo)
        {
            var pacsAnalysisResult = new PacsAnalysisResult();

            foreach (var pacInfo in pacsInfo)
            {
                try
                {
                    Log.Info("Analyzing pac: {0}.", pacInfo.FilePath);
                    // A pac whose analysis throws is logged and left out of the batch, and the
                    // loop goes on with the remaining pacs.
                    var pacAnalysisResult = analyzePac(pacInfo);

                    // Pacs that are already loaded are dropped here and never reach the prompt or
                    // the import, whatever their other flags say.
                    if (!pacAnalysisResult.IsNew)
                    {
                        Log.Info("Pac is not new. Skipping.");
                        continue;
                    }

                    pacsAnalysisResult.PacsForImport.Add(pacAnalysisResult);
                    // The batch flags are ORed, so a single pac with running components is enough
                    // to add the warning to the prompt.
                    pacsAnalysisResult.AnyPacsWithComponentsInUse |= pacAnalysisResult.HasComponentsInUse;
                    pacsAnalysisResult.AnyPacsWithTradingSystemsIsUse |= pacAnalysisResult.HasTradingSystemsIsUse;

                    if (pacAnalysisResult.HasComponentsInUse)
                    {
                        Log.Info("Components in use detected.");
                    }
                    if (pacAnalysisResult.HasTradingSystemsIsUse)
                    {
                        Log.Info("Trading systems in use detected.");
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Failed to analyze pac: {0}.", pacInfo.FilePath);
                }
            }

            return pacsAnalysisResult;
        }

        PacAnalysisResult analyzePac(DIOPacGeneralInfo pacInfo)
        {
            var pacAnalysisResult = new PacAnalysisResult(pacInfo);
            // Only pacs that are not already loaded count as new. For loaded pacs, every other
            // flag keeps its default of false.
            if (!pacInfo.IsAlreadyLoaded)
            {
                pacAnalysisResult.IsNew = true;
                // Invalid or passworded pacs are still marked new and queued, but their contents
                // are not inspected. importPacs rejects them later with a system message.
                if (pacInfo.IsValid && !pacInfo.IsPassworded)
                {
                    // Any missing dependency marks the pac as blocked, and the running-component
                    // check below is then skipped.
                    pacAnalysisResult.HasMissingDependentComponents = _dataSource.GetImportPacMissingDependentComponents(pacInfo.FilePath).Count > 0;
                    if (!pacAnalysisResult.HasMissingDependentComponents)
                    {
                        var componentsIds = new List<Guid>();
                        foreach (var componentDataItem in _dataSource.GetImportPacComponents(pacInfo.FilePath))
                        {
                            componentsIds.Add(componentDataItem.Id);
                        }

                        // Asks which of the pac's component ids are currently running. Example:
                        // for ids A, B and C where only B is running, one item comes back and
                        // HasComponentsInUse becomes true.
                        var runningComponents = _dataSource.GetRunningComponents(componentsIds);
                        pacAnalysisResult.HasComponentsInUse = runningComponents.Count > 0;

                        // Stops at the first running component whose usage kind is TradingSystem.
                        foreach (var componentDataItem in runningComponents)
                        {
                            if (componentDataItem.Info.UsageKind == DIOComponentUsageKind.TradingSystem)
                            {
                                pacAnalysisResult.HasTradingSystemsIsUse = true;
                                break;
                            }
                        }
                    }
                }
            }

            return pacAnalysisResult;
        }

        void askUserForPermissionToImportPacsNowAsync(PacsAnalysisResult pacsAnalysisResult)
        {
            AskUserForPermissionToImportPacsNow task = askUserForPermissionToImportPacsNow; // need to hold this variable to have correct Beginning/Ending behavior of asynchronous call
            // BeginInvoke runs the prompt on a thread-pool thread, so Start returns without
            // waiting. The analysis result is passed both as the argument and as the async state
            // that the callback reads back.
            task.BeginInvoke(pacsAnalysisResult, askUserForPermissionToImportPacsNowAsyncCallback, pacsAnalysisResult);
        }

        static bool askUserForPermissionToImportPacsNow(PacsAnalysisResult pacsAnalysisResult)
        {
            // Builds the prompt from resource strings in this order: the base text, the
            // components-in-use warning, the trading-systems warning (added only inside the
            // components-in-use branch), and finally the product-name line.
            var promptMessage = new StringBuilder(Resources.PacQueueImportPromptMessage);

            if (pacsAnalysisResult.AnyPacsWithComponentsInUse)
            {
                promptMessage.AppendLine().AppendLine().Append(Resources.PacQueueImportComponentsInUseMessage);
                if (pacsAnalysisResult.AnyPacsWithTradingSystemsIsUse)
                {
                    promptMessage.AppendLine().AppendLine().Append(Resources.PacQueueImportTradingSystemsInUseMessage);
                }
            }

            promptMessage.AppendLine().AppendLine().Append(String.Format(Resources.PacQueueImportNextStartMessageFormat,
                BrandingHelper.Instance.FullProductName));

            // Only a Yes answer grants permission; any other result means no import. A one-minute
            // TimeSpan is handed to ShowToast along with the message.
            return MessageBox.ShowToast(promptMessage.ToString(), ToastCaption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, TimeSpan.FromMinutes(1)) == DialogResult.Yes;
        }

        // delegate used in askUserForPermissionToImportPacsNowAsync method to call delegate asynchronously
        delegate bool AskUserForPermissionToImportPacsNow(PacsAnalysisResult pacsAnalysisResult);

        void askUserForPermissionToImportPacsNowAsyncCallback(IAsyncResult asyncResult)
        {
            // Runs on the thread that finished the asynchronous call. EndInvoke, called on the
            // delegate recovered from AsyncResult.AsyncDelegate, returns the prompt's answer and
            // rethrows any exception the prompt raised.
            if (((AskUserForPermissionToImportPacsNow)((AsyncResult)asyncResult).AsyncDelegate).EndInvoke(asyncResult))
            {
                var pacsAnalysisResult = (PacsAnalysisResult)asyncResult.AsyncState;
                // Post queues the import on the user-interface context instead of running it on
                // this thread. No state object is passed because the lambda captures the batch.
                _context.Post(obj => importPacs(pacsAnalysisResult.PacsForImport), null);
            }
            else
            {
                // After a refusal, the queued pac files stay where they are; only the converted
                // temporary directory is deleted.
                DirectoryUtil.DeleteDirectorySafe(getConvertedImportPacsQueuePath()); // nothing to do with pacs in this temporary directory
            }
        }

        void importPacs(IEnumerable<PacAnalysisResult> pacAnalysisResults)
        {
            var importedPacNames = new List<string>();
            var failedPacNames = new List<string>();

            Log.Info("Starting pacs import.");

            // Each pac is checked and imported on its own. Any rejection or exception adds its
            // name to failedPacNames, and the loop moves on to the next pac.
            foreach (var pacAnalysisResult in pacAnalysisResults)
            {
                Log.Info("Importing pac: {0}.", pacAnalysisResult.PacGeneralInfo.FilePath);

                try
                {
                    // The checks run in a fixed order: invalid, then passworded, then missing
                    // dependencies. The first one that matches decides which system message is
                    // sent for that pac.
                    if (!pacAnalysisResult.PacGeneralInfo.IsValid)
                    {
                        // This branch records the file name without its extension, while the other
                        // failure branches record the pac's Name.
                        failedPacNames.Add(Path.GetFileNameWithoutExtension(pacAnalysisResult.PacGeneralInfo.FilePath));
                        Log.Warn("Pac is not valid. Skipping.");
                        _dataSource.SendSystemMessage(Resources.PacQueueImportInvalidPacMessageFormat, pacAnalysisResult.PacGeneralInfo.FilePath);
                        continue;
                    }

                    if (pacAnalysisResult.PacGeneralInfo.IsPassworded)
                    {
                        failedPacNames.Add(pacAnalysisResult.PacGeneralInfo.Name);
                        Log.Warn("Pac is passworded. Skipping.");
                        _dataSource.SendSystemMessage(Resources.PacQueueImportPasswordRequiredMessageFormat, pacAnalysisResult.PacGeneralInfo.FilePath);
                        continue;
                    }

                    if (pacAnalysisResult.HasMissingDependentComponents)
                    {
                        failedPacNames.Add(pacAnalysisResult.PacGeneralInfo.Name);
                        Log.Warn("Pac has missing dependent components. Skipping.");
                        _dataSource.SendSystemMessage(Resources.PacQueueImportDependentComponentsMessageFormat, pacAnalysisResult.PacGeneralInfo.FilePath);
                        continue;
                    }

                    // An empty password is passed here because passworded pacs were already
                    // rejected above.
                    var result = _dataSource.ImportPac(pacAnalysisResult.PacGeneralInfo, string.Empty);
                    if (!result.Success)
                    {
                        failedPacNames.Add(pacAnalysisResult.PacGeneralInfo.Name);
                        Log.Warn(result.ErrorMessage);
                        _dataSource.SendSystemMessage(Resources.PacQueueImportFailedMessageFormat, pacAnalysisResult.PacGeneralInfo.FilePath);
                        continue;
                    }

                    // Old versions are removed only after a successful import, looked up by the
                    // pac's name.
                    _dataSource.RemoveOldPacVersions(pacAnalysisResult.PacGeneralInfo.Name);

                    // The source file is deleted only when the DeleteFilesAfterImport setting
                    // allows it; otherwise it stays in the queue directory.
                    if (GetDeleteFilesAfterImportQuareviaIniParameter())
                    {
                        DirectoryUtil.DeleteFileSafe(pacAnalysisResult.PacGeneralInfo.FilePath);
                    }

                    importedPacNames.Add(pacAnalysisResult.PacGeneralInfo.Name);
                    Log.Info("Pac import complete.");
                }
                catch (Exception e)
                {
                    failedPacNames.Add(pacAnalysisResult.PacGeneralInfo.Name);
                    Log.Error(e, "Pac import failed.");
                    _dataSource.SendSystemMessage(Resources.PacQueueImportFailedMessageFormat, pacAnalysisResult.PacGeneralInfo.FilePath);
                }
            }

            // The summary always begins with the completion text. Example: if A and B are imported
            // and C fails, a succeeded line listing "A, B" and a failed line listing "C" follow
            // it.
            var messageToSend = new StringBuilder(Resources.PacQueueImportCompleteMessage);

            if (importedPacNames.Count > 0)
            {
                messageToSend.AppendLine().AppendFormat(Resources.PacQueueImportSucceededMessageFormat, string.Join(", ", importedPacNames.ToArray()));
            }
            if (failedPacNames.Count > 0)
            {
                messageToSend.AppendLine().AppendFormat(Resources.PacQueueImportFailedMessageFormat, string.Join(", ", failedPacNames.ToArray()));
            }

            _dataSource.SendSystemMessage(messageToSend.ToString());

            DirectoryUtil.DeleteDirectorySafe(getConvertedImportPacsQueuePath()); // everything is done here - delete temporary directory
        }

        string getConvertedImportPacsQueuePath()
        {
            // Every cleanup in this class targets this directory. The queue directory that Start
            // reads is never deleted here.
            return Path.Combine(ICUtil.GetZallabexTempPath(), "ConvertedImportPacsQueue");
        }
    }
}
