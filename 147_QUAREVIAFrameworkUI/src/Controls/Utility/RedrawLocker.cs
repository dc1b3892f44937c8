using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Holds back the re-layout and repainting of a control while a block of changes runs:
    /// <c>using (RedrawLocker.Lock(panel)) { ... }</c>. The control's layout is suspended for
    /// the block; at the end it is laid out once and repainted with all its children, so the
    /// intermediate states of the changes are never shown. Locks nest.
    /// </summary>
    public static class RedrawLocker
    {
        private sealed class Lock_ : IDisposable
        {
            private Control _control;

            public Lock_(Control control)
            {
                _control = control;
                _control.SuspendLayout();
            }

            public void Dispose()
            {
                Control control = _control;
                _control = null;
                if (control == null || control.IsDisposed)
                    return;
                control.ResumeLayout(true);
                control.Invalidate(true);
            }
        }

        /// <summary>Locks <paramref name="control"/> until the returned object is disposed.</summary>
        public static IDisposable Lock(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            return new Lock_(control);
        }
    }
}
