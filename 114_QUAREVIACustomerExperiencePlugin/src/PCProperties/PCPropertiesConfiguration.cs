/*
 * Defines which PC properties the agent collects: WMI queries, ini file values and special
 * collectors, plus two regular expressions for matching installed software. The public constructor
 * seeds per-instance lists from static defaults. GetCombinedPropertiesList turns the current
 * entries into property objects in a fixed order (WMI, then ini, then special). DataElements uses
 * that list to name the elements, and the agent uses it to gather values. Equality compares field
 * values, and ToString prints them through ObjectUtil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
	[Serializable]
	public sealed class PCPropertiesConfiguration : AgentPluginConfigurationBase
	{
		//Default values
		private static readonly PCPropertyWmiValueConfiguration[] WMI_INFO_DEFAULT_COLLECTION= new[]
			{
				//Basic configuration
				new PCPropertyWmiValueConfiguration(COMPUTER_NAME, "root\\CIMV2", "Win32_ComputerSystem", "Name"),
				new PCPropertyWmiValueConfiguration("CPUType", "root\\CIMV2", "CIM_Processor", "Name"),
				new PCPropertyWmiValueConfiguration("CPUSpeed", "root\\CIMV2", "CIM_Processor", "CurrentClockSpeed"),
				new PCPropertyWmiValueConfiguration("AmountOfMemory", "root\\CIMV2", "Win32_ComputerSystem", "TotalPhysicalMemory"),
				new PCPropertyWmiValueConfiguration(OPERATING_SYSTEM_PROPERTY_NAME, "root\\CIMV2", "Win32_OperatingSystem", "Name"),
				new PCPropertyWmiValueConfiguration("ServicePackMajorVersion", "root\\CIMV2", "Win32_OperatingSystem", "ServicePackMajorVersion"),
				new PCPropertyWmiValueConfiguration("ServicePackMinorVersion", "root\\CIMV2", "Win32_OperatingSystem", "ServicePackMinorVersion"),
				new PCPropertyWmiValueConfiguration("OSVersion", "root\\CIMV2", "Win32_OperatingSystem", "Version"),
				new PCPropertyWmiValueConfiguration("VirtualMemorySize", "root\\CIMV2", "Win32_OperatingSystem", "SizeStoredInPagingFiles"),
			
				//Security
				new PCPropertyWmiValueConfiguration("AntiVirusName", "root\\SecurityCenter", "AntiVirusProduct", "DisplayName"),
				new PCPropertyWmiValueConfiguration("AntiVirusVersion", "root\\SecurityCenter", "AntiVirusProduct", "VersionNumber"),
				new PCPropertyWmiValueConfiguration("FireWallName", "root\\SecurityCenter", "FirewallProduct", "DisplayName"),
				new PCPropertyWmiValueConfiguration("FireWallVersion", "root\\SecurityCenter", "FirewallProduct", "VersionNumber"),
				new PCPropertyWmiValueConfiguration("AntiSpywareName", "root\\SecurityCenter", "AntiSpywareProduct", "DisplayName"),
				new PCPropertyWmiValueConfiguration("AntiSpywareVersion", "root\\SecurityCenter", "AntiSpywareProduct", "VersionNumber")
			};

		//Values from quarevia.ini file
		private static readonly PCPropertyIniValueConfiguration[] INI_INFO_DEFAULT_COLLECTION = new[]
			{
				//QUAREVIAInfo section
				new PCPropertyIniValueConfiguration(CURRENT_QUAREVIA_VERSION, "$(ZALLABEXPathFinder.private)\\quarevia.ini", "QUAREVIAInfo", "CurrentQUAREVIAVersion")
			};

		public const string UNKNOWN_QUAREVIA_VERSION_STRING="(unknown)";

		public const string OPERATING_SYSTEM_PROPERTY_NAME = "OSName";

		/// <summary>
		/// COMPUTER_NAME, OPERATING_SYSTEM_PROPERTY_NAME and CURRENT_QUAREVIA_VERSION are the names
		/// of default entries in the static arrays, so other code can find those values under the
		/// same names.
		/// </summary>
		public const string CURRENT_QUAREVIA_VERSION="CurrentQUAREVIAVersion";

		public const string COMPUTER_NAME="ComputerName";

		/// <summary>
		/// These lists are returned directly by the editor properties, which have no setters, so
		/// edits made through them change this configuration's own lists.
		/// </summary>
		private readonly List<PCPropertyWmiValueConfiguration> _wmiPropertyConfigurations = new List<PCPropertyWmiValueConfiguration>();

		private readonly List<PCPropertyIniValueConfiguration> _iniPropertyConfigurations = new List<PCPropertyIniValueConfiguration>();

		/// <summary>
		/// Holds collectors that are not described by WMI or ini settings; the public constructor
		/// fills it with the disk capacity and installed software properties.
		/// </summary>
		private readonly List<PCPropertyBase> _specialProperties = new List<PCPropertyBase>();

		/// <summary>
		/// Both default patterns are alternations of names joined by '|'.
		/// </summary>
		private string _installedSoftwarePublisherRegex="QUAREVIA|Example Markets|Sample Brokerage|Demo Capital Management|Example Futures Group|Sample Clearing Ltd";

		private string _installedSoftwareProgramNameRegex="QUAREVIA|Example Trader|Sample Chart Trader|Demo Futures Pro|Example Spread Trader|Sample Trade Station";

		/// <summary>
		/// Leaves all three lists empty and does not add the Store attribute; only the public
		/// constructor seeds defaults.
		/// </summary>
		private PCPropertiesConfiguration()
		{
		}

		public PCPropertiesConfiguration(int id, int configurationSetID, int pluginID)
			: base(id, configurationSetID, pluginID)
		{
			// The collected properties are stored.
			Attributes = Attributes | DataElementAttributes.Store;
			// Each new configuration built through this constructor starts with these two special
			// collectors.
			_specialProperties.Add(new PCPropertyDiskCapacity());
            _specialProperties.Add(new PCPropertyInstalledQUAREVIASoftware());
			// The default arrays are shared statics. The lists get their own copies of the
			// entries, so editing a list or an entry does not change the defaults.
			_wmiPropertyConfigurations.AddRange(WMI_INFO_DEFAULT_COLLECTION.Select(entry => new PCPropertyWmiValueConfiguration(entry.Name, entry.ManagementPath, entry.ClassName, entry.PropertyName)));
			_iniPropertyConfigurations.AddRange(INI_INFO_DEFAULT_COLLECTION.Select(entry => new PCPropertyIniValueConfiguration(entry.Name, entry.File, entry.Section, entry.Key)));
		}

		[DisplayName("Special Properties")]
		[Description("List of special properties that are collected by the PC Properties agent component.")]
		[TypeConverter(typeof(PCPropertiesListConverter))]
		[Category("Basic Information")]
		public List<PCPropertyBase> SpecialProperties
		{
			// The converter shows this list in the editor as property names, one per line.
			get { return _specialProperties; }
		}

		[DisplayName("WMI Properties")]
		[Description("List of Windows Management Instrumentation properties that are collected by agent component.")]
		[TypeConverter(typeof(EditableCollectionConverter))]
		[Category("Basic Information")]
		[EditorAppearance(HtmlEncode = false)]
		public List<PCPropertyWmiValueConfiguration> WmiPropertyConfigurations
		{
			// There is no setter: editing works by changing the returned list in place.
			get { return _wmiPropertyConfigurations; }
		}

		[DisplayName("INI Properties")]
		[Description("List of ini values that are collected by agent component.")]
		[TypeConverter(typeof(EditableCollectionConverter))]
		[Category("Basic Information")]
		[EditorAppearance(HtmlEncode = false)]
		public List<PCPropertyIniValueConfiguration> IniPropertyConfigurations
		{
			// Same in-place editing as WmiPropertyConfigurations.
			get { return _iniPropertyConfigurations; }
		}

		[DisplayName("Publisher Regex")]
		[Description("Regular expression that will be used by PC Properties agent component for searching installed software by publisher.")]
		[Category("Installed Software Info Collector")]
		[EditorAppearance(TextMode = TextBoxMode.MultiLine, Height = 100, Width = 600)]
		public string InstalledSoftwarePublisherRegex
		{
			get { return _installedSoftwarePublisherRegex; }
			set
			{
				// A null or empty value is rejected by VerifyArgument, and the previous pattern
				// stays in place.
				QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Non empty value must be specified");
				_installedSoftwarePublisherRegex = value;
			}
		}

		[DisplayName("Program Name Regex")]
		[Description("Regular expression that will be used by PC Properties agent component for searching installed software by program name.")]
		[Category("Installed Software Info Collector")]
		[EditorAppearance(TextMode = TextBoxMode.MultiLine, Height = 100, Width = 600)]
		public string InstalledSoftwareProgramNameRegex
		{
			get { return _installedSoftwareProgramNameRegex; }
			set
			{
				// Same rule as the publisher pattern: null or empty is rejected and the old value
				// is kept.
				QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Non empty value must be specified");
				_installedSoftwareProgramNameRegex = value;
			}
		}

		[Browsable(false)]
		public List<PCPropertyBase> PCProperties
		{
			// Builds the WMI and special properties but, unlike GetCombinedPropertiesList, leaves
			// out the ini properties. Each call creates new PCProperty objects, while the special
			// entries are the same instances held in the list.
			get
			{
				var props = new List<PCPropertyBase>();
				foreach (var propertyConfig in WmiPropertyConfigurations)
				{
					props.Add(new PCProperty(propertyConfig));
				}
				props.AddRange(SpecialProperties);
				return props;
			}
		}

		[Browsable(false)]
		public override IEnumerable<string> DataElements
		{
			// Gives one element name per combined property, in the same order. With the unedited
			// defaults that is 15 WMI + 1 ini + 2 special = 18 names.
			get
			{
				var result = new List<string>();
				foreach (var pcProperty in GetCombinedPropertiesList())
				{
					result.Add(GetDataElementName(this, pcProperty.Name));
				}

				return result;
			}
		}

		/// <summary>
		/// Builds the list in a fixed order (WMI entries, then ini entries, then special
		/// properties) from the entries as they are now, with new wrapper objects on each call.
		/// </summary>
		public List<PCPropertyBase> GetCombinedPropertiesList()
		{
			var result = new List<PCPropertyBase>();
			foreach (var propertyConfig in WmiPropertyConfigurations)
			{
				// The PCProperty constructor verifies that the path, class and property name are
				// not empty, so an incomplete entry is rejected here and the list is not built.
				result.Add(new PCProperty(propertyConfig));
			}
			foreach (var iniPropertyConfig in IniPropertyConfigurations)
			{
				result.Add(new PCPropertyIniValue(iniPropertyConfig));
			}

			result.AddRange(SpecialProperties);
			return result;
		}

		public override bool Equals(object obj)
		{
			// Compares by field values; an object of another type is passed in as null.
			return ObjectUtil.AreEqual(this, obj as PCPropertiesConfiguration, ObjectEqualityMode.CompareByValues);
		}

		public override int GetHashCode()
		{
			// A constant hash keeps objects that Equals finds equal hashing alike while their
			// lists and strings are mutable.
			return 0;
		}

		public override string ToString()
		{
			return ObjectUtil.ToString(this);
		}
	}
}
