using System;

namespace QUAREVIA.Messaging.Service.ClientContract.Events
{
    [Serializable]
    public class MessageEventArgs : EventArgs
    {
        private readonly IMessageCenterMessage _message;

        /// <summary>
        /// A null message throws here, so handlers never see a null Message.
        /// </summary>
        public MessageEventArgs(IMessageCenterMessage message)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            _message = message;
        }

        public IMessageCenterMessage Message
        {
            get { return _message; }
        }
    }
}
