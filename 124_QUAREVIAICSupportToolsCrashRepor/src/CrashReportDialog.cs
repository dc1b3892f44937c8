/*
 * Hosts the crash report pages in one form and moves between them. ShowStartPage builds the form,
 * subscribes to inter-task messages and runs a message loop with the start page. A Yes on that
 * page saves the suppress choice and swaps in the progress page, whose activity uploads the dumps.
 * Closing by any route tears down the messenger, cancels the active page's activity, saves the
 * suppress choice and, when the start page was still showing or the result is No, tells the
 * supervisor the report was declined. _activePageControl is the shared state that decides each of
 * these branches.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    public partial class CrashReportDialog : Form
    {
        /// <summary>
        /// Receives inter-task messages; OnClosing sets it to null after disposing it, so a
        /// repeated close skips that step.
        /// </summary>
        private ZallabexInterTaskMessenger _messenger;
        /// <summary>
        /// The page currently docked in the form. OnClosing, the suppress save and the terminate
        /// handler all branch on its type.
        /// </summary>
        private PageControl _activePageControl;

        public CrashReportDialog()
        {
            InitializeComponent();
            Icon = CrashReporterContext.Branding.Icon;

            _messenger = new ZallabexInterTaskMessenger();
        }

        public static void ShowStartPage()
        {
            CrashReportDialog dialog = new CrashReportDialog();
            dialog._messenger.QuareviaIntertaskMessageRecieved += dialog.onQuareviaIntertaskMessageReceived;
            // The start page gets no completion handler; adding null to the event leaves it
            // without one.
            dialog.switchPageControl(new StartPageControl(), null, dialog.startPageControlButtonClick);

            // Application.Run blocks on the form's message loop until the form closes, so this
            // method returns only after the dialog is gone.
            Application.Run(dialog);
        }

        private void switchPageControl(PageControl pageControl,
            EventHandler<ActivityCompletedEventArgs> activityCompletedHandler,
            EventHandler<ButtonClickEventArgs> buttonClickHandler)
        {
            SuspendLayout();
            try
            {
                // Removes the previous page, so the form holds just the new one.
                Controls.Clear();

                pageControl.Dock = DockStyle.Fill;
                pageControl.ActivityCompleted += activityCompletedHandler;
                pageControl.ButtonClick += buttonClickHandler;

                Controls.Add(pageControl);
                _activePageControl = pageControl;
            }
            finally
            {
                ResumeLayout();
            }

            // Started after ResumeLayout, so the page is attached and laid out before its work
            // begins; a page without an activity name returns at once.
            pageControl.StartActivity();
        }

        private void progressPageControlActivityCompleted(object sender, ActivityCompletedEventArgs e)
        {
            // A failed upload closes the dialog without saving the processed list.
            if (e.Error == null)
                CrashReporterContext.Supervisor.NotifyCrashReportSuccess();

            Close();
        }

        private void startPageControlButtonClick(object sender, ButtonClickEventArgs e)
        {
            // Only the start page is wired to this handler; any other sender fails the check.
            QUAREVIAUtils.VerifyNotNull(sender as StartPageControl, "Unexpected sender type.");

            switch (e.DialogResult)
            {
                case DialogResult.Yes:
                    {
                        // Saved now because the next switch replaces the start page, after which
                        // the save in OnClosing no longer finds it.
                        saveSuppressCrashReportDialogState();

                        switchPageControl(new ProgressPageControl(),
                            progressPageControlActivityCompleted,
                            progressPageControlButtonClick);
                    }
                    break;

                case DialogResult.No:
                    {
                        Close();
                    }
                    break;

                default:
                    // The start page is expected to raise only Yes or No.
                    QUAREVIAUtils.Verify(false, "Unexpected dialog result: {0}.", e.DialogResult);
                    break;
            }
        }

        private void progressPageControlButtonClick(object sender, ButtonClickEventArgs e)
        {
            // The progress page's only button is Cancel; closing cancels the upload through
            // OnClosing.
            if (e.DialogResult == DialogResult.Cancel)
            {
                Close();
            }
            else
            {
                QUAREVIAUtils.Verify(false, "Unexpected dialog result: {0}.", e.DialogResult);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // The null check keeps a second OnClosing from touching a disposed messenger.
            if (_messenger != null)
            {
                _messenger.QuareviaIntertaskMessageRecieved -= onQuareviaIntertaskMessageReceived;

                _messenger.Dispose();
                _messenger = null;
            }

            // For the progress page this waits briefly for a running upload to stop.
            if (_activePageControl != null)
                _activePageControl.CancelActivity();

            // Acts only while the start page is active, so closing from it, for example with No,
            // still keeps the checkbox choice.
            saveSuppressCrashReportDialogState();

            // Example: closing from the start page by the title bar leaves DialogResult None and
            // counts as declined; closing from the progress page with None does not.
            if (DialogResult == DialogResult.No
                || (DialogResult == DialogResult.None && _activePageControl is StartPageControl))
            {
                CrashReporterContext.Supervisor.NotifyCrashReportDeclined();
            }
        }

        private void saveSuppressCrashReportDialogState()
        {
            // Other pages carry no checkbox, so nothing is written for them.
            var startPageControl = _activePageControl as StartPageControl;
            if (startPageControl != null)
            {
                DateTime? suppressUntilDate;
                // Example: checked now, the dialog is suppressed until 30 days from now;
                // unchecked, any stored date is cleared.
                if (startPageControl.SuppressDialogCheckBox.Checked)
                    suppressUntilDate = DateTime.Now + CrashReportSupervisor.CrashReportDialogSuppressInterval;
                else
                    suppressUntilDate = null;

                ICUtil.SetSuppressCrashReportDialogUntilDate(suppressUntilDate);
            }
        }

        private void onQuareviaIntertaskMessageReceived(object sender, MessageArgs e)
        {
            // A terminate request closes the dialog unless the progress page is active.
            if (e.WParam == ZallabexInterTaskMessage.CQGPC_IT_TERMINATE
                && !(_activePageControl is ProgressPageControl))
            {
                Close();
            }
        }
    }
}
