/*
 * Serializes access to a controller shared across processes and runs callers' actions only once
 * cross-process signals allow. A named mutex serves as the lock, and two named manual-reset events
 * mark that remoting is ready and, optionally, that login is done. Actions are queued through a
 * QueuedTaskProcessor whose callback waits on the needed events, then runs the action or drops it.
 * CreateQueuedTaskProcessor must be called before any AsyncInvoke call, and
 * DestroyQueuedTaskProcessor releases pending waits so queued actions are skipped.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.IM.Service.Controller
{
    public class ControllerLocker : IDisposable
    {
        /// <summary>
        /// Limits each queued action's wait for its events; when it expires, the action is dropped
        /// and InvokeTimedOut is raised.
        /// </summary>
        private readonly TimeSpan _threadWaitTimeout = new TimeSpan(0, 0, 30);
        private readonly Mutex _lock;
        private readonly EventWaitHandle _eventRemoting;
        private readonly EventWaitHandle _eventLogin;
        private QueuedTaskProcessor _taskProcessor;
        private readonly string _queueThreadName;
        /// <summary>
        /// Volatile because the queue callback reads it while Create and Destroy write it from the
        /// caller's thread.
        /// </summary>
        private volatile bool _stoppingTaskProcessor;

        public ControllerLocker(
            DefaultExtAppController.Parameters parameters)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(parameters.ClientProcessName, "clientProcessName");
            QUAREVIAUtils.VerifyArgumentNotNull(parameters.ControllerMutexName, "controllerMutexName");
            QUAREVIAUtils.VerifyArgumentNotNull(parameters.RemotingInitializedName, "remotingInitializedName");
            _queueThreadName = parameters.ClientProcessName;
            // Opened without ownership; the constructor takes it only while creating the events,
            // so this is serialized with other holders of the same mutex name.
            _lock = new Mutex(false, parameters.ControllerMutexName);
            _lock.WaitOne();
            try
            {
                // Manual reset, so once set, every waiting action and every later action passes
                // until Reset is called.
                _eventRemoting = new EventWaitHandle(false, EventResetMode.ManualReset, parameters.RemotingInitializedName);
                if (!string.IsNullOrWhiteSpace(parameters.LoginCompleteName))
                    _eventLogin = new EventWaitHandle(false, EventResetMode.ManualReset, parameters.LoginCompleteName);
            }
            finally
            {
                _lock.ReleaseMutex();
            }
        }

        public void Lock()
        {
            _lock.WaitOne();
        }
        public void Unlock()
        {
            _lock.ReleaseMutex();
        }
        public void Reset()
        {
            _eventRemoting.Reset();
            if (_eventLogin != null) _eventLogin.Reset();
        }

        public void Set()
        {
            _eventRemoting.Set();
            if (_eventLogin != null)
                _eventLogin.Set();
        }

        public void AsyncInvoke(MethodInvoker action)
        {
            enqueueAction(action, _eventRemoting);
        }

        public void AsyncInvokeAfterLogin(MethodInvoker action)
        {
            // Without a login event name, login-gated actions wait only for remoting.
            enqueueAction(action, _eventLogin != null
                ? new WaitHandle[] { _eventRemoting, _eventLogin }
                : new WaitHandle[] { _eventRemoting });
        }

        private void enqueueAction(MethodInvoker action, params WaitHandle[] waitHandles)
        {
            // Actions sent before CreateQueuedTaskProcessor or after DestroyQueuedTaskProcessor
            // are logged and never run.
            if (_taskProcessor == null)
            {
                Log.Error("ControlLocker: '{0}' call rejected. CreateQueuedTaskProcessor() first.", action.Method.Name);
                return;
            }
            _taskProcessor.AsyncInvoke(
                actionInQueueThread, action, waitHandles);
        }

        private void actionInQueueThread(MethodInvoker action, WaitHandle[] waitHandles)
        {
            string name = action.Method.Name;
            try
            {
                Log.Info("Start invoking: '{0}'", name);
                // All handles must be signalled; for example, if remoting is set but login is not
                // within 30 seconds, the action times out.
                if (!WaitHandle.WaitAll(waitHandles, _threadWaitTimeout, true))
                {
                    Log.Info("Invoke timed out: '{0}'.", name);
                    if (InvokeTimedOut != null) InvokeTimedOut();
                    return;
                }

                // Checked after the wait because Destroy signals the events to wake waiters, which
                // then skip here.
                if (_stoppingTaskProcessor)
                {
                    Log.Info("Invoking '{0}' skipped.", name);
                    return;
                }

                Log.Info("Invoking proceed: '{0}'", name);
                action();
                Log.Info("End Invoking: '{0}'", name);
            }
            catch (Exception e)
            {
                // Errors from the action are logged and swallowed, so the queue callback never
                // throws.
                Log.Error(e, "Error on invoke: '{0}'", name);
            }
        }

        public event Action InvokeTimedOut;

        public void CreateQueuedTaskProcessor()
        {
            _stoppingTaskProcessor = false;
            _taskProcessor = new QueuedTaskProcessor(_queueThreadName);
        }

        public void DestroyQueuedTaskProcessor()
        {
            if (_taskProcessor == null) return;

            Log.Info("Destroying queue task processor.");
            _stoppingTaskProcessor = true;
            // Wakes queued waits before disposal, so they skip instead of blocking up to the
            // timeout.
            Set();
            _taskProcessor.Dispose();
            _taskProcessor = null;
        }

        public void Dispose()
        {
            // Repeated calls return early once the processor is null.
            DestroyQueuedTaskProcessor();
        }
    }
}
