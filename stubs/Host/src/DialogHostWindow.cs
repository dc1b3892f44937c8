// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// window a dialog component (part 027's wizards) is shown over, and which shows the pages the dialog
// has the host open.

using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's window with the command that shows a dialog component modally over it (as the
    /// host's menu does); once shown, the window shows the dialog at once. Each opening shows a
    /// dialog component created for it, disposed once closed. It lists how the dialog was closed
    /// and the pages opened in the host meanwhile.
    /// </summary>
    public sealed class DialogHostWindow : Form
    {
        private readonly string _componentName;
        private readonly Func<IDialogBaseAx> _createDialog;
        private IDialogBaseAx _dialog;
        private readonly HostDIOFacade _store;
        private readonly Button _showButton;
        private readonly ListBox _events;

        /// <summary>
        /// Creates the window of a created dialog component, shown at the first opening, over the
        /// host's store of pages; <paramref name="createDialog"/> creates the component anew for
        /// each later opening.
        /// </summary>
        internal DialogHostWindow(string componentName, IDialogBaseAx dialog, Func<IDialogBaseAx> createDialog, HostDIOFacade store)
        {
            _componentName = componentName;
            _dialog = QUAREVIAUtils.EnsureArgumentNotNull(dialog, "dialog");
            _createDialog = QUAREVIAUtils.EnsureArgumentNotNull(createDialog, "createDialog");
            _store = QUAREVIAUtils.EnsureArgumentNotNull(store, "store");

            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            ClientSize = new Size(480, 240);
            _showButton = new Button { Text = componentName + "...", Location = new Point(12, 12), Size = new Size(220, 26) };
            _showButton.Click += (sender, e) => ShowDialogComponent();
            _events = new ListBox { Location = new Point(12, 50), Size = new Size(456, 178), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, IntegralHeight = false };
            Controls.AddRange(new Control[] { _showButton, _events });

            _store.PageOpened += onPageOpened;
        }

        /// <summary>How the dialog was last closed (none before).</summary>
        public DialogResult? LastResult { get; private set; }

        /// <summary>
        /// Shows a new dialog component modally over this window, notes how it was closed and
        /// disposes it.
        /// </summary>
        public DialogResult ShowDialogComponent()
        {
            IDialogBaseAx dialog = _dialog ?? _createDialog();
            _dialog = null;
            DialogResult result;
            try
            {
                result = (DialogResult)dialog.ShowDialog(Handle);
            }
            finally
            {
                dispose(dialog);
            }

            LastResult = result;
            _events.Items.Add(string.Format("{0} closed: {1}", _componentName, result));
            return result;
        }

        /// <inheritdoc />
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            BeginInvoke(new Func<DialogResult>(ShowDialogComponent));
        }

        /// <inheritdoc />
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _store.PageOpened -= onPageOpened;
            dispose(_dialog);
            _dialog = null;
            base.OnFormClosed(e);
        }

        private static void dispose(IDialogBaseAx dialog)
        {
            var disposable = dialog as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        private void onPageOpened(object sender, PageOpenedEventArgs e)
        {
            _events.Items.Add(string.Format("Page opened: {0} {1:B}", e.PageName, e.PageId));
        }
    }
}
