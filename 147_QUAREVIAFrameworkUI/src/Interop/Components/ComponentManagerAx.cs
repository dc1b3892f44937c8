using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;

using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;

namespace QUAREVIA.Framework.Interop.Components
{
    /// <summary>
    /// The component manager of the Ax components. The host creates one, names its configuration
    /// file and starts it; the configured services (see <see cref="ComponentManager"/>) are then
    /// created once, loaded and started, and the windows take them through
    /// <see cref="ComponentManagerInstance"/>: <c>CreateObject&lt;TBundle&gt;()</c> creates a bundle
    /// whose constructor parameters are each filled with the one service registered for the
    /// parameter's type. Objects the host creates itself are added with
    /// <see cref="RegisterExternalComponent(Type, object)"/>, before or after the start.
    /// </summary>
    /// <remarks>
    /// A configured component whose type (or interface) is not installed, because its assembly is
    /// missing, or whose constructor needs a service that is neither configured nor registered
    /// before the start, is left out with a warning; a bundle that asks for its service then fails
    /// in <c>CreateObject</c>, naming the service.
    /// </remarks>
    [ComVisible(true)]
    public sealed class ComponentManagerAx : IComponentManagerAx
    {
        private const string EMPTY_CONFIGURATION = "<configuration xmlns=\"" + ComponentManager.NamespaceUri + "\"/>";

        private static readonly object _syncRoot = new object();
        private static readonly List<ExternalComponent> _externalComponents = new List<ExternalComponent>();
        private static ComponentManager _runningManager;
        private static ComponentManager _instance;

        private string _configurationFileName;
        private ComponentManager _componentManager;

        /// <summary>
        /// The services of the started component manager and the registered external components.
        /// Works before a start too, with the external components alone.
        /// </summary>
        public static IComponentManager ComponentManagerInstance
        {
            get
            {
                lock (_syncRoot)
                {
                    // The external components are given to a manager of their own whose parent is
                    // the running one, so components registered after the start are found too.
                    if (_instance == null)
                    {
                        _instance = new ComponentManager(EMPTY_CONFIGURATION, _runningManager, _externalComponents.ToArray());
                    }

                    return _instance;
                }
            }
        }

        /// <summary>
        /// Registers an object the host created as the component for <paramref name="interfaceType"/>.
        /// Registered before <see cref="Startup"/>, it is also handed to the configured components.
        /// </summary>
        public static void RegisterExternalComponent(Type interfaceType, object component)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(interfaceType, "interfaceType");
            QUAREVIAUtils.VerifyArgumentNotNull(component, "component");
            QUAREVIAUtils.Verify(interfaceType.IsInstanceOfType(component), "Component '{0}' does not implement '{1}'.", component.GetType(), interfaceType);

            lock (_syncRoot)
            {
                // A later registration for the same type replaces the earlier one.
                _externalComponents.RemoveAll(external => external.Interfaces[0] == interfaceType);
                _externalComponents.Add(new ExternalComponent(new[] { interfaceType }, component));
                _instance = null;
            }

            Log.Info("[ComponentManagerAx.RegisterExternalComponent] '{0}' registered as '{1}'.", component.GetType(), interfaceType);
        }

        /// <summary>
        /// Registers an object the host created as the component for <typeparamref name="T"/>.
        /// </summary>
        public void RegisterExternalComponent<T>(T component)
        {
            RegisterExternalComponent(typeof(T), component);
        }

        /// <inheritdoc />
        public void SetUpConfigurationFileName(string configurationFileName)
        {
            _configurationFileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(configurationFileName, "configurationFileName");
        }

        /// <inheritdoc />
        public void Startup()
        {
            QUAREVIAUtils.Verify(_configurationFileName != null, "The configuration file name is not set up.");
            QUAREVIAUtils.Verify(_componentManager == null, "The component manager is already started.");

            string path = findConfigurationFile(_configurationFileName);
            Log.Info("[ComponentManagerAx.Startup] Reading component configuration '{0}'.", path);

            ComponentManager componentManager;
            lock (_syncRoot)
            {
                ExternalComponent[] externalComponents = _externalComponents.ToArray();
                componentManager = new ComponentManager(readInstalledComponents(path, externalComponents), null, externalComponents);
            }

            componentManager.Startup();

            lock (_syncRoot)
            {
                _componentManager = componentManager;
                _runningManager = componentManager;
                _instance = null;
            }
        }

        /// <inheritdoc />
        public void IsStarted(out bool isStarted)
        {
            isStarted = _componentManager != null && _componentManager.SystemStatus == StateEnum.Running;
        }

        /// <inheritdoc />
        public void Shutdown()
        {
            ComponentManager componentManager = _componentManager;
            if (componentManager == null)
            {
                Log.Warn("[ComponentManagerAx.Shutdown] The component manager is not started.");
                return;
            }

            lock (_syncRoot)
            {
                _componentManager = null;
                if (_runningManager == componentManager)
                {
                    _runningManager = null;
                    _instance = null;
                }
            }

            componentManager.Shutdown();
        }

        /// <summary>
        /// A relative name is looked up in the configuration directory, then beside this assembly.
        /// </summary>
        private static string findConfigurationFile(string fileName)
        {
            if (Path.IsPathRooted(fileName))
            {
                return fileName;
            }

            var directories = new List<string>();
            if (!string.IsNullOrEmpty(DomainEnvironment.ConfigDirectory))
            {
                directories.Add(DomainEnvironment.ConfigDirectory);
            }

            directories.Add(Path.GetDirectoryName(typeof(ComponentManagerAx).Assembly.Location));

            foreach (string directory in directories)
            {
                string path = Path.Combine(directory, fileName);
                if (File.Exists(path))
                {
                    return path;
                }
            }

            throw new ComponentConfigurationException(string.Format(
                "Component configuration '{0}' is not found in: {1}.", fileName, string.Join(", ", directories.ToArray())));
        }

        /// <summary>
        /// Reads the configuration and leaves out the components that can't be created here: those
        /// whose type or interfaces are not installed, and then, until none is left out, those with
        /// no constructor whose parameters the other components or the external components fill.
        /// </summary>
        private static string readInstalledComponents(string path, ExternalComponent[] externalComponents)
        {
            var document = new XmlDocument { XmlResolver = null };
            try
            {
                document.Load(path);
            }
            catch (Exception ex)
            {
                QUAREVIAUtils.RethrowIfFatal(ex);
                throw new ComponentConfigurationException(string.Format("Component configuration '{0}' can't be read.", path), ex);
            }

            var components = new Dictionary<XmlElement, Type>();
            foreach (XmlElement component in document.GetElementsByTagName("component", ComponentManager.NamespaceUri).Cast<XmlElement>().ToList())
            {
                IEnumerable<string> typeNames = new[] { component.GetAttribute("type") }.Concat(
                    component.GetElementsByTagName("interface", ComponentManager.NamespaceUri).Cast<XmlElement>().Select(element => element.GetAttribute("type")));

                string missing = typeNames.FirstOrDefault(typeName => !string.IsNullOrEmpty(typeName) && Type.GetType(typeName, false) == null);
                if (missing != null)
                {
                    Log.Warn("[ComponentManagerAx.readInstalledComponents] Component '{0}' is left out: type '{1}' is not installed.", component.GetAttribute("type"), missing);
                    component.ParentNode.RemoveChild(component);
                }
                else if (!string.IsNullOrEmpty(component.GetAttribute("type")))
                {
                    components.Add(component, Type.GetType(component.GetAttribute("type")));
                }
            }

            bool isLeftOut = true;
            while (isLeftOut)
            {
                isLeftOut = false;
                foreach (KeyValuePair<XmlElement, Type> component in components.ToArray())
                {
                    Type[] available = components.Values.Where(type => type != component.Value)
                        .Concat(externalComponents.SelectMany(external => external.Interfaces)).ToArray();
                    string unfilled = "?";
                    bool canBeCreated;
                    try
                    {
                        canBeCreated = component.Value.GetConstructors().Any(constructor =>
                        {
                            ParameterInfo parameter = constructor.GetParameters().FirstOrDefault(p => !isFilled(p, available));
                            unfilled = parameter == null ? unfilled : parameter.ParameterType.FullName;
                            return parameter == null;
                        });
                    }
                    catch (Exception ex) when (ex is TypeLoadException || ex is FileNotFoundException || ex is FileLoadException)
                    {
                        // A type the constructor uses lives in an assembly that is not installed.
                        unfilled = ex.Message;
                        canBeCreated = false;
                    }

                    if (!canBeCreated)
                    {
                        Log.Warn("[ComponentManagerAx.readInstalledComponents] Component '{0}' is left out: no component for '{1}'.",
                            component.Value, unfilled);
                        component.Key.ParentNode.RemoveChild(component.Key);
                        components.Remove(component.Key);
                        isLeftOut = true;
                    }
                }
            }

            return document.OuterXml;
        }

        private static bool isFilled(ParameterInfo parameter, Type[] available)
        {
            Type type = parameter.ParameterType;
            return parameter.IsOptional
                || type == typeof(IInstanceConfiguration)
                || type == typeof(IComponentManager)
                || available.Any(type.IsAssignableFrom);
        }
    }
}
