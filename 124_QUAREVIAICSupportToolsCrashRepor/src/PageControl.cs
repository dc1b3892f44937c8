/*
 * Base for the dialog's pages: it turns a button's DialogResult into a ButtonClick event and lets
 * a subclass report completion through ActivityCompleted. StartActivity and CancelActivity log and
 * call the subclass hooks only when ActivityName is non-null, so a page that keeps the null
 * default has no activity.
 */
using System;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using Button = QUAREVIA.Framework.UI.Controls.Button.Button;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    public partial class PageControl : UserControl
    {
        public PageControl()
        {
            InitializeComponent();
        }

        protected virtual string ActivityName
        {
            // Null opts the page out of StartActivity and CancelActivity.
            get { return null; }
        }

        public event EventHandler<ActivityCompletedEventArgs> ActivityCompleted;

        public event EventHandler<ButtonClickEventArgs> ButtonClick;

        internal void StartActivity()
        {
            if (ActivityName == null)
                return;

            Log.Info("Starting '{0}'...", ActivityName);
            StartActivityInternal();
        }

        internal void CancelActivity()
        {
            if (ActivityName == null)
                return;

            Log.Info("Canceling '{0}'...", ActivityName);
            CancelActivityInternal();
        }

        protected virtual void StartActivityInternal()
        {
        }

        protected virtual void CancelActivityInternal()
        {
        }

        protected void HandleButtonClick(object sender, EventArgs e)
        {
            // Senders that are not the framework Button aliased above fail the check.
            var senderButton = sender as Button;
            QUAREVIAUtils.VerifyNotNull(senderButton, "Sender is not a Button.");
            OnButtonClick(new ButtonClickEventArgs(senderButton.DialogResult));
        }

        protected virtual void OnActivityCompleted(ActivityCompletedEventArgs e)
        {
            EventsHelper.InvokeEventHandler(ActivityCompleted, this, e);
        }

        protected virtual void OnButtonClick(ButtonClickEventArgs e)
        {
            EventsHelper.InvokeEventHandler(ButtonClick, this, e);
        }
    }
}
