using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using MSG = QUAREVIA.Framework.UI.Controls.Utility.Win32.MSG;


namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
    using StopMessagePumpDelegate = System.Action;

    /// <summary>
    /// Implements message queue functionality.
    /// </summary>
    internal sealed class WmQueuePump
    {
        #region Nested types

        private sealed class PostedAction
        {
            public PostedAction(Delegate action, params object[] args)
            {
                _action = action;
                _args = args;
                // The Guid only ties the enqueue and process log lines together.
                _id = Guid.NewGuid();
            }

            public Delegate Action => _action;
            public object[] Args => _args;
            public Guid Id => _id;

            public readonly Delegate _action;
            public readonly object[] _args;
            public readonly Guid _id;
        }

        #endregion

        #region Fields

        private readonly Queue<PostedAction> _postedActionQueue = new Queue<PostedAction>();
        private readonly object _postedActionQueueSyncRoot = new object();

        private readonly string _queueName; // The name of a queue used in log and error messages.

        private Thread? _pumpingThread;
        private volatile int _pumpingThreadId;
        
        private ManualResetEvent? _pumpingStartEvent;

        /// <summary>
        /// Read and written only on the pump thread, through the stop action, so no lock is needed.
        /// </summary>
        private bool _toPumpMessageQueue;

        #endregion
        
        private const int THREAD_START_TIMEOUT = 5000;
        private const int THREAD_STOP_TIMEOUT = 5000;
        /// <summary>
        /// 0x401 is WM_USER + 1, a private thread message; it only wakes the pump, while the work
        /// itself sits in _postedActionQueue.
        /// </summary>
        private const int WM_POST_ACTION = 0x401;
        private const int GET_MESSAGE_FAILED = -1;

        // Thread apartment state to start pumping thread.
        private readonly ApartmentState _apartmentState;

        /// <summary>
        /// Initializes a new instance of the <see cref="WmQueuePump"/> class.
        /// </summary>
        /// <param name="queueName">The name of the queue.</param>
        /// <param name="apartmentState">Thread apartment state to start pumping thread.</param>
        /// <exception cref="ArgumentNullException"><paramref name="queueName"/> is <see langword="null"/>.</exception>
        public WmQueuePump(string queueName, ApartmentState apartmentState)
        {
            _queueName = QUAREVIAUtils.EnsureArgumentNotNull(queueName, "queueName");
            _toPumpMessageQueue = true;
            _apartmentState = apartmentState;

            startPumpingThread();
        }

        /// <summary>
        /// Posts to the queue the action.
        /// </summary>
        /// <param name="action">The action to post.</param>
        /// <param name="args">The optional arguments for action.</param>
        /// <exception cref="ArgumentNullException"><paramref name="action"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">The queue is not opened.</exception>
        public void PostAction(Delegate action, params object[] args)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(action, "action");
            QUAREVIAUtils.Verify(_pumpingThread != null, "The queue pump is stopped.");

            PostedAction postedAction = new PostedAction(action, args);
            Log.Debug("[WmQueuePump.PostAction] Enqueue a custom action - |{0}|.", postedAction.Id);
            // The action is enqueued before the message is posted, so the pump always finds it
            // when the message arrives.
            lock (_postedActionQueueSyncRoot)
            {
                _postedActionQueue.Enqueue(postedAction);
            }

            // A failed post is only logged; the action stays queued and runs with the next
            // successful wake-up.
            postThreadMessage(WM_POST_ACTION, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Stops message pump thread.
        /// </summary>
        /// <returns>Value indicating whether the thread has been stopped.</returns>
        /// <exception cref="InvalidOperationException">The message pump thread has already been stopped.</exception>
        public bool Stop()
        {
            QUAREVIAUtils.Verify(_pumpingThread != null, "The queue pump is stopped.");

            Log.Info("[WmQueuePump.Stop] Stop the message pump thread '{0}'...", _queueName);
            Log.Info("[WmQueuePump.Stop] The number of unprocessed custom actions is {0}", _postedActionQueue.Count);

            // The stop flag is queued like any other action, so everything posted earlier runs
            // before the loop exits.
            PostAction(new StopMessagePumpDelegate(() => { _toPumpMessageQueue = false; }));
            if (!_pumpingThread.Join(THREAD_STOP_TIMEOUT))
            {
                // Thread.Abort still works on .NET Framework 4.8; pumpMessageQueue resets the
                // abort so the thread can end quietly.
                _pumpingThread.Abort();
                _pumpingThread = null;

                Log.Warn("[WmQueuePump.Stop] Failed to stop the message pump thread.");

                return false;
            }

            _pumpingThread = null;
            Log.Info("[WmQueuePump.Stop] The message pump thread is stopped.");

            return true;
        }

        #region private members

        /// <summary>
        /// Opens the queue and creates the pumping thread.
        /// </summary>
        private void startPumpingThread()
        {
            _pumpingStartEvent = new ManualResetEvent(false);
            _pumpingThread = new Thread(pumpingThreadMethod);
            _pumpingThread.SetApartmentState(_apartmentState);
            _pumpingThread.Name = _queueName;
            _pumpingThread.IsBackground = true;
            _pumpingThread.Start();

            waitForQueueProcessingStart();
        }

        /// <summary>
        /// Waits for a signal indicating that the processing thread has started.
        /// </summary>
        private void waitForQueueProcessingStart()
        {
            // Waiting here ensures _pumpingThreadId is set and the thread's queue exists before
            // any PostThreadMessage, which fails for a thread without a queue.
            if (!_pumpingStartEvent!.WaitOne(THREAD_START_TIMEOUT, false))
            {
                string message =
                    String.Format("Failed to start message pumping thread for queue - '{0}'.", _queueName);

                Log.Error("[WmQueuePump.waitForPumpingStart] {0}", message);
                // Throws InvalidOperationException out of the constructor after a 5 s wait; the
                // background thread is left running.
                QUAREVIAUtils.Verify(false, message);
            }

            _pumpingStartEvent.Close();
            _pumpingStartEvent = null;
        }

        /// <summary>
        /// Message pumping thread method - pumps messages in the message queue, that belongs
        /// to the thread, by <see cref="WmQueuePump.pumpMessageQueue"/> method.
        /// After calling <see cref="WmQueuePump.Stop"/>, the method finishes working.
        /// </summary>
        private void pumpingThreadMethod()
        {
            // The id must be stored before the start event is set, since posting depends on it.
            _pumpingThreadId = Win32.GetCurrentThreadId();

            enforceCreationOfSystemQueue();
            _pumpingStartEvent!.Set();

            Log.Info("[WmQueuePump.pumpMessageQueue] Message pump start.");
            pumpMessageQueue();
            Log.Info("[WmQueuePump.pumpMessageQueue] Message pump has finished.");
        }

        /// <summary>
        /// Pumps the queue that belongs to the <see cref="WmQueuePump"/> object.
        /// </summary>
        /// <exception cref="ThreadAbortException">The thread was terminated via <see cref="Thread.Abort()"/> method.</exception>
        private void pumpMessageQueue()
        {
            MSG msg = new MSG();
            try
            {
                while (_toPumpMessageQueue)
                {
                    // GetMessage returns 0 on WM_QUIT, which is not -1, so WM_QUIT is just
                    // dispatched and the loop goes on until the stop flag clears.
                    if (Win32.GetMessage(ref msg, Win32.NullHandleRef, 0, 0) != GET_MESSAGE_FAILED)
                    {
                        processIncomeMessage(msg);
                    }
                    else
                    {
                        int err = Marshal.GetLastWin32Error();
                        Log.Error("[WmQueuePump.pumpMessageQueue] Failed to get message from the queue. Win32 error code: {0}.", err);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
                Log.Warn("[WmQueuePump.pumpMessageQueue] The thread was terminated via ThreadAbortException.");
            }
        }

        /// <summary>
        /// Processes an income message.
        /// </summary>
        /// <param name="msg">The incoming message.</param>
        private void processIncomeMessage(MSG msg)
        {
            if (msg.message == WM_POST_ACTION)
            {
                processPostedAction();
            }
            else
            {
                Win32.DispatchMessage(ref msg);
            }
        }

        /// <summary>
        /// Processes posted action.
        /// </summary>
        private void processPostedAction()
        {
            PostedAction postedAction = null!;
            // One wake-up drains the whole queue, so several posts merged into fewer messages
            // still lose no action.
            while (dequeuePostedAction(ref postedAction))
            {
                try
                {
                    Log.Verbose("[WmQueuePump.processPostedAction] Process a custom action - |{0}|.", postedAction.Id);
                    // An exception in one action is logged and the loop goes on with the next
                    // action.
                    postedAction.Action.DynamicInvoke(postedAction.Args);
                    Log.Verbose("[WmQueuePump.processPostedAction] The custom action - |{0}| is processed.", postedAction.Id);
                }
                catch (ThreadAbortException)
                {
                    // ThreadAbortException is ignored here.
                }
                catch (Exception e)
                {
                    Log.Error(e, "[WmQueuePump.processPostedAction] Unexpected exception in a custom action - |{0}|.", postedAction.Id);
                }
            }
        }

        private bool dequeuePostedAction(ref PostedAction postedAction)
        {
            lock (_postedActionQueueSyncRoot)
            {
                if (_postedActionQueue.Count == 0)
                {
                    return false;
                }

                postedAction = _postedActionQueue.Dequeue();
                return true;
            }
        }

        /// <summary>
        /// Posts message to the queue.
        /// </summary>
        /// <param name="msg">The message to post.</param>
        /// <param name="wParam">The first parameter.</param>
        /// <param name="lParam">The second parameter.</param>
        private void postThreadMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            int res = Win32.PostThreadMessage(_pumpingThreadId, msg, wParam, lParam);
            if (res == 0)
            {
                int err = Win32.GetLastError();
                string message =
                    String.Format("Failed to post message to the queue - '{0}'. Win32 error code: {1}.", _queueName, err);

                Log.Error("[WmQueuePump.postThreadMessage] {0}", message);
            }
        }

        /// <summary>
        /// Forces the system to create the message queue.
        /// </summary>
        private static void enforceCreationOfSystemQueue()
        {
            MSG msg = new MSG();
            // PeekMessage with no removal makes Windows create the thread's message queue.
            Win32.PeekMessage(ref msg, Win32.NullHandleRef, 0, 0, 0);
        }

        #endregion
    }
}
