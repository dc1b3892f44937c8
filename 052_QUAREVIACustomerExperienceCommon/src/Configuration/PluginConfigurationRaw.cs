/*
 * Keeps a plugin configuration as XML text and marks itself configured whenever that text is
 * non-empty. GetPluginConfiguration deserializes the text into the plugin's ConfigurationType and
 * restores the XML-excluded identity fields via ReplicateTo; when either the text or the type is
 * missing, it returns itself.
 */
using System;
using System.Xml.Serialization;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Xml;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	[Serializable]
	internal class PluginConfigurationRaw : PluginConfigurationBase
	{
		private readonly string _xmlData;

		public PluginConfigurationRaw(int pluginID, string xmlData)
			: base(pluginID)
		{
			_xmlData = xmlData;
			IsConfigured = hasConfigureData;
		}

		public PluginConfigurationRaw(IPluginConfiguration config)
			: base(config.EnsureArgumentNotNull().PluginID)
		{
			// Properties marked XmlIgnore, such as PluginID and Name, are left out of this text.
			_xmlData = XmlUtility.SerializeObject(config);
			IsConfigured = hasConfigureData;
		}

		[XmlIgnore]
		public string XmlData
		{
			get { return _xmlData; }
		}

		public PluginConfigurationBase GetPluginConfiguration()
		{
			// This check only logs; the check below decides the result, so XML with no known type
			// yields this raw object.
			if (hasConfigureData && ConfigurationType == null)
			{
				Log.Warn("Plug-in configuration XML is not null while configuration type is null in configuration '{0}'.", this);
			}
			if (ConfigurationType != null && hasConfigureData)
			{
				PluginConfigurationBase result = XmlUtility.DeserializeObject(ConfigurationType, _xmlData, false) as PluginConfigurationBase;
				QUAREVIAUtils.Verify(result != null, "Failed to deserialized data [{0}] into {1} subclass of {2}.", _xmlData, ConfigurationType, typeof(PluginConfigurationBase));
				result.IsConfigured = true;
				return ReplicateTo(result);
			}
			return this;
		}

		private bool hasConfigureData
		{
			get { return !String.IsNullOrEmpty(_xmlData); }
		}
	}
}
