// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// system-message service, which in the host writes to its system-message window.

using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's system messages: the stand-in has no system-message window, so each message goes
    /// to the log.
    /// </summary>
    public sealed class HostSystemMessageSender : ISystemMessageSender
    {
        /// <inheritdoc />
        public void Send(string message, params object[] parameters)
        {
            string text = parameters == null || parameters.Length == 0 ? message : string.Format(message, parameters);
            Log.Warn("[HostSystemMessageSender.Send] System message: {0}", text);
        }
    }
}
