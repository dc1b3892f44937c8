/*
 * Carries the DialogResult of the button a page raised, so the dialog can decide which page or
 * action follows.
 */
using System;
using System.Windows.Forms;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    public sealed class ButtonClickEventArgs : EventArgs
    {
        public ButtonClickEventArgs(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
        }

        public DialogResult DialogResult { get; private set; }
    }
}
