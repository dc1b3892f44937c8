using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>Base configuration of the agent's plugin.</summary>
    public interface IPluginConfiguration
    {
        /// <summary>Representative name of the component.</summary>
        String Name { get; }
        
        /// <summary>Gets component ID that this configuration has been being used with.</summary>
        int PluginID { get; }
        
        /// <summary>Gets a value indicating whether this instance is configured.</summary>
        /// <value>
        /// 	<c>true</c> if this instance is configured; otherwise, <c>false</c>.
        /// </value>
        bool IsConfigured { get; set; }

        /// <summary>Gets type of component itself (implements one of Service interfaces).</summary>
        Type PluginType { get; }

        /// <summary>Gets <see cref="IPluginConfiguration"/> implementation that this configuration is an instance of. </summary>
        Type ConfigurationType { get; }
    }
}
