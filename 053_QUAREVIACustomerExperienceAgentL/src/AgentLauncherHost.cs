/*
 * Hosts the agent launcher inside the application host framework, starting and stopping one
 * AgentLauncher created when the host is built. In Desktop mode, StartCore first takes a named,
 * instance-dependent mutex, so a second desktop launcher fails with
 * AnotherInstanceOfAppIsRunningException. StopCore releases that mutex before stopping the
 * launcher, and other modes go straight to the launcher. GetExitWaitHandles decides whether the
 * base class's exit handles are used.
 */
using System;
using System.Diagnostics;
using System.Threading;
using QUAREVIA.Framework.Core.Components.Host;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Metadata;

namespace QUAREVIA.CustomerExperience.AgentLauncher
{
    public class AgentLauncherHost : BaseApplicationHost
    {
        public AgentLauncherHost(string consoleCaption,
                                 string serviceName)
            : base(consoleCaption, serviceName, TimeSpan.Zero)
        {}

        /// <summary>
        /// Returns an empty array, so no exit handles are supplied, when the process runs as a
        /// service or the command line selects the RithmicPaperTrading account system; otherwise
        /// the base class's handles are used.
        /// </summary>
        protected override WaitHandle[] GetExitWaitHandles()
        {
            if (ProcessUtil.IsCurrentProcessRunningAsService() ||
                Util.GetAgentAccountSystemFromCommandLine() == AccountSystem.RithmicPaperTrading)
            {
                return new WaitHandle[0];
            }

            return base.GetExitWaitHandles();
        }

        protected override void StartCore()
        {
            switch (AppRunMode)
            {
                case AppRunMode.Desktop:
                {
                    try
                    {
                        bool createdNew;
                        var mutexName = AgentContext.MakeInstanceDependentName("CustomerExperienceLauncher");
                        Log.Debug("Creating mutex with name '{0}'.", mutexName);
                        // The first argument requests initial ownership, and createdNew comes back
                        // false when a mutex with this name already exists, meaning another
                        // launcher for the same instance holds it.
                        _ceLauncherRunningStateMutex = new Mutex(true, mutexName, out createdNew);
                        if (!createdNew)
                        {
                            // Cleared before throwing so StopCore does not try to release a mutex
                            // this process never owned.
                            _ceLauncherRunningStateMutex = null;
                            throw new AnotherInstanceOfAppIsRunningException(string.Format("Failed to capture '{0}' mutex.", mutexName));
                        }
                    }
                    catch (AnotherInstanceOfAppIsRunningException)
                    {
                        // The duplicate-instance error is rethrown to abort startup; any other
                        // mutex failure is only logged, and startup continues without the guard.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(ex, "Failed to check weather another instance of CE Agent Launcher is already running.");
                    }

                    // Desktop mode then falls through to the launcher start shared by all modes.
                    goto default;
                }

                default:
                {
                    _agentLauncher.Start();
                    break;
                }
            }
        }

        protected override void StopCore()
        {
            switch (AppRunMode)
            {
                case AppRunMode.Desktop:
                {
                    if (_ceLauncherRunningStateMutex != null)
                    {
                        try
                        {
                            _ceLauncherRunningStateMutex.ReleaseMutex();
                        }
                        catch (Exception ex)
                        {
                            Log.Warn(ex, "Failed to release mutex.");
                        }
                    }

                    goto default;
                }

                default:
                {
                    // The flag passed to Stop is true only in Service mode.
                    _agentLauncher.Stop(AppRunMode == AppRunMode.Service);
                    break;
                }
            }
        }

        /// <summary>
        /// Non-null only when this process created and owns the named mutex in Desktop mode.
        /// </summary>
        private Mutex _ceLauncherRunningStateMutex;
        private readonly AgentLauncher _agentLauncher = AgentLauncher.CreateLauncher();
    }
}
