/*
 * Exercises ComponentManagerAx. RegisterExternalComponent registers a service under an interface
 * type, and CreateObject, through the static ComponentManagerInstance, fills each constructor
 * parameter with the service registered for its type. A configuration XML written to a per-test
 * temporary directory lists the components that Startup creates, loads and starts and that
 * Shutdown stops and unloads. Registrations are made through static calls, and RunnableService
 * keeps a static construction count that SetUp resets.
 */
using System;
using System.IO;

using NUnit.Framework;

using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Interop.Components;

namespace FrameworkUI.Tests.Interop
{
    /// <summary>
    /// The component manager of the Ax windows: bundles get the registered services, the
    /// configuration file creates, starts and stops the services.
    /// </summary>
    [TestFixture]
    public class ComponentManagerAxTests
    {
        private string _directory;

        [SetUp]
        public void SetUp()
        {
            // A GUID makes the directory unique to each test. TearDown deletes it with its
            // contents.
            _directory = Path.Combine(Path.GetTempPath(), "ComponentManagerAxTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_directory);
            // The count is static, so it would otherwise carry over from an earlier test.
            RunnableService.Reset();
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(_directory, true);
        }

        [Test]
        public void CreateObjectFillsEachConstructorParameterWithTheRegisteredService()
        {
            var first = new FirstService();
            var second = new SecondService();
            // Each service is registered under the interface type given here, which is how the
            // constructor parameters at 865 are matched.
            ComponentManagerAx.RegisterExternalComponent(typeof(IFirstService), first);
            ComponentManagerAx.RegisterExternalComponent(typeof(ISecondService), second);

            var bundle = ComponentManagerAx.ComponentManagerInstance.CreateObject<TwoServicesBundle>();

            Assert.AreSame(first, bundle.First);
            Assert.AreSame(second, bundle.Second);
        }

        [Test]
        public void CreateObjectFailsNamingTheServiceNobodyRegistered()
        {
            // The bundle asks for one registered and one unregistered service. The exception
            // message must name the unregistered one.
            var exception = Assert.Throws<ComponentConfigurationException>(
                () => ComponentManagerAx.ComponentManagerInstance.CreateObject<UnregisteredServiceBundle>());

            StringAssert.Contains("IUnregisteredService", exception.Message);
        }

        [Test]
        public void ConfigurationFileCreatesStartsAndStopsTheServicesOnce()
        {
            ComponentManagerAx.RegisterExternalComponent(typeof(IFirstService), new FirstService());
            // Lists RunnableService, which needs the IFirstService registered at 781, an entry
            // whose type cannot be loaded, and UnregisteredServiceUser, whose dependency is
            // missing. The test still expects Startup to end in the started state.
            string path = writeConfiguration(
                component(typeof(RunnableService)),
                "  <component name=\"NotInstalled\" type=\"Nowhere.Service, Nowhere.Assembly\" />",
                component(typeof(UnregisteredServiceUser)));
            var componentManager = new ComponentManagerAx();
            componentManager.SetUpConfigurationFileName(path);

            componentManager.Startup();
            bool isStarted;
            componentManager.IsStarted(out isStarted);
            // Both bundles receive the one configured RunnableService, since CreatedCount stays at
            // 1 and the two Service references are the same object.
            var firstBundle = ComponentManagerAx.ComponentManagerInstance.CreateObject<RunnableServiceBundle>();
            var secondBundle = ComponentManagerAx.ComponentManagerInstance.CreateObject<RunnableServiceBundle>();

            Assert.IsTrue(isStarted);
            Assert.AreEqual(1, RunnableService.CreatedCount);
            Assert.AreSame(firstBundle.Service, secondBundle.Service);
            // Startup calls Load before Start.
            Assert.AreEqual(new[] { "Load", "Start" }, firstBundle.Service.Calls.ToArray());

            componentManager.Shutdown();
            componentManager.IsStarted(out isStarted);

            Assert.IsFalse(isStarted);
            // Shutdown calls Stop and then Unload.
            Assert.AreEqual(new[] { "Load", "Start", "Stop", "Unload" }, firstBundle.Service.Calls.ToArray());
            // After Shutdown, no service is available for IRunnableService, so creating the bundle
            // fails.
            Assert.Throws<ComponentConfigurationException>(
                () => ComponentManagerAx.ComponentManagerInstance.CreateObject<RunnableServiceBundle>());
        }

        [Test]
        public void ShippedConfigurationStartsWithTheInstalledServices()
        {
            var componentManager = new ComponentManagerAx();
            // Uses the configuration file name without a directory. The test checks only that
            // Startup reaches the started state.
            componentManager.SetUpConfigurationFileName("ComponentConfiguration.xml");

            componentManager.Startup();
            bool isStarted;
            componentManager.IsStarted(out isStarted);
            componentManager.Shutdown();

            Assert.IsTrue(isStarted);
        }

        private static string component(Type type)
        {
            // For RunnableService this gives name "RunnableService" and type
            // "FrameworkUI.Tests.Interop.ComponentManagerAxTests+RunnableService" followed by the
            // test assembly's simple name, because FullName joins nested types with "+".
            return string.Format("  <component name=\"{0}\" type=\"{1}, {2}\" />", type.Name, type.FullName, type.Assembly.GetName().Name);
        }

        private string writeConfiguration(params string[] components)
        {
            string path = Path.Combine(_directory, "ComponentConfiguration.xml");
            // Writes a configuration root with its XML namespace and one component element per
            // line.
            File.WriteAllText(path,
                "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" + Environment.NewLine
                + string.Join(Environment.NewLine, components) + Environment.NewLine
                + "</configuration>");
            return path;
        }

        public interface IFirstService
        {
        }

        public interface ISecondService
        {
        }

        public interface IUnregisteredService
        {
        }

        public interface IRunnableService
        {
            System.Collections.Generic.List<string> Calls { get; }
        }

        public sealed class FirstService : IFirstService
        {
        }

        public sealed class SecondService : ISecondService
        {
        }

        public sealed class TwoServicesBundle
        {
            public TwoServicesBundle(IFirstService first, ISecondService second)
            {
                First = first;
                Second = second;
            }

            public IFirstService First { get; private set; }

            public ISecondService Second { get; private set; }
        }

        public sealed class UnregisteredServiceBundle
        {
            public UnregisteredServiceBundle(IFirstService first, IUnregisteredService unregistered)
            {
            }
        }

        public sealed class UnregisteredServiceUser
        {
            public UnregisteredServiceUser(IUnregisteredService unregistered)
            {
            }
        }

        /// <summary>
        /// Implements the runnable and loadable contracts, so the manager's Load, Start, Stop and
        /// Unload calls land in Calls in the order made. Its constructor needs IFirstService, so
        /// the manager can create it only once that service is registered.
        /// </summary>
        public sealed class RunnableService : IRunnableService, IRunnableComponent, ILoadableComponent
        {
            public RunnableService(IFirstService first)
            {
                Calls = new System.Collections.Generic.List<string>();
                CreatedCount++;
            }

            /// <summary>
            /// Counts constructions across all instances; the count stays static until Reset.
            /// </summary>
            public static int CreatedCount { get; private set; }

            public System.Collections.Generic.List<string> Calls { get; private set; }

            public static void Reset()
            {
                CreatedCount = 0;
            }

            public void Load()
            {
                Calls.Add("Load");
            }

            public void Unload()
            {
                Calls.Add("Unload");
            }

            public void Start()
            {
                Calls.Add("Start");
            }

            public void Stop()
            {
                Calls.Add("Stop");
            }
        }

        public sealed class RunnableServiceBundle
        {
            public RunnableServiceBundle(IRunnableService service)
            {
                Service = service;
            }

            public IRunnableService Service { get; private set; }
        }
    }
}
