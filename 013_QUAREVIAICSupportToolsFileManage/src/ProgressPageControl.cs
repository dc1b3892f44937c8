/*
 * A wizard page that runs a file-processing operation on a BackgroundWorker and shows its
 * progress. Subclasses supply the operation by overriding CreateFileProcessor. ProcessFiles stores
 * the parameters and starts the worker. The worker's DoWork hands the parameters to the operation,
 * ProgressChanged moves the bar, and completion raises page failure or page completion. Cancelling
 * pauses the operation while the user is asked, then requests cancellation and waits for the
 * worker to finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.FileManager.Properties;

namespace QUAREVIA.ICSupportTools.FileManager
{
   internal partial class ProgressPageControl : WizardPageControl
   {
      #region Constructors

      public ProgressPageControl()
      {
         InitializeComponent();

         VisibleControlButtons = WizardControlButtons.None;
      }

      #endregion Constructors

      #region Public Methods

      public override bool IsActivityInProgress
      {
         get { return _worker.IsBusy; }
      }

      public override bool CancelActivity()
      {
         if (IsActivityInProgress)
         {
            // Pausing holds the worker at its next pause point while the dialog is open. The pause
            // is cleared on both answers so the worker can run on and notice the cancel request.
            FileProcessor.IsPaused = true;
            var res = System.Windows.Forms.MessageBox.Show(
               Resource.CancelingOperationQuestionMessage,
               "Operation canceling",
               System.Windows.Forms.MessageBoxButtons.YesNo,
               System.Windows.Forms.MessageBoxIcon.Question);
            if (res == System.Windows.Forms.DialogResult.Yes)
            {
               FileProcessor.IsPaused = false;
               _worker.CancelAsync();
               // Blocks until the worker is idle; the limit passed is 300, five minutes expressed
               // in seconds.
               ApplicationDirector.WaitForAsyncChangeToTrue(() => !IsActivityInProgress, (int) TimeSpan.FromMinutes(5).TotalSeconds);
               return true;
            }
            FileProcessor.IsPaused = false;
            return false;
         }
         // With nothing running, the page can be left at once.
         return true;
      }

      #endregion

      #region Protected Methods

      protected LongOperation FileProcessor
      {
         get
         {
            if (_fileProcessor == null)
            {
               // Created lazily from the worker. The base factory returns null, so a page that
               // does not override it fails the check below.
               _fileProcessor = CreateFileProcessor(_worker);
            }
            _fileProcessor.VerifyNotNull("File processor not initialized.");

            return _fileProcessor;
         }
      }

      protected virtual LongOperation CreateFileProcessor(BackgroundWorker worker)
      {
         return null;
      }

      /// <summary>
      /// Main entry point for files processing.
      /// </summary>
      public virtual void ProcessFiles(object parameters)
      {
         Log.Info("Processing files {0}", parameters.ToDisplayString());
         // Stored for workerDoWork, which reads it on the worker thread.
         _parameters = parameters;

         QUAREVIAUtils.Verify(!IsActivityInProgress, "File processing is already in progress.");

         _progressBar.Value = 0;
         _worker.RunWorkerAsync();
      }

      #endregion

      #region Private Methods

      private void workerDoWork(object sender, DoWorkEventArgs e)
      {
         FileProcessor.Execute(_parameters, e);
      }

      private void workerProgressChanged(object sender, ProgressChangedEventArgs e)
      {
         _progressBar.Value = e.ProgressPercentage;
      }

      private void workerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         if (e.Error != null)
         {
            OnPageFailed(new WizardPageFailedEventArgs(e.Error));
            return;
         }

         // A cancelled run raises neither event.
         if (!e.Cancelled)
         {
            OnPageCompleted();
         }
      }

      #endregion

      #region Members

      /// <summary>
      /// List of parameters that is needed for log processing.
      /// </summary>
      private object _parameters;
      /// <summary>
      /// Class that processes log files.
      /// </summary>
      private LongOperation _fileProcessor;

      #endregion Members
   }
}
