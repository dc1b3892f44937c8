/*
 * Starts the thread-loading measurer through a ComponentManager built from CONFIGURATION, with the
 * threshold formatted in and a WorkerThreadInvoker registered as the external ISynchronizeInvoke
 * it watches. SetUp points DomainEnvironment.LogDirectory at a fresh temp folder and TearDown puts
 * the previous folder back, so the report ThreadLoading.log is written there. Tests stall the
 * invoker's thread by posting a sleep to it, then read the report; the invoker counts BeginInvoke
 * calls, which shows how many probes were queued and that none follow Shutdown.
 */
namespace SupportTools.Tests.ThreadLoadingMeasurer
{
    using System;
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Components;
    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Interop.DotNetFrameworkContract;

    /// <summary>
    /// The thread-loading measurer (part 049) as the host starts it: a component of the component
    /// configuration that probes the thread behind an <see cref="ISynchronizeInvoke"/> and writes a
    /// line for each stall at or above the threshold into its report in the log folder.
    /// </summary>
    [TestFixture]
    public class ThreadLoadingMeasurerTests
    {
        /// <summary>
        /// The {0} placeholder is filled with the threshold by string.Format; the XML holds no
        /// other braces, so formatting does not throw.
        /// </summary>
        private const string CONFIGURATION = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration xmlns=""http://www.quarevia.com/ComponentManager/FrameworkConfiguration"">
  <component name=""ThreadLoadingMeasurer"" type=""QUAREVIA.Framework.Service.ThreadLoadingMeasurer.ThreadLoadingMeasurer, QUAREVIA.Framework.Service.ThreadLoadingMeasurer"">
    <interface type=""QUAREVIA.Framework.Interop.DotNetFrameworkContract.IThreadLoadingMeasurer, QUAREVIA.Framework"" />
    <argument name=""ReportFileName"" value=""ThreadLoading.log"" />
    <argument name=""MeasurementDelay"" value=""20"" />
    <argument name=""OverloadingThreshold"" value=""{0}"" />
  </component>
</configuration>";

        private string _logDirectory;
        private string _previousLogDirectory;
        /// <summary>
        /// Stands for the watched thread; a new one per test, so probe counts start at zero.
        /// </summary>
        private WorkerThreadInvoker _invoker;

        [SetUp]
        public void SetUp()
        {
            _logDirectory = Path.Combine(Path.GetTempPath(), "SupportTools.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_logDirectory);
            // The previous log folder is saved before being replaced, so TearDown can restore it
            // for other fixtures.
            _previousLogDirectory = DomainEnvironment.LogDirectory;
            DomainEnvironment.LogDirectory = _logDirectory;
            _invoker = new WorkerThreadInvoker();
        }

        [TearDown]
        public void TearDown()
        {
            // Dispose ends the invoker's thread once its queue is drained, before the folder is
            // deleted.
            _invoker.Dispose();
            DomainEnvironment.LogDirectory = _previousLogDirectory;
            Directory.Delete(_logDirectory, true);
        }

        [Test]
        public void StallOfTheWatchedThreadIsReportedInTheLogFolder()
        {
            ComponentManager manager = startManager(100);
            Assert.IsNotNull(manager.GetInstance<IThreadLoadingMeasurer>());

            // The first pause lets probing begin; the 400 ms sleep then blocks the watched thread
            // so queued probes wait behind it, and the 800 ms pause leaves time for that sleep to
            // end and for the late probes to be answered and reported.
            Thread.Sleep(100);
            _invoker.Post(() => Thread.Sleep(400));
            Thread.Sleep(800);
            manager.Shutdown();

            string[] lines = File.ReadAllLines(Path.Combine(_logDirectory, "ThreadLoading.log"));
            Assert.IsNotEmpty(lines, "The stall was not reported.");
            // Lines are tab-separated; the line with the largest elapsed value in field 3 is
            // chosen, so shorter stalls in the report do not matter.
            string[] fields = lines.Select(line => line.Split('\t')).OrderByDescending(f => int.Parse(f[3])).First();
            Assert.AreEqual(5, fields.Length, "start, finish, probe id, elapsed ms, correction ms");
            // A probe queued after the 400 ms sleep had already begun waits less than 400 ms, so
            // the bound is set at 300.
            Assert.GreaterOrEqual(int.Parse(fields[3]), 300);
            // Start and finish are written month first, with milliseconds.
            DateTime start = DateTime.ParseExact(fields[0], "MM-dd-yyyy HH:mm:ss.fff", null);
            DateTime finish = DateTime.ParseExact(fields[1], "MM-dd-yyyy HH:mm:ss.fff", null);
            Assert.GreaterOrEqual((finish - start).TotalMilliseconds, 300);
        }

        [Test]
        public void ProbesAnsweredWithinTheThresholdAreNotReported()
        {
            // With a 2000 ms threshold and only 400 ms of running, no probe can be late enough to
            // report; ReadAllLines would throw if the report were never created.
            ComponentManager manager = startManager(2000);
            Thread.Sleep(400);
            manager.Shutdown();

            // More than one BeginInvoke proves the thread was probed repeatedly during those 400
            // ms.
            Assert.Greater(_invoker.InvokeCount, 1, "The watched thread was not probed.");
            Assert.IsEmpty(File.ReadAllLines(Path.Combine(_logDirectory, "ThreadLoading.log")));
        }

        [Test]
        public void NoProbeIsQueuedAfterShutdown()
        {
            ComponentManager manager = startManager(100);
            Thread.Sleep(200);
            manager.Shutdown();

            // The count taken at Shutdown must not grow during the next 200 ms.
            int probes = _invoker.InvokeCount;
            Thread.Sleep(200);
            Assert.AreEqual(probes, _invoker.InvokeCount);
        }

        [Test]
        public void StartupFailsWithoutTheThreadToWatch()
        {
            // No external components are given, so there is no ISynchronizeInvoke to watch;
            // Startup throws and the manager ends Stopped.
            ComponentManager manager = new ComponentManager(string.Format(CONFIGURATION, 100), null, null);
            Assert.Throws<ComponentConfigurationException>(() => manager.Startup());
            Assert.AreEqual(StateEnum.Stopped, manager.SystemStatus);
        }

        private ComponentManager startManager(int overloadingThreshold)
        {
            // The invoker is registered under ISynchronizeInvoke, the interface the measurer's
            // configuration is resolved against.
            ExternalComponent watchedThread = new ExternalComponent(new[] { typeof(ISynchronizeInvoke) }, _invoker);
            ComponentManager manager = new ComponentManager(string.Format(CONFIGURATION, overloadingThreshold), null, new[] { watchedThread });
            manager.Startup();
            return manager;
        }

        /// <summary>
        /// A thread that runs the delegates queued to it in order, as a UI thread runs BeginInvoke calls.
        /// </summary>
        private sealed class WorkerThreadInvoker : ISynchronizeInvoke, IDisposable
        {
            /// <summary>
            /// BlockingCollection defaults to a FIFO queue, so delegates run in the order they were
            /// added.
            /// </summary>
            private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
            private readonly Thread _thread;
            /// <summary>
            /// Counts BeginInvoke calls only; Post does not touch it, so the test's own stall is
            /// never counted as a probe.
            /// </summary>
            private int _invokeCount;

            public WorkerThreadInvoker()
            {
                _thread = new Thread(run) { IsBackground = true };
                _thread.Start();
            }

            public int InvokeCount
            {
                // Read with Volatile.Read as the test thread reads what the measurer's thread
                // increments with Interlocked.
                get { return Volatile.Read(ref _invokeCount); }
            }

            public bool InvokeRequired
            {
                // True on any thread but the invoker's own.
                get { return Thread.CurrentThread != _thread; }
            }

            public IAsyncResult BeginInvoke(Delegate method, object[] args)
            {
                Interlocked.Increment(ref _invokeCount);
                _queue.Add(() => method.DynamicInvoke(args));
                // Callers get no IAsyncResult back, and EndInvoke is not supported, so only
                // fire-and-forget calls work.
                return null;
            }

            public object EndInvoke(IAsyncResult result)
            {
                throw new NotSupportedException();
            }

            public object Invoke(Delegate method, object[] args)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Queues work without counting it, for the test to block the thread.
            /// </summary>
            public void Post(Action action)
            {
                _queue.Add(action);
            }

            public void Dispose()
            {
                // After CompleteAdding the consuming loop ends once the queue is empty, and any
                // further Add throws InvalidOperationException.
                _queue.CompleteAdding();
            }

            private void run()
            {
                // Blocks while the queue is empty and finishes only after CompleteAdding and the
                // last item.
                foreach (Action action in _queue.GetConsumingEnumerable())
                {
                    action();
                }
            }
        }
    }
}
