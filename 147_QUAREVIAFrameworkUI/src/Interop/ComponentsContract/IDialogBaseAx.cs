using System;

namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// A dialog component as the host shows it.
    /// </summary>
    public interface IDialogBaseAx
    {
        /// <summary>
        /// Shows the dialog modally over the host window <paramref name="parentWindowHandle"/>
        /// (none for <see cref="IntPtr.Zero"/>) and returns how it was closed
        /// (a <see cref="System.Windows.Forms.DialogResult"/> value).
        /// </summary>
        int ShowDialog(IntPtr parentWindowHandle);
    }
}
