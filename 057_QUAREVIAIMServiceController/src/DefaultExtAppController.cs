/*
 * Launches an external client executable and drives it through .NET Remoting over an IPC channel.
 * Start registers an IPC server channel in this process, starts the client if no process is found
 * for its full path, and queues a remote Start on the ControllerLocker. Each later command is
 * queued the same way and connects to the remote object by the client's current process id. The
 * shared _channel field must be set by Start before the other public calls, which check it with
 * Verify. Stop asks the client to exit, waits, kills it if it is still running, and unregisters
 * the channel, all within a bounded wait.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;
using QUAREVIA.Framework.Service.ApplicationControllerContract;

namespace QUAREVIA.IM.Service.Controller
{
    public sealed class DefaultExtAppController
    {
        /// <summary>
        /// Constructor arguments: the client name plus string.Format templates that take a process
        /// id as {0}; IpcChannelName and LoginCompleteName are the only fields the constructor does
        /// not require to be non-empty.
        /// </summary>
        public struct Parameters
        {
            public string ClientProcessName;
            public string RemoteObjectUrlTmpl;
            public string IpcChannelName;
            public string IpcPortNameTmpl;
            public string ControllerMutexName;
            public string RemotingInitializedName;
            public string LoginCompleteName;
        }

        /// <summary>
        /// How long Stop waits for the client to exit after asking it to stop.
        /// </summary>
        private static readonly TimeSpan CLIENT_PROCESS_GRACEFUL_SHUTDOWN_TIMEOUT = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Upper bound on the whole Stop call; the 5 second graceful wait fits inside it, which
        /// leaves time for the forced kill and channel removal.
        /// </summary>
        private static readonly TimeSpan CLIENT_PROCESS_SHUTDOWN_TIMEOUT = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Assigned only by SetPath and read by Start when it launches the client, so only paths
        /// set before Start reach the command line.
        /// </summary>
        private PathInfo _pathInfo;
        private readonly ControllerLocker _locker;
        private readonly Parameters _params;
        /// <summary>
        /// Null until registerChannel runs and null again after unregisterChannel; every public
        /// command except Start and Stop fails Verify while it is null.
        /// </summary>
        private IChannel _channel;
        /// <summary>
        /// Full path of the client executable, used both to launch it and to look up its process
        /// id.
        /// </summary>
        private readonly string _fullClientProcessName;

        #region

        public DefaultExtAppController(Parameters parameters)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(parameters.ClientProcessName, "clientProcessName");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(parameters.RemoteObjectUrlTmpl, "remoteObjectUrlTmpl");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(parameters.IpcPortNameTmpl, "ipcPortNameTmpl");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(parameters.ControllerMutexName, "controllerMutexName");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(parameters.RemotingInitializedName, "remotingInitializedName");

            _params = parameters;
            _locker = new ControllerLocker(_params);
            // When the locker reports that a queued call timed out, the client is killed forcibly.
            _locker.InvokeTimedOut += killProcessIfRunning;
            // The executable must sit beside the contract assembly: a directory "dir" and
            // ClientProcessName "Client" give "dir\Client.exe".
            string locationOfController = Path.GetDirectoryName(typeof(IExtAppController).Assembly.Location);
            _fullClientProcessName = Path.Combine(locationOfController, _params.ClientProcessName + ".exe");
        }

        public IExtAppController Connect()
        {
            QUAREVIAUtils.Verify(_channel != null, "IPC channel has not been initialized yet.");
            return connect();
        }

        public uint GetProcessId()
        {
            return findProcessId();
        }

        public void AsyncInvoke(MethodInvoker action)
        {
            QUAREVIAUtils.Verify(_channel != null, "IPC channel has not been initialized yet.");
            _locker.AsyncInvoke(action);
        }

        public void AsyncInvokeAfterLogin(MethodInvoker action)
        {
            QUAREVIAUtils.Verify(_channel != null, "IPC channel has not been initialized yet.");
            _locker.AsyncInvokeAfterLogin(action);
        }

        /// <summary>
        /// A SystemException during the lookup is logged and reported as INVALID_PROCESS_ID, so
        /// callers treat lookup failures as "not running".
        /// </summary>
        private uint findProcessId()
        {
            try
            {
                return ProcessUtil.GetProcessId(_fullClientProcessName);
            }
            catch (SystemException e)
            {
                Log.Error(e, "Error while finding process Id.");
            }
            return ProcessUtil.INVALID_PROCESS_ID;
        }

        /// <summary>
        /// Skips the channel check so Stop can use it; the process id is resolved again on every
        /// call, so a restarted client is reached at its new id.
        /// </summary>
        private IExtAppController connect()
        {
            uint id = findProcessId();
            if (id == ProcessUtil.INVALID_PROCESS_ID)
                throw new InvalidOperationException("IPC Server shall be started first.");
            return (IExtAppController)RemotingServices.Connect(typeof(IExtAppController),
                string.Format(_params.RemoteObjectUrlTmpl, id));
        }

        /// <summary>
        /// Server channel through which the client calls back into this process, such as the host
        /// callback passed to Start.
        /// </summary>
        private static IChannel RegisterIpcChannel(string ipcPortNameTmpl, string ipcChannelName)
        {
            // set up the properties dictionary for the IPC channel
            Hashtable properties = new Hashtable();
            // Without a name the channel gets the remoting default name.
            if (!string.IsNullOrEmpty(ipcChannelName))
                properties["name"] = ipcChannelName;
            // The port name carries this process's id: template "host_{0}" and id 4321 give
            // "host_4321".
            properties["portName"] = string.Format(ipcPortNameTmpl, Process.GetCurrentProcess().Id);
            properties["exclusiveAddressUse"] = false;

            // set up the server provider for the IPC channel
            var serverProvider = new BinaryServerFormatterSinkProvider();
            serverProvider.TypeFilterLevel = TypeFilterLevel.Low;

            // create the IPC channel
            IpcServerChannel channel = new IpcServerChannel(properties, serverProvider);

            // register the channel
            ChannelServices.RegisterChannel(channel, false);

            return channel;
        }

        #endregion

        #region wrapper calls

        public void Start(IExtAppControllerCallback host)
        {
            // The channel is registered once and reused across restarts of the client.
            if (_channel == null)
                registerChannel();

            // An already running client is not restarted and the locker is not reset, but the
            // processor is still created and Start still queued.
            if (!isProcessRunning())
            {
                _locker.Reset();
                string commandLineArgs = string.Empty;
                // Log and config paths are passed only as a pair; if either is empty, neither is
                // sent. Escaping turns a space into %20, so each path stays one argument.
                if (!string.IsNullOrEmpty(_pathInfo.LogPath) && !string.IsNullOrEmpty(_pathInfo.ConfigPath))
                {
                    commandLineArgs = Constants.LogPathTag + Uri.EscapeDataString(_pathInfo.LogPath) + " " +
                        Constants.ConfigPathTag + Uri.EscapeDataString(_pathInfo.ConfigPath);
                }

                // The sounds path is added only for the IM client, separated by a space when
                // earlier arguments exist.
                if (_params.ClientProcessName == ControllerContract.Constants.ClientProcessName &&
                    !string.IsNullOrEmpty(_pathInfo.SoundsPath))
                {
                    if (commandLineArgs != string.Empty)
                    {
                        commandLineArgs += " ";
                    }
                    commandLineArgs += Constants.SoundsPathTag + Uri.EscapeDataString(_pathInfo.SoundsPath);
                }

                var p = Process.Start(_fullClientProcessName, commandLineArgs);
                // The Exited handler tears down the queued task processor; exceptions are
                // swallowed because it runs on a process event thread.
                if (p != null)
                {
                    p.EnableRaisingEvents = true;
                    p.Exited += (x, y) =>
                    {
                        try
                        {
                            _locker.DestroyQueuedTaskProcessor();
                        }
                        catch { }
                    };
                }
            }
            _locker.CreateQueuedTaskProcessor();
            // Connect runs inside the queued action, so the process id is looked up after the
            // launch rather than now.
            _locker.AsyncInvoke(() => { Connect().Start(host); });
        }

        public void Login(ConnectionSettings settings, LoginInfo loginInfo)
        {
            QUAREVIAUtils.Verify(_channel != null, "IPC channel has not been initialized yet.");
            // Each command reconnects when it runs, using whatever client process exists at that
            // moment.
            _locker.AsyncInvoke(() =>
                                    {
                                        Connect().Login(settings, loginInfo);
                                    });
        }
        public void Redirect(string hostname, ushort port)
        {
            QUAREVIAUtils.Verify(_channel != null, "IPC channel has not been initialized yet.");
            _locker.AsyncInvoke(() => { Connect().Redirect(hostname, port); });
        }
        public void Logout()
        {
            QUAREVIAUtils.Verify(_channel != null, "IPC channel has not been initialized yet.");
            _locker.AsyncInvoke(() => { Connect().Logout(); });
        }
        public void Stop()
        {
            // The work runs on a delegate via BeginInvoke and the caller waits at most 10 seconds;
            // on timeout Stop returns while the work continues.
            new Action(() =>
            {
                _locker.Lock();
                try
                {
                    // The processor is torn down first so that no queued command reaches the
                    // client while it is stopping.
                    _locker.DestroyQueuedTaskProcessor();
                    _locker.Reset();

                    using (Process p = getProcess())
                    {
                        // With no client process this returns early, but the finally block still
                        // unregisters the channel.
                        if (p == null)
                            return;

                        Log.Info("Stopping {0}", _params.ClientProcessName);
                        // Asks the client to stop itself, then gives it up to 5 seconds to exit.
                        connect().Stop();
                        p.WaitForExit((int)CLIENT_PROCESS_GRACEFUL_SHUTDOWN_TIMEOUT.TotalMilliseconds);
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Error while stopping {0}", _params.ClientProcessName);
                }
                finally
                {
                    // The lock is released before the kill and channel removal, and those steps
                    // run even after an error.
                    _locker.Unlock();
                    killProcessIfRunning();
                    unregisterChannel();
                }
            }).BeginInvoke(null, null).AsyncWaitHandle.WaitOne((int)CLIENT_PROCESS_SHUTDOWN_TIMEOUT.TotalMilliseconds, false);
        }
        #endregion

        #region Channel
        private void registerChannel()
        {
            _locker.Lock();
            try
            {
                // Checked again under the lock so that concurrent Start calls register only one
                // channel.
                if (_channel == null)
                    _channel = RegisterIpcChannel(_params.IpcPortNameTmpl, _params.IpcChannelName);
            }
            finally
            {
                _locker.Unlock();
            }
        }
        private void unregisterChannel()
        {
            // Unlocked early exit; the check is repeated under the lock.
            if (_channel == null)
                return;

            _locker.Lock();
            try
            {
                if (_channel != null)
                {
                    ChannelServices.UnregisterChannel(_channel);
                    _channel = null;
                }
            }
            catch (ArgumentException e)
            {
                Log.Warn(e, "IPC channel is not registered.");
            }
            catch (Exception e)
            {
                Log.Warn(e, "IPC channel cannot be unregistered.");
            }
            finally
            {
                _locker.Unlock();
            }
        }
        #endregion

        public void SetPath(PathInfo pathInfo)
        {
            _pathInfo = pathInfo;
        }

        #region ProcessInfo
        private bool isProcessRunning()
        {
            return (!(findProcessId() == ProcessUtil.INVALID_PROCESS_ID));
        }

        /// <summary>
        /// Returns null when no process is found or when it exits between the id lookup and
        /// GetProcessById; the caller disposes the result.
        /// </summary>
        private Process getProcess()
        {
            uint id = findProcessId();
            if (id == ProcessUtil.INVALID_PROCESS_ID)
                return null;

            try
            {
                return Process.GetProcessById((int)id);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Error while getting process {0} by id {1}.", _params.ClientProcessName, id);
                return null;
            }
        }

        /// <summary>
        /// Used after Stop's graceful wait and when a queued call times out.
        /// </summary>
        private void killProcessIfRunning()
        {
            using (Process p = getProcess())
            {
                if (p == null) return;

                Log.Warn("Forcing {0} shutdown.", _params.ClientProcessName);
                try
                {
                    p.Kill();
                }
                catch (Exception e)
                {
                    Log.Warn(e, "Error while stopping {0} forcedly. Process must be exited before.",
                             _params.ClientProcessName);
                }
            }
        }
        #endregion
    }
}
