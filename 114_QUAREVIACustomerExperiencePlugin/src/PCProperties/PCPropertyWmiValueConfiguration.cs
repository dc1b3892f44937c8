/*
 * Describes one WMI value to collect: an alias name, the management path for the ManagementScope,
 * and the class and property used in a WQL query. It is edited as an item of a collection through
 * the editor types named in the Editor attribute. Each setter passes a non-empty check to
 * QUAREVIAUtils.VerifyArgument before storing. The parameterless constructor skips those checks
 * and leaves every field null. IsValid and IsNew are exposed only through
 * IEditableCollectionItemValidator.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
    /// <summary>
    /// Conditional property configuration.
    /// </summary>
    [Serializable]
    [Editor("QUAREVIA.CustomerExperience.Center.Design.StandardEditableCollectionItemEditor, QUAREVIA.CustomerExperience.Center",
        "QUAREVIA.Framework.UI.WebControls.WebUITypeEditor, QUAREVIA.Framework.UI.WebControls")]
    public class PCPropertyWmiValueConfiguration : IEditableCollectionItemValidator
    {
        private string _name;
        /// <summary>
        /// PCProperty name.
        /// </summary>
        [DisplayName("Name")]
        [Description("Alias name for WMI property.")]
        public string Name
        {
            get { return _name; }
            set
            {
                // Only null and empty fail string.IsNullOrEmpty, so whitespace-only text passes.
                QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Name must be specified");
                _name = value;
            }
        }

        private string _managementPath;
        /// <summary>
        /// Management path for ManagementScope.
        /// </summary>
        [DisplayName("Management Path")]
        [Description("The server and namespace path for ManagementScope.")]
        public string ManagementPath
        {
            get { return _managementPath; }
            set
            {
                // Holds server and namespace together, in the form ManagementScope accepts, such
                // as \\.\root\cimv2.
                QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Management Path must be specified");
                _managementPath = value;
            }
        }

        private string _className;
        /// <summary>
        /// Class name for WQL.
        /// </summary>
        [DisplayName("Class Name")]
        [Description("Class name for WQL query.")]
        public string ClassName
        {
            get { return _className; }
            set
            {
                // Class and property are stored separately; no combined WQL text is kept in this
                // class.
                QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Class Name must be specified");
                _className = value;
            }
        }

        private string _propertyName;
        /// <summary>
        /// Property name for WQL.
        /// </summary>
        [DisplayName("Property Name")]
        [Description("Property name for WQL query.")]
        public string PropertyName
        {
            get { return _propertyName; }
            set
            {
                QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Property Name must be specified");
                _propertyName = value;
            }
        }

        public PCPropertyWmiValueConfiguration()
        {
        }

        /// <summary>
        /// PropertyName is assigned before ClassName, unlike the parameter order. The setters are
        /// independent, so the order only decides which empty argument is checked first.
        /// </summary>
        public PCPropertyWmiValueConfiguration(string name, string managementPath, string className, string propertyName)
        {
            Name = name;
            ManagementPath = managementPath;
            PropertyName = propertyName;
            ClassName = className;
        }

        public override string ToString()
        {
            // Lists all four settings with their labels, including null fields for a
            // default-constructed item.
            return string.Format("Name[{0}] ManagementPath[{1}] ClassName[{2}] PropertyName[{3}]", Name, ManagementPath, ClassName, PropertyName);
        }

        #region IEditableCollectionItemValidator

        /// <summary>
        /// Recomputed from the fields, because an item built by the parameterless constructor has
        /// never been through the setters. True only when all four fields are non-empty.
        /// </summary>
        bool IEditableCollectionItemValidator.IsValid
        {
            get { return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(ManagementPath) &&
                         !string.IsNullOrEmpty(ClassName) && !string.IsNullOrEmpty(PropertyName); }
        }


        /// <summary>
        /// A plain flag for the interface's IsNew; this class never reads or sets it itself.
        /// </summary>
        private bool _isNew;

        bool IEditableCollectionItemValidator.IsNew
        {
            get { return _isNew; }
            set { _isNew = value; }
        }
        #endregion
    }
}
