/*
 * Declares the shared contract for an IM controller reached across processes. It holds the COM
 * identity strings, the mutex, event and IPC names built from the ProgID, the access-mode and
 * request-reason enums, and the controller interface that clients call.
 */
using System;
using System.Runtime.InteropServices;

using QUAREVIA.Framework.Service.ApplicationControllerContract;

namespace QUAREVIA.IM.Service.ControllerContract
{
    [ComVisible (false)]
    public static class Constants
    {
        public const string ImControllerInterfaceGuid = "35AE202D-C279-448b-A6CF-64724DA1EF97";
        public const string ImControllerCallbackInterfaceGuid = "10AC7A70-F7CF-40ff-B495-6A620ABFD8FC";
        public const string ImControllerImplGuid = "E6658C8B-A1DE-4e7e-B496-256919546026";
        public const string ImControllerImplProgId = "OBVONIA.IMController";

        /// <summary>
        /// These are static readonly rather than const because string.Format runs at type
        /// initialization. For example, this one yields QUAREVIA.IM.Mutex.OBVONIA.IMController.
        /// </summary>
        public static readonly string ImControllerMutexName = string.Format("QUAREVIA.IM.Mutex.{0}", ImControllerImplProgId);
        public static readonly string RemotingInitializedName = string.Format("QUAREVIA.IM.Event.{0}", ImControllerImplProgId);
        /// <summary>
        /// This name uses the "CQGIM.Event.Login" prefix, not "QUAREVIA.IM"; both sides must agree
        /// on it exactly.
        /// </summary>
        public static readonly string LoginCompletedName = string.Format("CQGIM.Event.Login.{0}", ImControllerImplProgId);
        public static readonly string IpcPortNameTmpl = "QUAREVIA.IM.Ipc.{0}";
        public static readonly string RemoteObjectName = "Controller";
        public static readonly string RemoteObjectUrlTmpl = string.Format("ipc://{0}/{1}", IpcPortNameTmpl, RemoteObjectName);

        public static readonly string ClientProcessName = "CQGIM";

        public static readonly string IM_RESOURCE_NAME = "CQGIMClient";
    }

    public enum AccessMode
    {
        /// <summary>
        /// Zero is the default value of an unset AccessMode.
        /// </summary>
        Unknown = 0,
        Restricted = 1,
        Full = 2,
        CSP = 3,
    }

    public enum RequestReason
    {
        LiveChat      = 0,
        WelcomeChat   = 1
    };

    /// <summary>
    /// Ties the interface to the GUID string declared in Constants.
    /// </summary>
    [Guid (Constants.ImControllerInterfaceGuid)]
    public interface IIMController
    {
        void SetEnablements (AccessMode mode);

        void SendScreenshot ();

        void SendScreenshotFile(string filePath, bool deleteOnComplete);

        void PushMessageToConversation(string message);
    }
}
