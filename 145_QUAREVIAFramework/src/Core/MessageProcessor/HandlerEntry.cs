using System;

namespace QUAREVIA.Framework.Core.MessageProcessor
{
    /// <summary>A message handler registered with the <see cref="MessageProcessorImpl"/>.</summary>
    internal sealed class HandlerEntry
    {
        /// <summary>Creates the entry; a null <paramref name="handler"/> drops its messages.</summary>
        public HandlerEntry(Delegate handler, bool isAsync)
        {
            Handler = handler;
            IsAsync = isAsync;
        }

        /// <summary>The handler, called with the message and the channel or group id.</summary>
        public Delegate Handler { get; private set; }

        /// <summary>Whether the handler runs on the processor's own thread.</summary>
        public bool IsAsync { get; private set; }
    }
}
