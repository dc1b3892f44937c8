/*
 * Identifies the plugin a configuration belongs to and resolves facts about it lazily. The plugin
 * ID is looked up once in the component register to record the name of the plugin's type. From
 * that name, PluginType, ConfigurationType and Name are resolved on first use and cached. The Type
 * fields are not binary-serialized, so copies rebuild them from _pluginTypeName. ReplicateTo
 * copies these identity fields onto another instance, and the static GetDataElementName overloads
 * build a "[plugin].[field]" name.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	[Serializable]
	public class PluginConfigurationBase : IPluginConfiguration
	{
		private string _name;
		private int _pluginID;
		[NonSerialized]
		private Type _pluginType;
		[NonSerialized]
		private Type _configurationType;
		private string _pluginTypeName;
		/// <summary>
		/// Its property is XmlIgnore, so the flag does not travel in XML; GetPluginConfiguration
		/// sets it after deserializing.
		/// </summary>
		private bool _isConfigured = false;

		protected PluginConfigurationBase()
		{ }

		public PluginConfigurationBase(int pluginID)
		{
			_pluginID = pluginID;
			// When no component is found, _pluginTypeName stays null and PluginType then returns
			// null.
			BaseAgentPlugin plugin = ComponentRegister.GetAgentComponent(pluginID, false);
			_pluginTypeName = plugin == null ? null : Util.GetNonstrictAssemblyQualifiedName(plugin.GetType());
		}

		/// <summary>
		/// IsConfigured is not copied; callers set it on the target themselves.
		/// </summary>
		protected PluginConfigurationBase ReplicateTo(PluginConfigurationBase config)
		{
			config._pluginID = _pluginID;
			config._pluginType = _pluginType;
			config._name = _name;
			config._configurationType = _configurationType;
			config._pluginTypeName = _pluginTypeName;
			return config;
		}

		[DbIgnore, XmlIgnore, Browsable(false)]
		public Type PluginType
		{
			get
			{
				if (_pluginType == null)
				{
					if (string.IsNullOrEmpty(_pluginTypeName))
					{
						return null;
					}
					// With throwOnError false, an unresolvable name gives null, which is not
					// cached, so later reads try again.
					_pluginType = Type.GetType(_pluginTypeName, false);
				}
				return _pluginType;
			}
		}

		[XmlIgnore, DbIgnore, Browsable(false)]
		public Type ConfigurationType
		{
			get
			{
				if (_configurationType == null)
				{
					ComponentDescriptor componentDesc = ComponentRegister.GetComponentDescriptor(PluginType, false);
					// A null result is not cached either, so the register is asked again on the
					// next read.
					_configurationType = componentDesc == null ? null : componentDesc.PacConfigurationType;
				}
				return _configurationType;
			}
		}

		[DbIgnore, XmlIgnore, DisplayName("Component name"), Category("Basic Information"),
		Description("Name of component you are configuring now.")]
		public virtual string Name
		{
			get
			{
				if (string.IsNullOrEmpty(_name))
				{
					ComponentDescriptor componentDesc = ComponentRegister.GetComponentDescriptor(PluginType, false);
					// Once set, even to "<Undefined>", the name is cached because it is no longer
					// empty.
					_name = componentDesc == null ? "<Undefined>" : componentDesc.DisplayName;
				}
				return _name;
			}
		}


		[DbIgnore, XmlIgnore, Browsable(false)]
		public virtual bool IsConfigured
		{
			get { return _isConfigured; }
			set { _isConfigured = value; }
		}

		[XmlIgnore, Browsable(false)]
		public int PluginID
		{
			get { return _pluginID; }
		}

		public static string GetDataElementName(BaseComponent component, string dataField)
		{
			component.VerifyArgumentNotNull("component");
			return GetDataElementName(component.Name, dataField);
		}

		public static string GetDataElementName(IPluginConfiguration config, string dataField)
		{
			config.VerifyArgumentNotNull("config");
			return GetDataElementName(config.Name, dataField);
		}

		public static string GetDataElementName(string pluginName, string dataField)
		{
			pluginName.VerifyArgumentNotNullOrEmpty("pluginName");
			dataField.VerifyArgumentNotNullOrEmpty("dataField");

			// Wraps the field in brackets unless it already starts with '[' and ends with ']' with
			// at least one character between. ("Cpu", "Usage") and ("Cpu", "[Usage]") both give
			// "[Cpu].[Usage]", while "[]" becomes "[[]]".
			if (!Regex.IsMatch(dataField, @"^\[.+\]$"))
			{
				dataField = @"[" + dataField + @"]";
			}
			return @"[" + pluginName + @"]." + dataField;
		}
	}
}
