namespace QUAREVIA.Framework.Core.Time
{
    using System;

    /// <summary>
    /// Arguments of a change of the local time.
    /// </summary>
    public class TimeChangedEventArgs : EventArgs
    {
    }
}
