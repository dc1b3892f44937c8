using System;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.MessageBox
{
    /// <summary>
    /// A message box made from a <see cref="MessageBoxCustomDialog"/>, shown modally and closable
    /// from code (e.g. from a link inside its custom control).
    /// </summary>
    public class MessageBoxDialog : IDisposable
    {
        private readonly MessageBoxForm _form;

        /// <summary>
        /// Creates the box of <paramref name="description"/>.
        /// </summary>
        public MessageBoxDialog(MessageBoxCustomDialog description)
        {
            _form = new MessageBoxForm(description.EnsureArgumentNotNull("description"));
        }

        /// <summary>
        /// Gets the text of the entry as the user left it.
        /// </summary>
        public string EntryText
        {
            get { return _form.EntryText; }
        }

        /// <summary>
        /// Shows the box modally, owned by <paramref name="owner"/> (may be null), and returns the
        /// answer.
        /// </summary>
        public DialogResult Show(IWin32Window owner)
        {
            if (owner != null)
            {
                _form.ShowDialog(owner);
            }
            else
            {
                _form.ShowDialog();
            }
            return _form.Result;
        }

        /// <summary>
        /// Closes the box; <see cref="Show"/> then returns the escape answer.
        /// </summary>
        public void Close()
        {
            _form.Close();
        }

        /// <summary>
        /// Releases the window.
        /// </summary>
        public void Dispose()
        {
            _form.Dispose();
        }
    }
}
