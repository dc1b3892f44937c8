/*
 * Hosts the agent's component manager: it adds two named system events to the exit wait handles
 * inherited from the base host. In normal run mode it also holds a named mutex for the host's
 * lifetime, so a second agent that asks for the same instance-dependent name fails to start. The
 * constructor tries to open the stop-request event. StartCore claims the mutex before the base
 * start runs, and StopCore releases it before the base stop runs.
 */
namespace QUAREVIA.CustomerExperience.AgentService
{
    using System;
    using System.Collections.Generic;
    using System.Security.AccessControl;
    using System.Threading;

    using QUAREVIA.CustomerExperience.Common;
    using QUAREVIA.Framework.Core.Components.Host;
    using QUAREVIA.Framework.Core.Utility;

    public class AgentComponentManagerHost : ComponentManagerHost
    {
        /******   Fields Declaration   ******/
        private readonly EventWaitHandle _agentStopRequestedWaitHandle;
        /// <summary>
        /// Named auto-reset event that is created, or joined if the name already exists, when the
        /// object is built; GetExitWaitHandles always includes it.
        /// </summary>
        private readonly EventWaitHandle _zallabexClosedWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, AgentContext.ZallabexExitWaitHandleName);

        /// <summary>
        /// Holds a value only while this process owns the mutex; StopCore checks it to decide
        /// whether to release.
        /// </summary>
        private Mutex _ceComponentManagerRunningStateMutex;

        public AgentComponentManagerHost(string consoleCaption, string serviceName, string configurationFilePath, TimeSpan delayBeforeComponentManagerStartUp)
            : base(consoleCaption, serviceName, configurationFilePath, delayBeforeComponentManagerStartUp)
        {
            // The stop-request event is only opened, never created, so if no other process has
            // created it the field stays null and GetExitWaitHandles leaves it out; missing rights
            // are logged and end the same way.
            try
            {
                _agentStopRequestedWaitHandle = EventWaitHandle.OpenExisting(AgentContext.GetAgentStopRequestedWaitHandleName(), EventWaitHandleRights.Synchronize);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Warn(ex, "Not enough rights to open AgentStopRequestedWaitHandle.");
            }
        }

        protected override WaitHandle[] GetExitWaitHandles()
        {
            var waitHandles = new List<WaitHandle>(base.GetExitWaitHandles());
            waitHandles.Add(_zallabexClosedWaitHandle);

            if (_agentStopRequestedWaitHandle != null)
            {
                waitHandles.Add(_agentStopRequestedWaitHandle);
            }

            return waitHandles.ToArray();
        }

        protected override void StartCore()
        {
            if (AppRunMode == AppRunMode.Normal)
            {
                try
                {
                    bool mutexCaptured;
                    string mutexName = AgentContext.MakeInstanceDependentName("CustomerExperienceAgent");
                    Log.Debug("Creating mutex with name '{0}'.", mutexName);
                    // With initiallyOwned true, a createdNew of false means the name already
                    // existed and this thread does not own the mutex; clearing the field stops
                    // StopCore from releasing a mutex it never acquired.
                    _ceComponentManagerRunningStateMutex = new Mutex(true, mutexName, out mutexCaptured);
                    if (!mutexCaptured)
                    {
                        _ceComponentManagerRunningStateMutex = null;
                        throw new AnotherInstanceOfAppIsRunningException(string.Format("Failed to capture the CE Agent '{0}' mutex.", mutexName));
                    }
                }
                catch (AnotherInstanceOfAppIsRunningException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "Failed to check weather another instance of CE Agent is already running.");
                }
            }

            base.StartCore();
        }

        protected override void StopCore()
        {
            if (AppRunMode == AppRunMode.Normal && _ceComponentManagerRunningStateMutex != null)
            {
                try
                {
                    _ceComponentManagerRunningStateMutex.ReleaseMutex();
                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "Failed to release mutex.");
                }
            }

            base.StopCore();
        }
    }
}
