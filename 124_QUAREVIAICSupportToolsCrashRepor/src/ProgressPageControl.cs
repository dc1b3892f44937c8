/*
 * Runs the crash report operation on the designer's BackgroundWorker and shows its progress.
 * StartActivity starts the worker, whose DoWork executes the operation. Progress reports drive the
 * bar and StepStarted rewrites the message. Completion raises ActivityCompleted for success or
 * error but not for cancellation.
 */
using System;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    public partial class ProgressPageControl : PageControl
    {
        private static readonly TimeSpan CancelActivityTimeout = TimeSpan.FromSeconds(5);

        private readonly CrashReportOperation _crashReportOperation;

        public ProgressPageControl()
        {
            InitializeComponent();
            _cancelButton.Click += HandleButtonClick;

            _crashReportOperation = new CrashReportOperation(_worker);
            _crashReportOperation.StepStarted += crashReportOperationStepStarted;
        }

        protected override string ActivityName
        {
            get { return "Crash Reporting"; }
        }

        protected override void StartActivityInternal()
        {
            // RunWorkerAsync throws on a busy worker, so a second start is ignored.
            if (!_worker.IsBusy)
                _worker.RunWorkerAsync();
        }

        protected override void CancelActivityInternal()
        {
            if (_worker.IsBusy)
            {
                _worker.CancelAsync();
                // Waits for the worker to stop, passing the timeout as whole seconds (5).
                ApplicationDirector.WaitForAsyncChangeToTrue(() => !_worker.IsBusy, (int)CancelActivityTimeout.TotalSeconds);
            }
        }

        private void workerDoWork(object sender, DoWorkEventArgs e)
        {
            _crashReportOperation.Execute(null, e);
        }

        private void workerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _progressBar.Value = e.ProgressPercentage;
        }

        private void workerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Error(e.Error, "'{0}' failed.", ActivityName);

                OnActivityCompleted(new ActivityCompletedEventArgs(e.Error));
            }
            else if (e.Cancelled)
            {
                Log.Info("'{0}' canceled.", ActivityName);
            }
            else
            {
                Log.Info("'{0}' completed.", ActivityName);

                OnActivityCompleted(new ActivityCompletedEventArgs(null));
            }
        }

        private void crashReportOperationStepStarted(object sender, StepStartedEventArgs e)
        {
            // Example: a single step leaves the part empty; with three steps, the second step
            // fills the part format with 2 and 3.
            string part = e.TotalSteps == 1
                ? string.Empty
                : string.Format(Properties.Resource.ReportingCrashesPartFormat, e.CurrentStep, e.TotalSteps);

            string message = string.Format(Properties.Resource.ReportingCrashesFormat, part);

            // StepStarted is raised on the worker thread, so the label is set through Invoke on
            // the UI thread.
            _messageLabelControl.Invoke(new Action(() => { _messageLabelControl.Text = message; }));
        }
    }
}
