namespace QUAREVIA.Framework.Core.MessageProcessorContract
{
    using System;

    /// <summary>
    /// Handler of a failure to send a message.
    /// </summary>
    public delegate void SendErrorHandler(object message, Exception exception);
}
