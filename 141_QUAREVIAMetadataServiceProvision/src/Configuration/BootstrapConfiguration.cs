/*
 * Maps the bootstrapper.settings configuration section onto typed properties for the provisioning
 * class name, system ID, system type and software version, and adds two actions on top of them.
 * SaveSystemId writes a new system ID back to the per-user configuration file.
 * CreateProvisioningInstance loads and constructs the type named by the provisioning setting.
 * IsRegistered treats any nonzero SystemID as registered, so a blank or missing systemID value,
 * which the nested converter turns into 0, reads as not registered.
 */
using System.Configuration;
using System.ComponentModel;
using System;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Metadata.Service.Provisioning.Exceptions;

namespace QUAREVIA.Metadata.Service.Provisioning.Configuration
{
   public class BootstrapConfiguration : ConfigurationSection
   {
       private const int DEFAULT_SYSTEMID = 0;
       private const string PROVISIONING_CLASS_CONFIG_STRING = "provisioning";
       private const string SYSTEM_ID_CONFIG_STRING = "systemID";
       private const string SYSTEM_TYPE_CONFIG_STRING = "systemType";
       private const string SOFTWARE_VERSION_CONFIG_STRING = "softwareVersion";
       private const string SUPRESS_AUTO_RE_REGISTRATION_DEBUG_CONFIG_STRING = "suppressAutoReRegistration";

       public const string SECTION_KEY = "bootstrapper.settings";

       [ConfigurationProperty(PROVISIONING_CLASS_CONFIG_STRING)]
       public string ProvisioningClassName
       {
           get { return (string)this[PROVISIONING_CLASS_CONFIG_STRING]; }
           set { this[PROVISIONING_CLASS_CONFIG_STRING] = value; }
       }

       /// <summary>
       /// Values are read through NullableIntConverter, so systemID="" gives 0 rather than a parse
       /// error, and 0 is the value IsRegistered treats as unregistered.
       /// </summary>
       [ConfigurationProperty(SYSTEM_ID_CONFIG_STRING, DefaultValue = DEFAULT_SYSTEMID), TypeConverter(typeof(NullableIntConverter))]
       public int SystemID
       {
            get { return (int)this[SYSTEM_ID_CONFIG_STRING]; }
            set { this[SYSTEM_ID_CONFIG_STRING] = value; }
       }

       /// <summary>
       /// Set from Environment.MachineName when the section object is created and kept in a plain
       /// field rather than through this[], so it is not one of the section's configuration
       /// properties.
       /// </summary>
       private string _machineName = Environment.MachineName;

       class NullableIntConverter : Int32Converter
       {
          /// <summary>
          /// Any value that is not a string, and any string that is empty or only whitespace,
          /// becomes 0; other strings go to Int32Converter, so "42" gives 42 and "abc" still fails
          /// in the base converter.
          /// </summary>
          public override object ConvertFrom(ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value)
          {
             String toNull = value as String;

             if (toNull == null || toNull.Trim().Length == 0)
             {
                return DEFAULT_SYSTEMID;
             }

             return base.ConvertFrom(context, culture, toNull);
          }
       }

       public bool IsRegistered
       {
          // Example: a file with systemID="" or no systemID attribute yields 0 and therefore
          // false; systemID="15" yields true.
          get {return SystemID != 0;}
       }

       [ConfigurationProperty(SYSTEM_TYPE_CONFIG_STRING, DefaultValue = SystemTypeCode.System_NotDefined)]
       public SystemTypeCode SystemType
       {
          get { return (SystemTypeCode)this[SYSTEM_TYPE_CONFIG_STRING]; }
          set { this[SYSTEM_TYPE_CONFIG_STRING] = value; }
       }

       [ConfigurationProperty(SOFTWARE_VERSION_CONFIG_STRING)]
       public string SoftwareVersion
       {
          get { return (string)this[SOFTWARE_VERSION_CONFIG_STRING]; }
          set { this[SOFTWARE_VERSION_CONFIG_STRING] = value; }
       }

        public string MachineName
        {
            get { return _machineName; }
            set { _machineName = value; }
        }

        /// <summary>
        /// Only the copy of this section loaded from the per-user roaming and local configuration
        /// is changed and saved; the SystemID of this instance keeps its old value.
        /// </summary>
        public void SaveSystemId(int systemID)
        {
            // save the ProviderSystemID to our configuration file

            // Open up the configuration as an exectuable, to save to it.
            global::System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            
            // The section is looked up by this instance's own section name, so the copy found is
            // the same section in the opened file.
            BootstrapConfiguration bootstrapConfig = (BootstrapConfiguration) config.GetSection(SectionInformation.SectionName);
            
            // Need to do a SectionInformation.ForceDeclaration then .Save.
            bootstrapConfig.SectionInformation.ForceDeclaration(true);

            bootstrapConfig.SystemID = systemID;
            
            // Save the configuraton settings.
            config.Save();
        }

       /// <summary>
       /// Type.GetType with a single string returns null instead of throwing when the type is not
       /// found, and outside the calling assembly and mscorlib it needs an assembly-qualified name;
       /// both null outcomes become BootstrapConfigurationException. Passing true to
       /// Activator.CreateInstance allows a non-public parameterless constructor.
       /// </summary>
       public object CreateProvisioningInstance()
       {
           string className = ProvisioningClassName;
           Type type = Type.GetType(className);
           if (type == null) throw new BootstrapConfigurationException( "Cannot load Provisioning type:" + className );
           object instance = Activator.CreateInstance(type, true);
           if (instance == null) throw new BootstrapConfigurationException("Type cannot be instantiated:" + className);
           return instance;
       }
   }
}
