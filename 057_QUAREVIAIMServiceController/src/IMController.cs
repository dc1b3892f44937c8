/*
 * Exposes the IM client controller to COM under a fixed GUID and ProgId, implementing the generic
 * and the IM-specific controller interfaces. Lifecycle calls are delegated to a
 * DefaultExtAppController configured with the IM client's constants. IM-specific commands are
 * queued to run after login and cast the remote proxy to IIMController. Start wraps the COM host
 * in a remotable callback wrapper, and Stop releases that host after shutdown.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Service.ControllerContract;

namespace QUAREVIA.IM.Service.Controller
{
    [Guid("E6658C8B-A1DE-4e7e-B496-256919546026")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IIMController))]
    [ProgId("OBVONIA.IMController")]
    public sealed class IMController : IExtAppController, IIMController
    {
        private readonly DefaultExtAppController _standardController;
        private IMControllerHostWrapper _callback;

        public IMController()
        {
            // A null IpcChannelName leaves the channel with the default remoting name.
            var par = new DefaultExtAppController.Parameters
            {
                ClientProcessName = ControllerContract.Constants.ClientProcessName,
                RemoteObjectUrlTmpl = ControllerContract.Constants.RemoteObjectUrlTmpl,
                IpcChannelName = null,
                IpcPortNameTmpl = ControllerContract.Constants.IpcPortNameTmpl,
                ControllerMutexName = ControllerContract.Constants.ImControllerMutexName,
                RemotingInitializedName = ControllerContract.Constants.RemotingInitializedName,
                LoginCompleteName = ControllerContract.Constants.LoginCompletedName
            };

            _standardController = new DefaultExtAppController(par);
        }

        void IExtAppController.Start(IExtAppControllerCallback host)
        {
            // The wrapper is kept so Stop can release the COM host; the client process receives
            // the wrapper, not the host itself.
            _callback = new IMControllerHostWrapper(host);
            _standardController.Start(_callback);
        }

        void IExtAppController.Login(ConnectionSettings settings, LoginInfo loginInfo)
        {
            _standardController.Login(settings, loginInfo);
        }

        void IExtAppController.Redirect(string hostname, ushort port)
        {
            _standardController.Redirect(hostname, port);
        }

        void IExtAppController.Logout()
        {
            _standardController.Logout();
        }

        uint IExtAppController.GetProcessId()
        {
            return _standardController.GetProcessId();
        }

        void IExtAppController.Stop()
        {
            // Stop waits for a bounded shutdown before the host reference is released; _callback
            // is set only by Start.
            _standardController.Stop();
            _callback.ResetCallback();
        }

        void IExtAppController.Show()
        {
            // Show is deferred until the client has logged in, like the IM commands below.
            _standardController.AsyncInvokeAfterLogin(() => _standardController.Connect().Show());
        }

        void IExtAppController.SetPath(PathInfo pathInfo)
        {
            _standardController.SetPath(pathInfo);
        }

        void IIMController.SetEnablements(AccessMode mode)
        {
            _standardController.AsyncInvokeAfterLogin(() => connect().SetEnablements(mode));
        }

        void IIMController.SendScreenshot()
        {
            _standardController.AsyncInvokeAfterLogin(() => connect().SendScreenshot());
        }

        void IIMController.SendScreenshotFile(string filePath, bool deleteOnComplete)
        {
            _standardController.AsyncInvokeAfterLogin(() => connect().SendScreenshotFile(filePath, deleteOnComplete));
        }

        void IIMController.PushMessageToConversation(string message)
        {
            _standardController.AsyncInvokeAfterLogin(() => connect().PushMessageToConversation(message));
        }

        private IIMController connect()
        {
            // The cast succeeds only if the remote object also implements IIMController; the IM
            // client is expected to do so.
            return (IIMController)_standardController.Connect();
        }

        /// <summary>
        /// MarshalByRefObject lets the remote client call back through a proxy into this process,
        /// where each call is forwarded to the COM host.
        /// </summary>
        private class IMControllerHostWrapper : MarshalByRefObject, IIMControllerCallback, IExtAppControllerCallback
        {
            private IIMControllerCallback _host;

            public IMControllerHostWrapper(IExtAppControllerCallback host)
            {
                // The "as" cast yields null for a host that does not implement
                // IIMControllerCallback, and then every callback is dropped.
                _host = host as IIMControllerCallback;
            }

            public override object InitializeLifetimeService()
            {
                // A null lease keeps the wrapper alive for remote callers rather than letting its
                // remoting lease expire.
                return null;
            }

            public void ResetCallback()
            {
                // A non-zero remaining count is only logged; _host is cleared either way, so later
                // callbacks are ignored.
                int count = RcwProxy.Release(_host);
                if (count != 0)
                {
                    Log.Warn("[IMControllerHostWrapper.ResetCallback] Rcw was not released, the new value of the reference count of the RCW {0}.", count);
                }
                _host = null;
            }

            void IExtAppControllerCallback.OnExit()
            {
                // The null check covers callbacks that arrive after ResetCallback or for a host
                // without the IM interface.
                if (_host != null)
                    ((IExtAppControllerCallback)_host).OnExit();
            }

            void IExtAppControllerCallback.OnLogin(bool isLoggedIn)
            {
                if (_host != null)
                    ((IExtAppControllerCallback)_host).OnLogin(isLoggedIn);
            }

            void IExtAppControllerCallback.OnHelp(uint helpId)
            {
                if (_host != null)
                    ((IExtAppControllerCallback)_host).OnHelp(helpId);
            }
        }
    }
}
