using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
    /// <summary>Base class for all PCProperties types.</summary>
    [Serializable]
    [XmlInclude(typeof(PCProperty)),
     XmlInclude(typeof (PCPropertyInstalledQUAREVIASoftware)),
     XmlInclude(typeof(PCPropertyDiskCapacity)),
     XmlInclude(typeof(PCPropertyBytesValue)),
     XmlInclude(typeof(PCPropertyIniValue))]
    public abstract class PCPropertyBase
    {
        /// <summary>
        /// Empty after the parameterless constructor until the serializer or a caller sets Name.
        /// </summary>
        private string _name;

        /// <summary>Get list of values of specific property.</summary>
        /// <param name="configuration">Configuration.</param>
        /// <returns>List of values.</returns>
        public abstract IEnumerable<object> GetValues(PCPropertiesConfiguration configuration);

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PCPropertyBase()
        {            
        }

        /// <summary>
        /// Constructor with name argument.
        /// </summary>
        /// <param name="name">Name.</param>
        public PCPropertyBase(string name)
        {
            // The named constructor rejects null or empty names, but the Name setter does not.
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");
            _name = name;
        }

        /// <summary>Get or Set Name.</summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
