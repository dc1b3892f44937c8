/*
 * Tests the component manager and its host with nested components that record each construction,
 * load, start, stop and unload in a shared static event list. The XML configuration names
 * components by assembly-qualified nested type names. The manager creates a dependency before its
 * consumer, loads loadable components, starts runnable ones in dependency order and stops them in
 * reverse. Other tests cover constructors filled from external components and CreateObject
 * arguments, injection into a registered consumer, a missing dependency, and a host that runs
 * until an exit handle is set. Because the event list and start signal are static, SetUp resets
 * them before each test.
 */
namespace Framework.Tests.Components
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Components;
    using QUAREVIA.Framework.Core.Components.Host;
    using QUAREVIA.Framework.Core.ComponentsContract;

    /// <summary>
    /// The component manager and the component host: a configuration file's components are created
    /// with their arguments and dependencies, started in order and stopped in reverse order.
    /// </summary>
    [TestFixture]
    public class ComponentManagerTests
    {
        /// <summary>
        /// Consumer is listed before Clock yet created after it; the interface element registers
        /// Clock under IClock, the type the consumer's constructor asks for. Argument values are
        /// text, converted to the types ClockComponent's constructor requests (TimeSpan, int,
        /// AppRunMode).
        /// </summary>
        private const string CONFIGURATION = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration xmlns=""http://www.quarevia.com/ComponentManager/FrameworkConfiguration"">
  <component name=""Consumer"" type=""Framework.Tests.Components.ComponentManagerTests+ConsumingComponent, Framework.Tests"" />
  <component name=""Clock"" type=""Framework.Tests.Components.ComponentManagerTests+ClockComponent, Framework.Tests"">
    <interface type=""Framework.Tests.Components.ComponentManagerTests+IClock, Framework.Tests"" />
    <argument name=""label"" value=""main clock"" />
    <argument name=""period"" value=""00:00:10"" />
    <argument name=""count"" value=""3"" />
    <argument name=""mode"" value=""desktop"" />
  </component>
</configuration>";

        /// <summary>
        /// Static because the manager builds the components from type names and cannot hand them
        /// the fixture instance.
        /// </summary>
        private static readonly List<string> _events = new List<string>();
        /// <summary>
        /// ConsumingComponent.Start sets this, the last start in the order; TestHost adds it to its
        /// exit handles.
        /// </summary>
        private static readonly ManualResetEvent _allStarted = new ManualResetEvent(false);

        [SetUp]
        public void SetUp()
        {
            _events.Clear();
            _allStarted.Reset();
        }

        [Test]
        public void StartupCreatesDependenciesFirstAndShutdownStopsInReverseOrder()
        {
            // The third argument takes external components, as the second test shows; here both
            // optional arguments are null.
            ComponentManager manager = new ComponentManager(CONFIGURATION, null, null);
            manager.Startup();

            Assert.AreEqual(StateEnum.Running, manager.SystemStatus);
            // Creation follows dependencies, not file order; loading comes after every creation
            // and before any start.
            Assert.AreEqual(new[] { "create Clock", "create Consumer", "load Clock", "start Clock", "start Consumer" }, _events.ToArray());

            // Looking up by interface and component name returns the very instance the consumer
            // was given.
            ClockComponent clock = (ClockComponent)manager.GetInstance<IClock>("Clock");
            Assert.AreSame(clock, manager.GetInstance<ConsumingComponent>().Clock);
            Assert.AreEqual("main clock", clock.Label);
            Assert.AreEqual(TimeSpan.FromSeconds(10), clock.Period);
            Assert.AreEqual(3, clock.Count);
            Assert.AreEqual(AppRunMode.Desktop, clock.Mode);
            // No "missing" argument is configured, so the default passed to GetOptionalArgument
            // comes back.
            Assert.AreEqual("fallback", clock.Missing);
            // An unknown component name gives null, not an exception.
            Assert.IsNull(manager.GetInstance<IClock>("Other"));

            // Cleared so the next assertion sees only shutdown events.
            _events.Clear();
            manager.Shutdown();

            Assert.AreEqual(StateEnum.Stopped, manager.SystemStatus);
            // Stops run in reverse start order, and unloading comes after every stop.
            Assert.AreEqual(new[] { "stop Consumer", "stop Clock", "unload Clock" }, _events.ToArray());
        }

        [Test]
        public void ExternalComponentsAndCreateObjectArgumentsFillConstructors()
        {
            // InstanceConfigurationOf supplies an IInstanceConfiguration with no arguments, so
            // each property takes its default.
            ClockComponent external = new ClockComponent(InstanceConfigurationOf("<component xmlns='" + ComponentManager.NamespaceUri + "'/>"));
            ComponentManager manager = new ComponentManager(
                "<configuration xmlns='" + ComponentManager.NamespaceUri + "'/>", null,
                new[] { new ExternalComponent(new[] { typeof(IClock) }, external) });
            manager.Startup();

            // CreateObject fills Bundle's constructor: IClock from the registered components, the
            // string from the given argument, and IComponentManager with the manager itself.
            Bundle bundle = manager.CreateObject<Bundle>("extra");
            Assert.AreSame(external, bundle.Clock);
            Assert.AreEqual("extra", bundle.Text);
            Assert.AreSame(manager, bundle.ComponentManager);

            manager.Shutdown();
        }

        [Test]
        public void ConsumerGetsComponentWhenManagerStarts()
        {
            ClockConsumer consumer = new ClockConsumer();
            // The consumer is registered with the static DependencyInjector before startup; the
            // finally removes it so it does not reach other tests.
            DependencyInjector.AddConsumer(consumer);
            try
            {
                ComponentManager manager = new ComponentManager(CONFIGURATION, null, null);
                manager.Startup();
                // Injection happens during Startup and hands over the same instance that
                // GetInstance returns.
                Assert.AreSame(manager.GetInstance<IClock>(), consumer.Clock);
                manager.Shutdown();
            }
            finally
            {
                DependencyInjector.RemoveConsumer(consumer);
            }
        }

        [Test]
        public void StartupFailsWhenADependencyIsMissing()
        {
            // ConsumingComponent needs an IClock, but nothing in this configuration supplies one.
            string configuration = "<configuration xmlns='" + ComponentManager.NamespaceUri + "'>" +
                                   "<component type='Framework.Tests.Components.ComponentManagerTests+ConsumingComponent, Framework.Tests'/></configuration>";
            ComponentManager manager = new ComponentManager(configuration, null, null);

            Assert.Throws<ComponentConfigurationException>(manager.Startup);
            // After the failed startup the manager reports Stopped, not a state in between.
            Assert.AreEqual(StateEnum.Stopped, manager.SystemStatus);
        }

        [Test]
        public void HostReadsConfigurationFileRunsComponentsUntilExitSignalAndStopsThem()
        {
            string path = Path.Combine(Path.GetTempPath(), "ComponentManagerTests-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(path, CONFIGURATION);
            try
            {
                // Start blocks until an exit handle fires. ConsumingComponent.Start sets
                // _allStarted, so the host begins shutting down right after startup and has
                // stopped every component by the time Start returns.
                new TestHost(path).Start();
            }
            finally
            {
                File.Delete(path);
            }

            // The host gives the same life cycle as Startup followed by Shutdown on a manager.
            Assert.AreEqual(new[] { "create Clock", "create Consumer", "load Clock", "start Clock", "start Consumer", "stop Consumer", "stop Clock", "unload Clock" }, _events.ToArray());
        }

        /// <summary>
        /// Gets an IInstanceConfiguration by starting a throwaway manager whose only component
        /// keeps the configuration handed to its constructor.
        /// </summary>
        private static IInstanceConfiguration InstanceConfigurationOf(string xml)
        {
            string configuration = "<configuration xmlns='" + ComponentManager.NamespaceUri + "'>" +
                                   "<component type='Framework.Tests.Components.ComponentManagerTests+ConfigurationCapture, Framework.Tests'/></configuration>";
            ComponentManager manager = new ComponentManager(configuration, null, null);
            manager.Startup();
            return manager.GetInstance<ConfigurationCapture>().Configuration;
        }

        public interface IClock
        {
        }

        public sealed class ClockComponent : IClock, IRunnableComponent, ILoadableComponent
        {
            public ClockComponent(IInstanceConfiguration configuration)
            {
                _events.Add("create Clock");
                // The out form gives the argument's text; the typed overloads below convert the
                // argument or return the given default.
                configuration.GetOptionalArgument("label", out string label);
                Label = label;
                Period = configuration.GetOptionalArgument("period", TimeSpan.Zero);
                Count = configuration.GetOptionalArgument("count", 0);
                Mode = configuration.GetOptionalArgument("mode", AppRunMode.Normal);
                Missing = configuration.GetOptionalArgument("missing", "fallback");
            }

            public string Label { get; private set; }
            public TimeSpan Period { get; private set; }
            public int Count { get; private set; }
            public AppRunMode Mode { get; private set; }
            public string Missing { get; private set; }

            public void Load() { _events.Add("load Clock"); }
            public void Unload() { _events.Add("unload Clock"); }
            public void Start() { _events.Add("start Clock"); }
            public void Stop() { _events.Add("stop Clock"); }
        }

        public sealed class ConsumingComponent : IRunnableComponent
        {
            public ConsumingComponent(IClock clock)
            {
                _events.Add("create Consumer");
                Clock = clock;
            }

            public IClock Clock { get; private set; }

            public void Start()
            {
                _events.Add("start Consumer");
                // Consumer starts after Clock, so setting the handle here means every component
                // has started.
                _allStarted.Set();
            }

            public void Stop() { _events.Add("stop Consumer"); }
        }

        public sealed class ConfigurationCapture
        {
            public ConfigurationCapture(IInstanceConfiguration configuration)
            {
                Configuration = configuration;
            }

            public IInstanceConfiguration Configuration { get; private set; }
        }

        public sealed class Bundle
        {
            public Bundle(IClock clock, string text, IComponentManager componentManager)
            {
                Clock = clock;
                Text = text;
                ComponentManager = componentManager;
            }

            public IClock Clock { get; private set; }
            public string Text { get; private set; }
            public IComponentManager ComponentManager { get; private set; }
        }

        private sealed class ClockConsumer : IConsumer<IClock>
        {
            public IClock Clock { get; private set; }

            public void InjectComponent(IClock component)
            {
                Clock = component;
            }
        }

        /// <summary>
        /// Stops as soon as every component has started.
        /// </summary>
        private sealed class TestHost : ComponentManagerHost
        {
            public TestHost(string configurationFilePath)
                : base("Test host", "Test host", configurationFilePath, TimeSpan.Zero)
            {
            }

            /// <summary>
            /// Keeps the base class's exit handles and adds _allStarted, so the host also exits
            /// once startup finishes.
            /// </summary>
            protected override WaitHandle[] GetExitWaitHandles()
            {
                List<WaitHandle> handles = new List<WaitHandle>(base.GetExitWaitHandles());
                handles.Add(_allStarted);
                return handles.ToArray();
            }
        }
    }
}
