/*
 * Carries the outcome of a page's activity to the dialog; a null Error means the activity
 * completed successfully.
 */
using System;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    public sealed class ActivityCompletedEventArgs : EventArgs
    {
        public ActivityCompletedEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}
