using System.Collections.Generic;

namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>Configuration of the agent's component that must be launched per account.</summary>
    public interface IAgentPluginConfiguration : IPluginConfiguration
    {
        /// <summary>Gets ID of the component configuration (PK).</summary>
        int ID { get; }

        /// <summary>Gets account's configuration set ID.</summary>
        int ConfigurationSetID { get; }

        /// <summary>Gets names of the data elements that must be collected by the component with this configuration.</summary>
        IEnumerable<string> DataElements { get; }

        /// <summary>Attributes of data elements that component with this configuration produce.</summary>
        DataElementAttributes Attributes { get; set; }

        /// <summary>Returns instance of this <see cref="IAgentPluginConfiguration">Agent Configuration</see>.</summary>
        /// <remarks>
        /// Collector must not use configuration subscribed to updates and this is not 
        /// detemined by ancestor interface - <see cref="IPluginConfiguration">Component Configuration</see>
        /// (i.e. IsConfigured == false or true).
        /// </remarks>
        IAgentPluginConfiguration GetConfigurationInstance();
    }
}
