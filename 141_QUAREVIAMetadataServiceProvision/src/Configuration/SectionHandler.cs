/*
 * Provides two configuration readers. BootstrapperSectionHandler stores the bootstrap settings as
 * child elements, one per property, instead of attributes, for example
 * <bootstrapper.settings><systemID>42</systemID></bootstrapper.settings>, and reads them back in
 * the same shape. ProvisioningSettings reads the provisioningSettings section once, at
 * construction, as a dictionary and serves its identity and password entries.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Xml;
using QUAREVIA.Metadata.Service.Provisioning.Exceptions;

namespace QUAREVIA.Metadata.Service.Provisioning.Configuration
{
    internal sealed class BootstrapperSectionHandler : BootstrapConfiguration
    {
        /// <summary>
        /// PreSerialize runs first, then each property that passes the != test against its
        /// DefaultValue is written as an element named after the property, holding its invariant
        /// string form; the method returns true in every case.
        /// </summary>
        protected override bool SerializeToXmlElement(XmlWriter writer, String elementName)
        {
            PreSerialize(writer);
        
            writer.WriteStartElement(elementName);
            foreach (ConfigurationProperty prop in Properties)
            {
                if (prop.DefaultValue != this[prop])
                {
                    writer.WriteElementString(prop.Name, prop.Converter.ConvertToInvariantString(this[prop]));
                }
            }
            writer.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Walks the section's child nodes: each element name is matched to a property and its text
        /// converted with that property's converter, so &lt;systemID&gt;7&lt;/systemID&gt; sets
        /// SystemID to 7. An empty section element skips straight to PostDeserialize.
        /// </summary>
        protected override void DeserializeElement(XmlReader reader, Boolean serializeCollectionKey)
        {
            reader.MoveToElement();

            if (!reader.IsEmptyElement)
            {
                bool advanced = false;
                while (advanced || reader.Read())
                {
                    advanced = false;
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                        {
                            string key   = reader.Name;
                            // ReadElementString moves the reader past the element onto the following
                            // node, so the loop handles that node without another Read.
                            string value = reader.ReadElementString();
                            advanced = true;
                            if (Properties.Contains(key))
                            {
                                ConfigurationProperty prop = Properties[key];  
                                this[prop] = prop.Converter.ConvertFromInvariantString(value);
                            }
                            else
                            {
                                // Element names with no matching property are handed to
                                // OnDeserializeUnrecognizedElement after the reader has already
                                // moved past them.
                                OnDeserializeUnrecognizedElement(key, reader);
                            }
                            break;
                        }
                        case XmlNodeType.EndElement:
                            break;
                    }
                }
            }

            PostDeserialize();
        }
    }

	/// <summary>
	/// Holds the dictionary taken from the provisioningSettings section; each property looks its
	/// key up on every read.
	/// </summary>
	internal sealed class ProvisioningSettings
	{
		private const string PROVISIONING_SETTINGS_SECTION = "provisioningSettings";

		private readonly IDictionary _settings;

		public ProvisioningSettings()
		{
			// The section must resolve to an IDictionary; a missing section, or one of another
			// type, makes the as-cast give null and the constructor throws.
			_settings = ConfigurationManager.GetSection(PROVISIONING_SETTINGS_SECTION) as IDictionary;

			if (_settings == null)
			{
				throw new ProvisioningSettingsNotFoundException("Configuration settings for provisioning are absent");
			}
		}

		public string Identity
		{
			get
			{
				// Convert.ToString turns a null entry into an empty string, so callers get ""
				// rather than null for an absent value.
				return Convert.ToString(_settings["identity"]);
			}
		}

		public string Password
		{
			get
			{
				return Convert.ToString(_settings["password"]);
			}
		}
	}
}
