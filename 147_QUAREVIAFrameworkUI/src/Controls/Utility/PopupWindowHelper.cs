using System;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Shows a form as a popup of another control and closes it the way a drop-down closes: a
    /// click outside the popup, the application losing focus or Escape ask the subscribers of
    /// <see cref="PopupCanceling"/> first, and may be vetoed; <see cref="ClosePopup"/> closes
    /// without asking. While the popup is shown, mouse moves over the rest of the application are
    /// swallowed unless <see cref="ToFilterMouseMoveMessages"/> is turned off (as while dragging
    /// from the popup). The form is only hidden on close; its owner disposes it.
    /// </summary>
    public sealed class PopupWindowHelper : IMessageFilter, IDisposable
    {
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int WM_NCRBUTTONDOWN = 0x00A4;
        private const int WM_NCMBUTTONDOWN = 0x00A7;

        private Form _form;
        private bool _isClosing;

        /// <summary>
        /// Creates a helper with no popup shown; mouse moves outside a popup will be filtered.
        /// </summary>
        public PopupWindowHelper()
        {
            ToFilterMouseMoveMessages = true;
        }

        /// <summary>
        /// Raised before the popup closes because of a click outside it, the application losing
        /// focus or Escape; setting Cancel keeps it open.
        /// </summary>
        public event ToolStripDropDownClosingEventHandler PopupCanceling;

        /// <summary>
        /// Raised after the popup has closed, with the reason.
        /// </summary>
        public event ToolStripDropDownClosedEventHandler PopupClosed;

        /// <summary>
        /// Gets whether a popup is shown.
        /// </summary>
        public bool IsPopupShown
        {
            get { return _form != null; }
        }

        /// <summary>
        /// Gets or sets whether mouse moves over the application outside the popup are swallowed
        /// while it is shown.
        /// </summary>
        public bool ToFilterMouseMoveMessages { get; set; }

        /// <summary>
        /// Shows <paramref name="form"/> at the screen point <paramref name="location"/>, owned by
        /// the form of <paramref name="owner"/>. A popup already shown is closed first.
        /// </summary>
        public void ShowPopup(Control owner, Form form, System.Drawing.Point location)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(owner, "owner");
            QUAREVIAUtils.VerifyArgumentNotNull(form, "form");

            ClosePopup();

            _form = form;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = location;
            form.ShowInTaskbar = false;
            form.KeyPreview = true;
            form.KeyDown += formKeyDown;
            form.Deactivate += formDeactivate;
            form.FormClosed += formClosed;
            Application.AddMessageFilter(this);

            Form ownerForm = owner.FindForm();
            if (ownerForm != null)
            {
                form.Show(ownerForm);
            }
            else
            {
                form.Show();
            }
        }

        /// <summary>
        /// Closes the popup without asking <see cref="PopupCanceling"/>.
        /// </summary>
        public void ClosePopup()
        {
            close(ToolStripDropDownCloseReason.CloseCalled);
        }

        /// <summary>
        /// Closes a popup still shown and stops watching the application's messages.
        /// </summary>
        public void Dispose()
        {
            ClosePopup();
            PopupCanceling = null;
            PopupClosed = null;
        }

        /// <summary>
        /// Watches the application's mouse messages while the popup is shown.
        /// </summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            if (_form == null || isInPopup(m.HWnd))
            {
                return false;
            }

            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    return ToFilterMouseMoveMessages;

                case WM_LBUTTONDOWN:
                case WM_RBUTTONDOWN:
                case WM_MBUTTONDOWN:
                case WM_NCLBUTTONDOWN:
                case WM_NCRBUTTONDOWN:
                case WM_NCMBUTTONDOWN:
                    requestClose(ToolStripDropDownCloseReason.AppClicked);
                    return false;

                default:
                    return false;
            }
        }

        private bool isInPopup(IntPtr hwnd)
        {
            Control control = Control.FromChildHandle(hwnd);
            return control != null && (control == _form || control.FindForm() == _form);
        }

        private void formKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                requestClose(ToolStripDropDownCloseReason.Keyboard);
            }
        }

        private void formDeactivate(object sender, EventArgs e)
        {
            requestClose(ToolStripDropDownCloseReason.AppFocusChange);
        }

        private void formClosed(object sender, FormClosedEventArgs e)
        {
            close(ToolStripDropDownCloseReason.CloseCalled);
        }

        private void requestClose(ToolStripDropDownCloseReason reason)
        {
            if (_form == null || _isClosing)
            {
                return;
            }

            var args = new ToolStripDropDownClosingEventArgs(reason);
            EventsHelper.SafeInvoke(PopupCanceling, this, args);
            if (!args.Cancel)
            {
                close(reason);
            }
        }

        private void close(ToolStripDropDownCloseReason reason)
        {
            if (_form == null || _isClosing)
            {
                return;
            }

            _isClosing = true;
            try
            {
                Application.RemoveMessageFilter(this);
                Form form = _form;
                form.KeyDown -= formKeyDown;
                form.Deactivate -= formDeactivate;
                form.FormClosed -= formClosed;
                _form = null;

                if (!form.IsDisposed)
                {
                    form.Hide();
                }
            }
            finally
            {
                _isClosing = false;
            }

            EventsHelper.SafeInvoke(PopupClosed, this, new ToolStripDropDownClosedEventArgs(reason));
        }
    }
}
