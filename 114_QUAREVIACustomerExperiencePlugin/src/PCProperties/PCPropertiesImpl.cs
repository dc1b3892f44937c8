/*
 * Agent component that gathers all configured PC properties once when it starts and reports them
 * together. getDataElements walks the combined property list and turns every value a property
 * returns into a data element under that property's element name. When one property fails, it
 * records an error element for that property and goes on with the rest.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Xml.XPath;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
	[ComponentDescription(id: 1, displayName: ComponentName,
		PacConfigurationType = typeof(PCPropertiesConfiguration), CommonConfigurationType = typeof(PCPropertiesCommonConfiguration))]
	public class PCPropertiesImpl : BaseAgentPlugin
	{
		public new const string ComponentName = "PC Properties";

		public override void Start(IAgentPluginConfiguration config)
		{
			base.Start(config);

			try
			{
				// Values are reported in one call after the walk; an exception raised outside the
				// per-property handlers is reported as an error message instead.
				OnDataCaptured(getDataElements());
			}
			catch (Exception ex)
			{
				OnErrorCaptured(ex.Message);
			}
		}

		private IEnumerable<DataElement> getDataElements()
		{
			PCPropertiesConfiguration pcPropertiesConfiguration = (PCPropertiesConfiguration)Configuration;

			var result = new List<DataElement>();

			foreach (var property in pcPropertiesConfiguration.GetCombinedPropertiesList())
			{
				// If the plugin has stopped, the walk ends early and only the values gathered so
				// far are reported.
				if (!IsRunning)
				{
					break;
				}

				string elementName = Common.Configuration.PluginConfigurationBase.GetDataElementName(this, property.Name);
				try
				{
					// GetValues may be lazy, so errors can arise while enumerating; that is why
					// the loop sits inside the try.
					foreach (object value in property.GetValues(pcPropertiesConfiguration))
					{
						result.Add(CreateDataElement(elementName, value));
					}
				}
				catch (ManagementException me)
				{
					// WMI failures get a message that names the property; any other exception is
					// also logged as a warning.
					result.Add(CreateErrorDataElement(me, "Failed to collect data for property '{0}'.", property.Name));
				}
				catch (Exception exception)
				{
					string errorMessage = string.Format("Failed to capture value with element name {0}.", elementName);
					Log.Warn(exception, errorMessage);
					result.Add(CreateErrorDataElement(exception, errorMessage));
				}
			}

			return result;

		}
	}
}
