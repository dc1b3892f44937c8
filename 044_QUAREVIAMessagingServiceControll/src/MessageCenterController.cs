/*
 * Lets a COM host drive a separate message-center client process. The constructor fills a
 * parameter set from the contract constants and builds a DefaultExtAppController, which handles
 * every lifecycle call. Start wraps the host callback in a nested wrapper and passes the wrapper
 * on; Stop releases the host through that wrapper, so Start must run before Stop. Show and the
 * message-center calls are queued through AsyncInvoke, and inside that delegate each connects and
 * calls the client object. The nested wrapper null-checks the host on every callback, so callbacks
 * that arrive after a reset are dropped.
 */
#region using directives

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using QUAREVIA.Messaging.Service.ControllerContract;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Service.Controller;
using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.Messaging.Service.Controller
{
    /// <summary>
    /// MessageCenter.exe code interface
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IExtAppController))]
    [ProgId("OBVONIA.MessageCenterController")]
    [Guid("5184499C-8F3B-4a35-B8EE-F1B47404DE34")]
    public class MessageCenterController
        : IExtAppController, IMessageCenterController
    {
        #region Constructors

        /// <summary>
        /// default constructor.
        /// </summary>
        public MessageCenterController()
        {
            // The client process name, remoting URL template, IPC channel and port templates,
            // mutex name and remoting-initialized name all come from the contract constants, so
            // every instance of this controller is set up for the same client process.
            DefaultExtAppController.Parameters parameters =
                new DefaultExtAppController.Parameters();

            parameters.ClientProcessName =
                ControllerContract.Constants.ClientProcessName;

            parameters.RemoteObjectUrlTmpl =
                ControllerContract.Constants.RemoteObjectUrlTmpl;

            parameters.IpcChannelName =
                ControllerContract.Constants.IpcChannelName;

            parameters.IpcPortNameTmpl =
                ControllerContract.Constants.IpcPortNameTmpl;

            parameters.ControllerMutexName =
                ControllerContract.Constants.MessageCenterControllerMutexName;

            parameters.RemotingInitializedName =
                ControllerContract.Constants.RemotingInitializedName;

            parameters.LoginCompleteName = null;

            // This is the only place the readonly delegate controller is assigned, and every
            // interface member below routes through it.
            _standartController = new DefaultExtAppController(parameters);
        }

        #endregion

        #region IExtAppController members

        /// <summary>
        /// <see cref="IExtAppController.Start"/>
        /// </summary>
        void IExtAppController.Start(
            IExtAppControllerCallback host)
        {
            // The wrapper is stored here because Stop uses it later to release the host. The
            // default controller gets the wrapper, not the raw host, so each callback goes through
            // the wrapper's null checks.
            _callback = new MessageCenterControllerHostWrapper(host);
            _standartController.Start(_callback);
        }

        /// <summary>
        /// <see cref="IExtAppController.Login"/>
        /// </summary>
        void IExtAppController.Login(
            ConnectionSettings settings,
            LoginInfo loginInfo)
        {
            _standartController.Login(settings, loginInfo);
        }

        /// <summary>
        /// <see cref="IExtAppController.Redirect"/>
        /// </summary>
        void IExtAppController.Redirect(
            string hostname,
            ushort port)
        {
            _standartController.Redirect(hostname, port);
        }

        /// <summary>
        /// <see cref="IExtAppController.Logout"/>
        /// </summary>
        void IExtAppController.Logout()
        {
            _standartController.Logout();
        }

        /// <summary>
        /// <see cref="IExtAppController.GetProcessId"/>
        /// </summary>
        uint IExtAppController.GetProcessId()
        {
            return _standartController.GetProcessId();
        }

        /// <summary>
        /// <see cref="IExtAppController.Stop"/>
        /// </summary>
        void IExtAppController.Stop()
        {
            // The default controller is stopped before the host reference is dropped. Any callback
            // that arrives after the reset finds a null host and is ignored. If Start never ran,
            // _callback is still null at this point.
            _standartController.Stop();
            _callback.ResetCallback();
        }

        /// <summary>
        /// <see cref="IMainController.Show"/>
        /// </summary>
        public void Show()
        {
            // The Connect call happens inside the delegate, so both connecting and showing run
            // whenever AsyncInvoke executes it, not during this call.
            _standartController.AsyncInvoke(
                new MethodInvoker(delegate()
                {
                    _standartController.Connect().Show();
                }));
        }

/// <summary>
/// <see cref="IExtAppController.SetPath"/>
/// </summary>
        void IExtAppController.SetPath(
            PathInfo pathInfo)
        {
            _standartController.SetPath(pathInfo);
        }

        #endregion

        #region IMessageCenterController members

        /// <summary>
        /// <see cref="IMessageCenterController.NewMessage"/>
        /// </summary>
        void IMessageCenterController.NewMessage(
            MessagePriority messagePriority,
            string messageSubject,
            string messageBody)
        {
            // The anonymous method captures the priority, subject and body, and uses them when
            // AsyncInvoke runs it.
            _standartController.AsyncInvoke(
                new MethodInvoker(delegate()
                {
                    this.connect().NewMessage(
                            messagePriority, messageSubject, messageBody);
                }));
        }

        /// <summary>
        /// <see cref="IMessageCenterController.SetProperties"/>
        /// </summary>
        void IMessageCenterController.SetProperties(
            MessageCenterProperties properties)
        {
            _standartController.AsyncInvoke(
                new MethodInvoker(delegate()
                {
                    this.connect().SetProperties(properties);
                }));
        }

        /// <summary>
        /// <see cref="IMessageCenterController.UpdateStatistics"/>
        /// </summary>
        void IMessageCenterController.UpdateStatistics()
        {
            _standartController.AsyncInvoke(
                new MethodInvoker(delegate()
                {
                    this.connect().UpdateStatistics();
                }));
        }

        #endregion

        #region private methods

        /// <summary>
        /// Return <see cref="IMessageCenterController"/> interface.
        /// </summary>
        private IMessageCenterController connect()
        {
            // The explicit cast throws InvalidCastException if the connected object does not
            // implement IMessageCenterController. That exception would surface inside the queued
            // delegate.
            return (IMessageCenterController)_standartController.Connect();
        }

        #endregion

        #region Nested data types

        /// <summary>
        /// Stands between the remote side and the host. It derives from MarshalByRefObject so
        /// remoting can pass it by reference, and it implements both callback interfaces by
        /// forwarding to a single stored host reference.
        /// </summary>
        private class MessageCenterControllerHostWrapper
            : MarshalByRefObject
            , IMessageCenterControllerCallback
            , IExtAppControllerCallback
        {
            #region Constructors

            public MessageCenterControllerHostWrapper(
                IExtAppControllerCallback host)
            {
                // The 'as' cast gives null if the host does not implement
                // IMessageCenterControllerCallback, and then every forwarded callback is silently
                // skipped.
                _host = host as IMessageCenterControllerCallback;
            }

            #endregion

            #region NetServiceCommunicationObject

            /// <summary>
            /// Returning null gives the object no lease, so its remoting identity does not expire
            /// while the host is running.
            /// </summary>
            public override object InitializeLifetimeService()
            {
                return null;
            }

            #endregion

            #region ResetCallback stuff

            public void ResetCallback()
            {
                // Release returns the RCW's remaining reference count. A nonzero value only
                // produces a warning; the field is cleared regardless.
                int refCount = RcwProxy.Release(_host);
                if (refCount != 0)
                {
                    Log.Warn("[MessageCenterControllerHostWrapper.ResetCallback] Rcw was not released, the new value of the reference count of the RCW {0}.", refCount);
                }

                // Once the field is cleared, every callback method below turns into a no-op.
                _host = null;
            }
            #endregion

            #region IMessageCenterControllerCallback stuff

            public void UpdateUnreadMessageStatistic(
                MessageStatistic statistic)
            {
                if (null != _host)
                {
                    _host.UpdateUnreadMessageStatistic(statistic);
                }
            }

            #endregion

            #region IExtAppControllerCallback stuff

            public void OnLogin(bool isLoggedIn)
            {
                if (null != _host)
                {
                    ((IExtAppControllerCallback)_host).OnLogin(isLoggedIn);
                }
            }

            public void OnExit()
            {
                if (null != _host)
                {
                    ((IExtAppControllerCallback)_host).OnExit();
                }
            }

            public void OnHelp(uint helpId)
            {
                if (null != _host)
                {
                    ((IExtAppControllerCallback)_host).OnHelp(helpId);
                }
            }
            #endregion

            #region Instance members

            private IMessageCenterControllerCallback _host;

            #endregion
        }

        #endregion

        #region Instance members

        private readonly DefaultExtAppController _standartController;
        /// <summary>
        /// Null until Start assigns it.
        /// </summary>
        private MessageCenterControllerHostWrapper _callback;

        #endregion
    }
}
