/*
 * Base for chart services whose settings are an XmlConfigBase object, written to and read from XML
 * by an XmlSerializer built for ConfigurationType. Subclasses override that type and the
 * Configuration property to use their own configuration class. The interface methods forward to
 * the overridable lower-case methods.
 */
using QUAREVIA.Framework.UI.Charting.Config;
using System;
using System.Xml;
using System.Xml.Serialization;
namespace QUAREVIA.Framework.UI.Charting.Services
{
	public abstract class ChartServiceBase : IChartSerializable
	{
		private XmlConfigBase _configuration = new XmlConfigBase();

		protected virtual Type ConfigurationType
		{
			get
			{
				return typeof(XmlConfigBase);
			}
		}

		protected virtual XmlConfigBase Configuration
		{
			get
			{
				return this._configuration;
			}
			set
			{
				if (value == null)
				{
					// Assigning null installs a fresh default object, so this setter never leaves
					// Configuration null.
					this._configuration = new XmlConfigBase();
					return;
				}
				this._configuration = value;
			}
		}

		protected virtual void serialize(XmlWriter configuration)
		{
			if (this.Configuration != null)
			{
				XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
				// Mapping an empty prefix to an empty namespace stops XmlSerializer from emitting
				// the xsi and xsd namespace declarations on the root element.
				xmlSerializerNamespaces.Add("", "");
				this.getSerializer().Serialize(configuration, this.Configuration, xmlSerializerNamespaces);
			}
		}

		protected virtual void deserialize(XmlReader configuration)
		{
			object deserializedObject = this.getSerializer().Deserialize(configuration);
			if (deserializedObject == null)
			{
				// A null result resets the service to a fresh default configuration through the
				// setter.
				this.Configuration = null;
				return;
			}
			// A deserialized object that is not assignable to ConfigurationType is ignored, and
			// the current configuration stays.
			if (this.ConfigurationType.IsAssignableFrom(deserializedObject.GetType()))
			{
				this.Configuration = (XmlConfigBase)deserializedObject;
			}
		}

		private XmlSerializer getSerializer()
		{
			XmlSerializerFactory xmlSerializerFactory = new XmlSerializerFactory();
			return xmlSerializerFactory.CreateSerializer(this.ConfigurationType);
		}

		void IChartSerializable.Serialize(XmlWriter configuration)
		{
			this.serialize(configuration);
		}

		void IChartSerializable.Deserialize(XmlReader configuration)
		{
			this.deserialize(configuration);
		}
	}
}
