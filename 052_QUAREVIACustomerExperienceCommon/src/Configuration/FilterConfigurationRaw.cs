/*
 * Holds a filter configuration as its concrete type plus XML text, alongside the common base
 * fields. One constructor takes the stored type name and XML, and the other serializes a live
 * configuration. GetFilterConfiguration reverses this by deserializing the XML into the recorded
 * type and then applying ReplicateTo.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility.Xml;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    [Serializable]
    public class FilterConfigurationRaw : FilterConfigurationBase
    {
        public FilterConfigurationRaw(int id, string name, string input, string filterType, string xmlData, int configurationSetID)
            : base(id, name, input, configurationSetID)
        {
            _filterType = Type.GetType(filterType);
            // The type must be a strict subclass of FilterConfigurationBase, since IsSubclassOf is
            // false for the type itself.
            QUAREVIAUtils.Verify(FilterType.IsSubclassOf(typeof(FilterConfigurationBase)), "filterType must be derived from FilterConfigurationBase type.");
            _xmlData = xmlData;
        }

        public FilterConfigurationRaw(FilterConfigurationBase config)
            : base(QUAREVIAUtils.EnsureArgumentNotNull(config).ID, config.Name, config.Input, config.ConfigurationSetID)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(config, "config");
            FilterType = config.GetType();
            XmlData = XmlUtility.SerializeObject(config);
        }
        
        public FilterConfigurationBase GetFilterConfiguration() 
        {
            // A result that is not a FilterConfigurationBase becomes null through the as cast and
            // then fails the check below.
            FilterConfigurationBase filterConfiguration = XmlUtility.DeserializeObject(FilterType, XmlData, false) as FilterConfigurationBase;
            QUAREVIAUtils.Verify(filterConfiguration != null, "Failed to deserialized data [{0}] into {1} subclass of {2}.", XmlData, FilterType, typeof(FilterConfigurationBase));
            // ReplicateTo runs after deserialization, so whatever it copies from this wrapper
            // overrides the deserialized values.
            ReplicateTo(filterConfiguration);
            return filterConfiguration;
        }

        public Type FilterType 
        {
            get { return _filterType; } 
            set { _filterType = value; } 
        }

        public string XmlData 
        {
            get { return _xmlData; } 
            set { _xmlData = value; } 
        }

        private Type _filterType;
        private string _xmlData;
    }
}
