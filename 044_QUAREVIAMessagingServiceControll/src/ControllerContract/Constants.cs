using System.Runtime.InteropServices;

namespace QUAREVIA.Messaging.Service.ControllerContract
{
    /// <summary>
    /// Names the message center controller and the message center process share. Both sides build
    /// the mutex, event, channel and URL names from these, so the process is found and reached
    /// under the same names the controller waits for.
    /// </summary>
    [ComVisible(false)]
    public static class Constants
    {
        private const string MessageCenterControllerImplProgId = "OBVONIA.MessageCenterController";

        public static readonly string MessageCenterControllerMutexName = string.Format("QUAREVIA.MessageCenter.Mutex.{0}", MessageCenterControllerImplProgId);
        public static readonly string RemotingInitializedName = string.Format("QUAREVIA.MessageCenter.Event.{0}", MessageCenterControllerImplProgId);

        /// <summary>
        /// The host process registers the IM controller's channel as well; the name keeps the two
        /// channels apart.
        /// </summary>
        public static readonly string IpcChannelName = "QUAREVIA.MessageCenter.Ipc";
        public static readonly string IpcPortNameTmpl = "QUAREVIA.MessageCenter.Ipc.{0}";
        public static readonly string RemoteObjectName = "Controller";
        public static readonly string RemoteObjectUrlTmpl = string.Format("ipc://{0}/{1}", IpcPortNameTmpl, RemoteObjectName);

        /// <summary>
        /// The message center program, MessageCenter.exe, beside the controller's assembly.
        /// </summary>
        public static readonly string ClientProcessName = "MessageCenter";
    }
}
