/*
 * Holds an agent plugin configuration as XML inside a PluginConfigurationRaw, alongside the agent
 * ID and configuration set kept by the base class. GetConfigurationInstance turns it into a typed
 * configuration when the plugin's configuration type is known, then copies the identity fields
 * onto the result.
 */
using System;
using System.Xml.Serialization;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	[Serializable]
	public class AgentPluginConfigurationRaw : AgentPluginConfigurationBase
	{
		private readonly PluginConfigurationRaw _baseRawConfig;

		public AgentPluginConfigurationRaw(int id, int configurationSetID, int pluginID, string xmlData)
			: base(id, configurationSetID, pluginID)
		{
			_baseRawConfig = new PluginConfigurationRaw(pluginID, xmlData);
		}

		public AgentPluginConfigurationRaw(IAgentPluginConfiguration config)
			: base(config.EnsureArgumentNotNull().ID, config.ConfigurationSetID, config.PluginID)
		{
			_baseRawConfig = new PluginConfigurationRaw(config);
		}

		[XmlIgnore]
		public string XmlData
		{
			get { return _baseRawConfig.XmlData; }
		}

		/// <summary>
		/// With no known configuration type, the raw object itself is returned. Otherwise an empty
		/// configuration is the default, replaced by the deserialized one when XML is present and
		/// of the right type. Either way, ReplicateTo then stamps the ID, configuration set, plugin
		/// ID and type data onto it.
		/// </summary>
		public override IAgentPluginConfiguration GetConfigurationInstance()
		{
			if (ConfigurationType != null)
			{
				AgentPluginConfigurationBase configInstance = new AgentPluginEmptyConfiguration();
				if (_baseRawConfig.IsConfigured)
				{
					configInstance = _baseRawConfig.GetPluginConfiguration() as AgentPluginConfigurationBase;
					if (configInstance != null)
					{
						configInstance.IsConfigured = true;
					}
					else
					{
						// If the cast fails, configInstance falls back to an empty configuration
						// before the call to ReplicateTo below.
						Log.Warn("Failed to deserialized data into {0} subclass of {1}.", ConfigurationType, typeof(AgentPluginConfigurationBase));
						configInstance = new AgentPluginEmptyConfiguration();
					}
				}

				return ReplicateTo(configInstance);
			}
			return this;
		}

		public override bool Equals(object obj)
		{
			AgentPluginConfigurationRaw that = obj as AgentPluginConfigurationRaw;
			if (that == null)
			{
				return false;
			}
			// Compares only the XML, so two configurations with the same XML but different IDs are
			// equal.
			return XmlData == that.XmlData;
		}

		public override int GetHashCode()
		{
			return 15;
		}
	}
}
