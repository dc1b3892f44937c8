namespace QUAREVIA.Framework.Core.Time
{
    using System;

    /// <summary>
    /// Arguments of the notification that the time is known.
    /// </summary>
    public class TimeAvailableEventArgs : EventArgs
    {
    }
}
