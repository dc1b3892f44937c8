namespace QUAREVIA.Framework.Core.Components.Host
{
    using System;
    using System.IO;

    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Application host whose work is the components of a component configuration file: the start
    /// reads the file and starts a <see cref="ComponentManager"/> with its components, the stop shuts
    /// the manager down.
    /// </summary>
    public class ComponentManagerHost : BaseApplicationHost
    {
        private readonly string _configurationFilePath;
        private ComponentManager _componentManager;

        /// <summary>
        /// Creates the host.
        /// </summary>
        /// <param name="consoleCaption">Text shown in the console.</param>
        /// <param name="serviceName">Name of the Windows service.</param>
        /// <param name="configurationFilePath">Path of the component configuration file.</param>
        /// <param name="delayBeforeComponentManagerStartUp">Time waited before the components are started.</param>
        public ComponentManagerHost(string consoleCaption, string serviceName, string configurationFilePath, TimeSpan delayBeforeComponentManagerStartUp)
            : base(consoleCaption, serviceName, delayBeforeComponentManagerStartUp)
        {
            _configurationFilePath = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(configurationFilePath, "configurationFilePath");
        }

        /// <summary>
        /// Reads the configuration file and starts its components.
        /// </summary>
        protected override void StartCore()
        {
            Log.Info("[ComponentManagerHost.StartCore] Reading component configuration '{0}'.", _configurationFilePath);

            string configurationXml;
            try
            {
                configurationXml = File.ReadAllText(_configurationFilePath);
            }
            catch (Exception ex)
            {
                throw new ComponentConfigurationException(string.Format("Component configuration '{0}' can't be read.", _configurationFilePath), ex);
            }

            ComponentManager componentManager = new ComponentManager(configurationXml, null, null);
            componentManager.Startup();
            _componentManager = componentManager;
        }

        /// <summary>
        /// Shuts the components down.
        /// </summary>
        protected override void StopCore()
        {
            if (_componentManager != null)
            {
                _componentManager.Shutdown();
                _componentManager = null;
            }
        }
    }
}
