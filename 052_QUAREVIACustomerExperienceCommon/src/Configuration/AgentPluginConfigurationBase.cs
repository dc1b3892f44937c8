/*
 * Adds an agent-side identity to a plugin configuration: its own ID, the configuration set and the
 * data element attributes, on top of the plugin ID and types held by PluginConfigurationBase.
 * ReplicateTo copies this layer's XML-excluded values and then the base layer's onto another
 * instance. The raw subclass uses that step to restore them on a deserialized configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	[Serializable]
	public abstract class AgentPluginConfigurationBase : PluginConfigurationBase, IAgentPluginConfiguration
	{
		private int _id;
		private int _configurationSetID;
		private DataElementAttributes _attributes;

		public AgentPluginConfigurationBase(int id, int configurationSetID, int pluginID)
			: base(pluginID)
		{
			_id = id;
			_configurationSetID = configurationSetID;
		}

		protected AgentPluginConfigurationBase()
		{ }

		public virtual void SetDefaultDataRequestConfiguration()
		{ }

		[Browsable(false), DbIgnore]
		public virtual IEnumerable<String> DataElements
		{
			// Virtual; at this level it returns an empty array.
			get { return new String[0]; }
		}

		protected AgentPluginConfigurationBase ReplicateTo(AgentPluginConfigurationBase config)
		{
			config._id = _id;
			config._configurationSetID = _configurationSetID;
			// The base ReplicateTo returns the same object it was given, so the cast back always
			// succeeds.
			return base.ReplicateTo(config) as AgentPluginConfigurationBase;
		}

		[Browsable(false), XmlIgnore]
		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		[Browsable(false), XmlIgnore]
		public int ConfigurationSetID
		{
			// Has no setter; it is set only through the constructor or ReplicateTo.
			get { return _configurationSetID; }
		}

		[TypeConverter("QUAREVIA.Framework.UI.WebControls.FlagsEnumTypeConverter, QUAREVIA.Framework.UI.WebControls"),
		DisplayName("Attributes"), Category("Additional Attributes"), Description("Additional attributes of the collected data element (Store and etc.)."), DbIgnore]
		public virtual DataElementAttributes Attributes
		{
			get { return _attributes; }
			set { _attributes = value; }
		}

		[DbIgnore, XmlIgnore, Browsable(false)]
		public bool StoreAttribute
		{
			// True when the Store flag is among Attributes, as decided by the Contains extension.
			get { return _attributes.Contains(DataElementAttributes.Store); }
		}

		public virtual IAgentPluginConfiguration GetConfigurationInstance()
		{
			// Returns itself; the raw subclass overrides this to build a typed configuration from
			// XML.
			return this;
		}

		public override int GetHashCode()
		{
			return 0;
		}

		public override bool Equals(object obj)
		{
			return ObjectUtil.AreEqual(this, obj as AgentPluginConfigurationBase);
		}

		public override string ToString()
		{
			return ObjectUtil.ToString(this);
		}
	}
}
