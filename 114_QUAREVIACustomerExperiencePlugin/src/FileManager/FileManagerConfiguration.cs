using System;
using System.Collections.Generic;
using System.ComponentModel;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.CustomerExperience.Plugins.PCProperties;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
	/// <summary>
	/// File Manager agent plugin configuration.
	/// </summary>
	[Serializable]
	public sealed class FileManagerConfiguration : AgentPluginConfigurationBase
	{
		#region Static Fields

		/// <summary>
		/// One default tracked value; every new configuration adds its own copy of it to its
		/// list.
		/// </summary>
		private static readonly PCPropertyIniValueConfiguration[] INI_PROPERTIES_DEFAULT_COLLECTION = new[]
																									   {
																										   new PCPropertyIniValueConfiguration(
																											   "ServerROM",
																											   @"$(ZALLABEXPathFinder.private)\cqg.ini",
																											   "Network",
																											   "HostName")
																									   };

		#endregion // Static Fields

		#region Instance Fields

		/// <summary>
		/// INI files are checked once a minute by default.
		/// </summary>
		private TimeSpan _iniCheckInterval = TimeSpan.FromMinutes(1);
		private readonly List<PCPropertyIniValueConfiguration> _iniPropertyConfigurations =
			new List<PCPropertyIniValueConfiguration>();

		#endregion // Instance Fields

		#region Constructors

		/// <summary>
		/// Private constructor used only for serialization purposes.
		/// </summary>
		private FileManagerConfiguration()
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="FileManagerConfiguration"/> class.
		/// </summary>
		/// <param name="id">Configuration instance identifier in the data base. To be used by framework only.</param>
		/// <param name="configurationSetID">Config-set identifier. To be used by framework only.</param>
		/// <param name="pluginID">Plugin identifier. To be used by framework only.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="id"/> less than zero.</exception>
		public FileManagerConfiguration(int id, int configurationSetID, int pluginID) :
			base(id, configurationSetID, pluginID)
		{
			// The collected files are binary data, never an input of conditions or studies.
			Attributes |= DataElementAttributes.NonInput;
			// Each configuration gets its own copy of the default entry, so edits stay local.
			foreach (var entry in INI_PROPERTIES_DEFAULT_COLLECTION)
				_iniPropertyConfigurations.Add(new PCPropertyIniValueConfiguration(entry.Name, entry.File, entry.Section, entry.Key));
		}

		#endregion // Constructors

		#region Config Properties

		[DisplayName("INI Check Interval")]
		[Description("Specified how often tracked INI files are checked for changes.")]
		[Category("INI Data")]
		public SerializableTimeSpan IniCheckInterval
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return (SerializableTimeSpan)_iniCheckInterval; }
			[System.Diagnostics.DebuggerStepThrough]
			set { _iniCheckInterval = (TimeSpan)value; }
		}

		[DisplayName("INI Properties")]
		[Description("List of INI values that are collected by agent component.")]
		[TypeConverter(typeof(EditableCollectionConverter))]
		[Category("INI Data")]
		[EditorAppearance(HtmlEncode = false)]
		public List<PCPropertyIniValueConfiguration> IniPropertyConfigurations
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _iniPropertyConfigurations; }
		}

		#endregion // Config Properties

		#region Instance Properties

		/// <summary>
		/// Gets names of the data elements reported for the tracked INI values.
		/// </summary>
		[Browsable(false)]
		public override IEnumerable<String> DataElements
		{
			// Names are built the same way as in the plugin's INI check, so they match the
			// reported elements.
			get
			{
				var retVal = new List<string>();

				foreach (var iniPropertyConfig in IniPropertyConfigurations)
				{
					retVal.Add(PluginConfigurationBase.GetDataElementName(this, iniPropertyConfig.Name));
				}

				return retVal;
			}
		}

		#endregion // Instance Properties

		#region Instance Methods

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
		/// </returns>
		/// <exception cref="T:System.NullReferenceException">
		/// The <paramref name="obj"></paramref> parameter is null.
		/// </exception>
		public override bool Equals(object obj)
		{
			return ObjectUtil.AreEqual(this, obj as FileManagerConfiguration);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"></see> is suitable for use in hashing 
		/// algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"></see>.
		/// </returns>
		public override int GetHashCode()
		{
			// Constant hash keeps equality-based lookups consistent while fields change, at the
			// cost of hashing performance.
			return 0;
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
		/// </returns>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// The length of the new string is too large to use with a StringBuilder object.
		/// </exception>
		public override string ToString()
		{
			return ObjectUtil.ToString(this);
		}

		#endregion
	}
}
