namespace QUAREVIA.Framework.Core.Components.Host
{
    using System;
    using System.Collections.Generic;
    using System.ServiceProcess;
    using System.Threading;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Core.Utility.Shell;

    /// <summary>
    /// Runs an application in one of the <see cref="AppRunMode"/> modes: as a Windows service when
    /// the process runs as one, in a console when the command line holds <c>/console</c>, otherwise
    /// in the desktop session. <see cref="Start"/> waits the start delay, calls
    /// <see cref="StartCore"/>, waits until one of <see cref="GetExitWaitHandles"/> is signalled (or
    /// the service is stopped) and calls <see cref="StopCore"/>.
    /// </summary>
    public abstract class BaseApplicationHost
    {
        private const string CONSOLE_SWITCH = "/console";

        private readonly string _consoleCaption;
        private readonly string _serviceName;
        private readonly TimeSpan _delayBeforeStart;
        private readonly ManualResetEvent _stopRequested = new ManualResetEvent(false);
        private readonly ManualResetEvent _enterPressed = new ManualResetEvent(false);

        /// <summary>
        /// Creates the host.
        /// </summary>
        /// <param name="consoleCaption">Text shown in the console in <see cref="AppRunMode.Normal"/> mode.</param>
        /// <param name="serviceName">Name of the Windows service in <see cref="AppRunMode.Service"/> mode.</param>
        /// <param name="delayBeforeStart">Time waited before <see cref="StartCore"/> is called.</param>
        protected BaseApplicationHost(string consoleCaption, string serviceName, TimeSpan delayBeforeStart)
        {
            _consoleCaption = consoleCaption;
            _serviceName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(serviceName, "serviceName");
            _delayBeforeStart = delayBeforeStart;
        }

        /// <summary>
        /// Mode the host runs in; set by <see cref="Start"/>.
        /// </summary>
        public AppRunMode AppRunMode { get; private set; }

        /// <summary>
        /// Runs the application and returns when it has stopped.
        /// </summary>
        public void Start()
        {
            AppRunMode = determineRunMode();
            Log.Info("[BaseApplicationHost.Start] Starting '{0}' in {1} mode.", _serviceName, AppRunMode);

            if (AppRunMode == AppRunMode.Service)
            {
                ServiceBase.Run(new ApplicationHostService(this, _serviceName));
            }
            else
            {
                Run();
            }

            Log.Info("[BaseApplicationHost.Start] '{0}' stopped.", _serviceName);
        }

        /// <summary>
        /// Starts the application's work.
        /// </summary>
        protected abstract void StartCore();

        /// <summary>
        /// Stops the application's work.
        /// </summary>
        protected abstract void StopCore();

        /// <summary>
        /// Handles whose signal stops the application: in <see cref="AppRunMode.Normal"/> mode the
        /// one set when Enter is pressed in the console, otherwise none.
        /// </summary>
        protected virtual WaitHandle[] GetExitWaitHandles()
        {
            return AppRunMode == AppRunMode.Normal ? new WaitHandle[] { _enterPressed } : new WaitHandle[0];
        }

        /// <summary>
        /// Start, wait and stop; runs on the service's thread in <see cref="AppRunMode.Service"/> mode.
        /// </summary>
        internal void Run()
        {
            if (AppRunMode == AppRunMode.Normal)
            {
                Console.WriteLine(_consoleCaption);
                new Thread(waitForEnter) { Name = "Console input", IsBackground = true }.Start();
            }

            if (_delayBeforeStart > TimeSpan.Zero && _stopRequested.WaitOne(_delayBeforeStart))
            {
                return;
            }

            try
            {
                StartCore();
            }
            catch (AnotherInstanceOfAppIsRunningException ex)
            {
                Log.Warn(ex, "[BaseApplicationHost.Run] '{0}' is already running; this instance exits.", _serviceName);
                return;
            }

            List<WaitHandle> exitHandles = new List<WaitHandle>(GetExitWaitHandles());
            exitHandles.Add(_stopRequested);
            int signalled = WaitHandle.WaitAny(exitHandles.ToArray());
            Log.Info("[BaseApplicationHost.Run] Exit signal {0} received; stopping '{1}'.", signalled, _serviceName);

            StopCore();
        }

        /// <summary>
        /// Makes <see cref="Run"/> stop the application.
        /// </summary>
        internal void RequestStop()
        {
            _stopRequested.Set();
        }

        private static AppRunMode determineRunMode()
        {
            if (ProcessUtil.IsCurrentProcessRunningAsService())
            {
                return AppRunMode.Service;
            }

            foreach (string argument in Environment.GetCommandLineArgs())
            {
                if (string.Equals(argument, CONSOLE_SWITCH, StringComparison.OrdinalIgnoreCase))
                {
                    return AppRunMode.Normal;
                }
            }

            return AppRunMode.Desktop;
        }

        private void waitForEnter()
        {
            // Without a console input (end of stream) the line is null and the application keeps
            // running until another exit signal.
            if (Console.ReadLine() != null)
            {
                _enterPressed.Set();
            }
        }
    }
}
