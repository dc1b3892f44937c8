namespace QUAREVIA.Framework.Service.Queuing
{
    using System;

    /// <summary>
    /// Arguments of an update of the message processing statistics.
    /// </summary>
    public class StatisticsUpdatedEventArgs : EventArgs
    {
    }
}
