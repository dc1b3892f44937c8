namespace QUAREVIA.Framework.Service.Queuing
{
    using System;

    /// <summary>
    /// Arguments of a failure to process a message.
    /// </summary>
    public class FailureEventArgs : EventArgs
    {
    }
}
