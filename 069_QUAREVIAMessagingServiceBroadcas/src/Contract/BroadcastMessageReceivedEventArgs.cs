using System;
using QUAREVIA.IM.Domain.Data.Protocol;

namespace QUAREVIA.Messaging.Service.BroadcastMessageProvider.Contract
{
    /// <summary>
    /// Carries a deserialized protocol message from the processor to the provider's handler.
    /// </summary>
    public class BroadcastMessageReceivedEventArgs : EventArgs
    {
        private readonly RomBroadcastMessage _message;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">the rom broadcast message</param>
        public BroadcastMessageReceivedEventArgs(RomBroadcastMessage message)
        {
            // Rejecting null lets handlers read Message without a null check.
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            _message = message;
        }

        /// <summary>
        /// The rom broadcast message
        /// </summary>
        public RomBroadcastMessage Message => _message;
    }
}
