/*
 * Builds one provisioning object on first use from the "bootstrapper.settings" configuration
 * section and hands it out as whichever interface a caller requests. Every getter except
 * GetUpdater returns that same object cast to the requested type, so the configured type must
 * implement each interface that is requested. Methods marked Synchronized lock on the manager, so
 * creation, reset and lookup do not interleave across threads. Reset drops the object so the next
 * request builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.CompilerServices;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Metadata.Service.Provisioning.Configuration;
using QUAREVIA.Metadata.Service.Provisioning.Exceptions;
using QUAREVIA.Metadata.Service.Provisioning.Update;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Update;

namespace QUAREVIA.Metadata.Service.Provisioning
{
    public class ProvisioningManager
    {
        /// <summary>
        /// Null until the first interface lookup, and null again after Reset.
        /// </summary>
        private object _provisioningInstance;

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Reset()
        {
            // Disposed only when the configured type implements IDisposable.
            var disposable = _provisioningInstance as IDisposable;
            if (disposable != null)
                disposable.Dispose();
            _provisioningInstance = null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public List<ExternalComponent> GetExternalComponents()
        {
            var externalComponents = new List<ExternalComponent>();
            externalComponents.Add(new ExternalComponent(new Type[] { typeof (IConfiguration) }, GetConfiguration()));
            externalComponents.Add(new ExternalComponent(new Type[] { typeof (IAuthentication) }, GetAuthentication()));
            externalComponents.Add(new ExternalComponent(new Type[] { typeof (IBatchReporter) }, GetBatchReporter()));
            return externalComponents;
        }

        public IAuthentication GetAuthentication()
        {
            return getProvisioningInterface<IAuthentication>();
        }

        public IConfiguration GetConfiguration()
        {
            return getProvisioningInterface<IConfiguration>();
        }

        public IAutoUpdater GetUpdater()
        {
            // Not tied to the provisioning instance; each call creates a new updater.
            return new AutoUpdater();
        }

        public IBatchReporter GetBatchReporter()
        {
            return getProvisioningInterface<IBatchReporter>();
        }

        public ISegmentsConfiguration GetSegmentsConfiguration()
        {
            return getProvisioningInterface<ISegmentsConfiguration>();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private T getProvisioningInterface<T>()
        {
            if (_provisioningInstance == null)
            {
                var bootstrapConfig = (BootstrapConfiguration) ConfigurationManager.GetSection("bootstrapper.settings");
                _provisioningInstance = bootstrapConfig.CreateProvisioningInstance();
            }
            if (_provisioningInstance is T)
                return (T)_provisioningInstance;
            // Reached when the instance exists but is not a T. For example, a type that implements
            // only IConfiguration, when asked for IBatchReporter.
            throw new BootstrapConfigurationException(string.Format("ProvisioningManager type {0} does not implement {1} interface(s): ", _provisioningInstance.GetType(), typeof (T)));
        }
    }
}
