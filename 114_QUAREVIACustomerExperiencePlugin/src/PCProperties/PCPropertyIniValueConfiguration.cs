/*
 * Describes one INI value to collect: an alias name, the file path, the section and the key. It is
 * edited as an item of a collection through the editor types named in the Editor attribute. Each
 * setter passes a non-empty check to QUAREVIAUtils.VerifyArgument before storing, and the
 * four-argument constructor goes through those setters. The parameterless constructor skips them
 * and leaves all four fields null, so IsValid rechecks every field rather than relying on the
 * setters.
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
    public class PCPropertyIniValueConfiguration: IEditableCollectionItemValidator
    {
        private string _name;
        /// <summary>
        /// Conditional property name.
        /// </summary>
        [DisplayName("Name")]
        [Description("Alias name for ini property.")]
        public string Name
        {
            get { return _name; }
            set
            {
                // Only null and empty fail string.IsNullOrEmpty, so a whitespace-only name passes.
                QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Name must be specified");
                _name = value;
            }
        }

        private string _file;
        /// <summary>
        /// Ini file path.
        /// </summary>
        [DisplayName("File")]
        [Description(@"Path to ini file. Example: $(ZALLABEXPathFinder.private)\cqg.ini -- quarevia.ini file from private directory.")]
        public string File
        {
            get { return _file; }
            set
            {
                // The path is stored as typed; macros and masks are expanded only when
                // PCPropertyIniValue reads the file.
                QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "File must be specified");
                _file = value;
            }
        }
        
        private string _section;
        /// <summary>
        /// Name of the section in ini file.
        /// </summary>
        [DisplayName("Section")]
        [Description("Name of the section in ini file.")]
        public string Section
        {
            get { return _section; }
            set
            {
                // Same check as the other setters; the section is passed unchanged to
                // IniFile.ReadValue together with the key.
                QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Section must be specified");
                _section = value;
            }
        }

        private string _key;
        /// <summary>
        /// Name of the key in ini file.
        /// </summary>
        [DisplayName("Key")]
        [Description("Name of the key in ini file.")]
        public string Key
        {
            get { return _key; }
            set
            {
                QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Value must be specified");
                _key = value;
            }
        }

        public PCPropertyIniValueConfiguration()
        {
        }

        /// <summary>
        /// Assigns through the properties in the order Name, File, Section, Key, so each argument
        /// gets the same check as an edit.
        /// </summary>
        public PCPropertyIniValueConfiguration(string name, string file, string section, string key)
        {
            Name = name;
            File = file;
            Section = section;
            Key = key;
        }

        public override string ToString()
        {
            // The key appears under the label Value in this text.
            return string.Format("Name[{0}] File[{1}] Section[{2}] Value[{3}]", Name, File, Section, Key);
        }

        #region IEditableCollectionItemValidator

        /// <summary>
        /// This is an explicit implementation, reachable only through the interface. It is true
        /// only when all four fields are non-empty, so a default-constructed item stays invalid
        /// until every field is set.
        /// </summary>
        bool IEditableCollectionItemValidator.IsValid
        {
            get { return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(File) && 
                !string.IsNullOrEmpty(Section) && !string.IsNullOrEmpty(Key); }
        }


        /// <summary>
        /// A flag held for IEditableCollectionItemValidator.IsNew; nothing in this class reads it.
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
