/*
 * Declares the sealed ProvisioningSettingsNotFoundException, which the ProvisioningSettings
 * constructor throws when the provisioningSettings section cannot be read as a dictionary.
 */
using System;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.Service.Provisioning.Exceptions
{
    /// <summary>
    /// Exception thrown when 'provisioningSettings' section is not found.
    /// </summary>
    [Serializable]
    public sealed class ProvisioningSettingsNotFoundException : ProvisioningException
    {
        public ProvisioningSettingsNotFoundException(string message)
            : base (message)
        {
        }
        
        public ProvisioningSettingsNotFoundException(string message, Exception innerException)
            : base (message, innerException)
        {
        }
    }
}
