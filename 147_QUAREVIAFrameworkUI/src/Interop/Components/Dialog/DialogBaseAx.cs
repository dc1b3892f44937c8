using System;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract;

namespace QUAREVIA.Framework.Interop.Components.Dialog
{
    /// <summary>
    /// Base of a dialog component: it hosts a form, which the host shows modally.
    /// </summary>
    /// <typeparam name="TForm">The hosted form.</typeparam>
    public abstract class DialogBaseAx<TForm> : IDialogBaseAx, IDisposable
        where TForm : Form
    {
        /// <summary>
        /// Creates the component around its form.
        /// </summary>
        protected DialogBaseAx(TForm hostedDialog)
        {
            HostedDialog = QUAREVIAUtils.EnsureArgumentNotNull(hostedDialog, "hostedDialog");
        }

        /// <summary>
        /// The hosted form.
        /// </summary>
        protected TForm HostedDialog { get; private set; }

        /// <inheritdoc />
        public int ShowDialog(IntPtr parentWindowHandle)
        {
            Log.Info("[{0}.ShowDialog] Showing the dialog.", GetType().Name);
            DialogResult result = parentWindowHandle == IntPtr.Zero
                ? HostedDialog.ShowDialog()
                : HostedDialog.ShowDialog(new NativeWindowOwner(parentWindowHandle));
            Log.Info("[{0}.ShowDialog] The dialog was closed: {1}.", GetType().Name, result);
            return (int)result;
        }

        /// <summary>
        /// Disposes the hosted form.
        /// </summary>
        public void Dispose()
        {
            HostedDialog.Dispose();
        }

        /// <summary>
        /// The host window as the owner of the form.
        /// </summary>
        private sealed class NativeWindowOwner : IWin32Window
        {
            public NativeWindowOwner(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
