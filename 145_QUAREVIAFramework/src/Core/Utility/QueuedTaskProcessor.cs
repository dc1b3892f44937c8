using System;
using System.Collections.Generic;
using System.Threading;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Runs delegates one after another, in the order queued, on a thread of its own. A delegate
    /// that throws is logged and the queue goes on. <see cref="Dispose"/> lets the queued
    /// delegates run and then ends the thread.
    /// </summary>
    public sealed class QueuedTaskProcessor : IDisposable
    {
        private readonly object _syncRoot = new object();
        private readonly Queue<KeyValuePair<Delegate, object[]>> _tasks = new Queue<KeyValuePair<Delegate, object[]>>();
        private readonly Thread _thread;
        private bool _isStopping;

        /// <summary>Starts the processing thread, named <paramref name="threadName"/>.</summary>
        public QueuedTaskProcessor(string threadName)
        {
            _thread = new Thread(processTasks) { Name = threadName, IsBackground = true };
            _thread.Start();
        }

        /// <summary>Queues a call of <paramref name="method"/> with <paramref name="args"/>.</summary>
        public void AsyncInvoke(Delegate method, params object[] args)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(method, "method");
            lock (_syncRoot)
            {
                QUAREVIAUtils.Verify(!_isStopping, "The task processor '{0}' is disposed.", _thread.Name);
                _tasks.Enqueue(new KeyValuePair<Delegate, object[]>(method, args));
                Monitor.Pulse(_syncRoot);
            }
        }

        /// <summary>Waits until the queued delegates have run and ends the thread.</summary>
        public void Dispose()
        {
            lock (_syncRoot)
            {
                if (_isStopping)
                {
                    return;
                }
                _isStopping = true;
                Monitor.Pulse(_syncRoot);
            }

            if (Thread.CurrentThread != _thread)
            {
                _thread.Join();
            }
        }

        private void processTasks()
        {
            while (true)
            {
                KeyValuePair<Delegate, object[]> task;
                lock (_syncRoot)
                {
                    while (_tasks.Count == 0 && !_isStopping)
                    {
                        Monitor.Wait(_syncRoot);
                    }
                    if (_tasks.Count == 0)
                    {
                        return;
                    }
                    task = _tasks.Dequeue();
                }

                EventsHelper.SafeInvoke(task.Key, task.Value);
            }
        }
    }
}
