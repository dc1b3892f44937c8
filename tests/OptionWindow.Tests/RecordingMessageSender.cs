using System.Collections.Generic;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;

namespace OptionWindow.Tests
{
    /// <summary>The host's system-message sender as the tests see it: keeps the messages sent.</summary>
    internal sealed class RecordingMessageSender : ISystemMessageSender
    {
        private readonly List<string> _messages = new List<string>();

        public void Send(string message, params object[] parameters)
        {
            lock (_messages)
            {
                _messages.Add(parameters == null || parameters.Length == 0 ? message : string.Format(message, parameters));
            }
        }

        public string[] Messages
        {
            get { lock (_messages) return _messages.ToArray(); }
        }
    }
}
