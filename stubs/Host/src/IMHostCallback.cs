// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// callback that it hands the IM controller (057) on Start; the messenger process calls it back over
// IPC. The controller passes the calls on only to a host that takes the messenger's callbacks
// (IIMControllerCallback).

using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Service.ControllerContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's side of the instant messenger: what it reports (login, exit, help) raises an
    /// event of the host.
    /// </summary>
    public sealed class IMHostCallback : MarshalByRefObject, IExtAppControllerCallback, IIMControllerCallback
    {
        /// <summary>The messenger logged in (true) or out.</summary>
        public event Action<bool> LoggedIn;

        /// <summary>The messenger's process ends.</summary>
        public event Action Exited;

        /// <summary>The messenger asks for a help topic.</summary>
        public event Action<uint> HelpAsked;

        /// <summary>
        /// The host keeps its callback for as long as it runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <inheritdoc />
        public void OnLogin(bool isLoggedIn)
        {
            Log.Info("[IMHostCallback.OnLogin] Logged in: {0}.", isLoggedIn);
            LoggedIn?.Invoke(isLoggedIn);
        }

        /// <inheritdoc />
        public void OnExit()
        {
            Log.Info("[IMHostCallback.OnExit] The messenger exits.");
            Exited?.Invoke();
        }

        /// <inheritdoc />
        public void OnHelp(uint helpId)
        {
            Log.Info("[IMHostCallback.OnHelp] Help topic {0} asked for; the stand-in has no help.", helpId);
            HelpAsked?.Invoke(helpId);
        }
    }
}
