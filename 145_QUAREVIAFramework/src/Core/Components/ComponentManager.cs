namespace QUAREVIA.Framework.Core.Components
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Creates, starts and stops the components listed in a component configuration:
    /// <code>
    /// &lt;configuration xmlns="http://www.quarevia.com/ComponentManager/FrameworkConfiguration"&gt;
    ///   &lt;component name="..." type="Namespace.Type, Assembly"&gt;
    ///     &lt;interface type="Namespace.IContract, Assembly"/&gt;
    ///     &lt;argument name="..." value="..."/&gt;
    ///   &lt;/component&gt;
    /// &lt;/configuration&gt;
    /// </code>
    /// The <c>name</c> and <c>interface</c> entries are optional; without <c>interface</c> entries a
    /// component is offered under every type it implements. Components are created in file order;
    /// each constructor parameter gets the component's <see cref="IInstanceConfiguration"/>, the
    /// manager itself (<see cref="IComponentManager"/>), an external component or another configured
    /// component (created first when needed). Then every <see cref="ILoadableComponent"/> is loaded
    /// and every <see cref="IRunnableComponent"/> started in creation order, and the components are
    /// offered to the <see cref="DependencyInjector"/> consumers. <see cref="Shutdown"/> undoes this
    /// in reverse order.
    /// </summary>
    public sealed class ComponentManager : IComponentManager
    {
        /// <summary>
        /// XML namespace of the component configuration.
        /// </summary>
        public const string NamespaceUri = "http://www.quarevia.com/ComponentManager/FrameworkConfiguration";

        private readonly object _syncRoot = new object();
        private readonly string _configurationXml;
        private readonly ComponentManager _parent;
        private readonly List<ComponentEntry> _entries = new List<ComponentEntry>();
        private readonly List<ComponentEntry> _created = new List<ComponentEntry>();
        private readonly List<object> _loaded = new List<object>();
        private readonly List<object> _started = new List<object>();
        private readonly List<KeyValuePair<Type, object>> _injected = new List<KeyValuePair<Type, object>>();
        private StateEnum _systemStatus = StateEnum.Stopped;

        /// <summary>
        /// Creates a manager; nothing is read or created before <see cref="Startup"/>.
        /// </summary>
        /// <param name="configurationXml">The component configuration.</param>
        /// <param name="parent">Manager asked for the components this one does not hold; may be null.</param>
        /// <param name="externalComponents">Objects offered to the components; may be null.</param>
        public ComponentManager(string configurationXml, ComponentManager parent, ExternalComponent[] externalComponents)
        {
            _configurationXml = QUAREVIAUtils.EnsureArgumentNotNull(configurationXml, "configurationXml");
            _parent = parent;

            foreach (ExternalComponent externalComponent in externalComponents ?? new ExternalComponent[0])
            {
                _entries.Add(new ComponentEntry(externalComponent.Interfaces, externalComponent.Component));
            }
        }

        /// <summary>
        /// State of the manager.
        /// </summary>
        public StateEnum SystemStatus
        {
            get { return _systemStatus; }
        }

        /// <summary>
        /// Reads the configuration, creates and loads the components and starts them. On a failure
        /// what was already done is undone and the exception is rethrown.
        /// </summary>
        public void Startup()
        {
            lock (_syncRoot)
            {
                QUAREVIAUtils.Verify(_systemStatus == StateEnum.Stopped, "Component manager is already started ({0}).", _systemStatus);
                _systemStatus = StateEnum.Starting;

                try
                {
                    readConfiguration();

                    foreach (ComponentEntry entry in _entries.ToArray())
                    {
                        if (!entry.IsExternal && entry.Instance == null)
                        {
                            createComponent(entry);
                        }
                    }

                    foreach (ComponentEntry entry in _created)
                    {
                        ILoadableComponent loadable = entry.Instance as ILoadableComponent;
                        if (loadable != null)
                        {
                            Log.Debug("[ComponentManager.Startup] Loading '{0}'.", entry.Type);
                            loadable.Load();
                            _loaded.Add(loadable);
                        }
                    }

                    foreach (ComponentEntry entry in _created)
                    {
                        IRunnableComponent runnable = entry.Instance as IRunnableComponent;
                        if (runnable != null)
                        {
                            Log.Debug("[ComponentManager.Startup] Starting '{0}'.", entry.Type);
                            runnable.Start();
                            _started.Add(runnable);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "[ComponentManager.Startup] Start of the components failed.");
                    releaseComponents();
                    _systemStatus = StateEnum.Stopped;
                    throw;
                }

                _systemStatus = StateEnum.Running;
                Log.Info("[ComponentManager.Startup] {0} components started.", _created.Count);
            }

            foreach (ComponentEntry entry in _created)
            {
                foreach (Type type in entry.GetProvidedTypes())
                {
                    _injected.Add(new KeyValuePair<Type, object>(type, entry.Instance));
                    DependencyInjector.AddComponent(type, entry.Instance);
                }
            }
        }

        /// <summary>
        /// Stops, unloads and disposes the components in reverse order. Does nothing unless running.
        /// </summary>
        public void Shutdown()
        {
            lock (_syncRoot)
            {
                if (_systemStatus != StateEnum.Running)
                {
                    Log.Warn("[ComponentManager.Shutdown] Component manager is not running ({0}).", _systemStatus);
                    return;
                }

                _systemStatus = StateEnum.Stopping;
                releaseComponents();
                _systemStatus = StateEnum.Stopped;
                Log.Info("[ComponentManager.Shutdown] Components stopped.");
            }
        }

        /// <summary>
        /// Returns the first component offered under <typeparamref name="T"/>, or null.
        /// </summary>
        public T GetInstance<T>()
        {
            return (T)findInstance(typeof(T), null);
        }

        /// <summary>
        /// Returns the component with the given configured name offered under
        /// <typeparamref name="T"/>, or null.
        /// </summary>
        public T GetInstance<T>(string name)
        {
            return (T)findInstance(typeof(T), name);
        }

        /// <summary>
        /// Creates an object of type <typeparamref name="T"/> with its constructor parameters taken
        /// from <paramref name="arguments"/> or from the components; the object is not managed.
        /// </summary>
        public T CreateObject<T>(params object[] arguments)
        {
            lock (_syncRoot)
            {
                return (T)construct(typeof(T), InstanceConfiguration.CreateEmpty(), arguments ?? new object[0]);
            }
        }

        private void readConfiguration()
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.LoadXml(_configurationXml);
            }
            catch (XmlException ex)
            {
                throw new ComponentConfigurationException("Component configuration is not valid XML.", ex);
            }

            foreach (XmlElement element in document.GetElementsByTagName("component", NamespaceUri))
            {
                List<Type> interfaces = new List<Type>();
                foreach (XmlElement interfaceElement in element.GetElementsByTagName("interface", NamespaceUri))
                {
                    interfaces.Add(resolveType(interfaceElement.GetAttribute("type")));
                }

                string name = element.HasAttribute("name") ? element.GetAttribute("name") : null;
                _entries.Add(new ComponentEntry(name, resolveType(element.GetAttribute("type")), interfaces.ToArray(), new InstanceConfiguration(element)));
            }
        }

        private static Type resolveType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ComponentConfigurationException("A component or interface of the component configuration has no type.");
            }

            Type type = Type.GetType(typeName, false);
            if (type == null)
            {
                // A name without assembly is looked up in the assemblies already loaded.
                type = AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(typeName, false)).FirstOrDefault(t => t != null);
            }

            if (type == null)
            {
                throw new ComponentConfigurationException(string.Format("Type '{0}' of the component configuration is not found.", typeName));
            }

            return type;
        }

        private object createComponent(ComponentEntry entry)
        {
            if (entry.IsBeingCreated)
            {
                throw new ComponentConfigurationException(string.Format("Component '{0}' depends on itself.", entry.Type));
            }

            entry.IsBeingCreated = true;
            try
            {
                Log.Debug("[ComponentManager.createComponent] Creating '{0}'.", entry.Type);
                entry.Instance = construct(entry.Type, entry.Configuration, new object[0]);
                _created.Add(entry);
                return entry.Instance;
            }
            finally
            {
                entry.IsBeingCreated = false;
            }
        }

        /// <summary>
        /// Uses the public constructor with the most parameters that can all be filled.
        /// </summary>
        private object construct(Type type, InstanceConfiguration configuration, object[] arguments)
        {
            ConstructorInfo[] constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToArray();
            List<string> missing = new List<string>();

            foreach (ConstructorInfo constructor in constructors)
            {
                ParameterInfo[] parameters = constructor.GetParameters();
                object[] values = new object[parameters.Length];
                List<object> unusedArguments = new List<object>(arguments);
                bool resolved = true;

                for (int i = 0; i < parameters.Length && resolved; i++)
                {
                    resolved = tryResolveParameter(parameters[i], configuration, unusedArguments, out values[i]);
                    if (!resolved)
                    {
                        missing.Add(parameters[i].ParameterType.Name);
                    }
                }

                if (resolved)
                {
                    try
                    {
                        return constructor.Invoke(values);
                    }
                    catch (TargetInvocationException ex)
                    {
                        throw new ComponentConfigurationException(string.Format("Constructor of '{0}' failed.", type), ex.InnerException);
                    }
                }
            }

            throw new ComponentConfigurationException(string.Format(
                "No constructor of '{0}' can be called; no component for: {1}.", type, string.Join(", ", missing.Distinct().ToArray())));
        }

        private bool tryResolveParameter(ParameterInfo parameter, InstanceConfiguration configuration, List<object> unusedArguments, out object value)
        {
            Type type = parameter.ParameterType;

            object argument = unusedArguments.FirstOrDefault(a => type.IsInstanceOfType(a));
            if (argument != null)
            {
                unusedArguments.Remove(argument);
                value = argument;
                return true;
            }

            if (type == typeof(IInstanceConfiguration))
            {
                value = configuration;
                return true;
            }

            if (type == typeof(IComponentManager) || type == typeof(ComponentManager))
            {
                value = this;
                return true;
            }

            value = findInstance(type, null);
            if (value != null)
            {
                return true;
            }

            if (parameter.IsOptional)
            {
                value = parameter.DefaultValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds (creating it when it is configured but not yet created) the component offered
        /// under <paramref name="type"/>, or asks the parent manager.
        /// </summary>
        private object findInstance(Type type, string name)
        {
            lock (_syncRoot)
            {
                foreach (ComponentEntry entry in _entries)
                {
                    if ((name == null || entry.Name == name) && entry.Provides(type))
                    {
                        if (entry.Instance == null && !entry.IsExternal && _systemStatus == StateEnum.Starting)
                        {
                            return createComponent(entry);
                        }

                        if (entry.Instance != null)
                        {
                            return entry.Instance;
                        }
                    }
                }
            }

            return _parent != null ? _parent.findInstance(type, name) : null;
        }

        /// <summary>
        /// Withdraws, stops, unloads and disposes the created components, each step in reverse
        /// order; a failing component is logged and the others are still released.
        /// </summary>
        private void releaseComponents()
        {
            foreach (KeyValuePair<Type, object> injected in _injected)
            {
                DependencyInjector.RemoveComponent(injected.Key, injected.Value);
            }

            _injected.Clear();

            for (int i = _started.Count - 1; i >= 0; i--)
            {
                invokeSafely(_started[i], "Stop", component => ((IRunnableComponent)component).Stop());
            }

            for (int i = _loaded.Count - 1; i >= 0; i--)
            {
                invokeSafely(_loaded[i], "Unload", component => ((ILoadableComponent)component).Unload());
            }

            for (int i = _created.Count - 1; i >= 0; i--)
            {
                if (_created[i].Instance is IDisposable)
                {
                    invokeSafely(_created[i].Instance, "Dispose", component => ((IDisposable)component).Dispose());
                }

                _created[i].Instance = null;
            }

            _started.Clear();
            _loaded.Clear();
            _created.Clear();
            _entries.RemoveAll(entry => !entry.IsExternal);
        }

        private static void invokeSafely(object component, string action, Action<object> call)
        {
            try
            {
                Log.Debug("[ComponentManager.releaseComponents] {0} '{1}'.", action, component.GetType());
                call(component);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[ComponentManager.releaseComponents] {0} of '{1}' failed.", action, component.GetType());
            }
        }
    }
}
