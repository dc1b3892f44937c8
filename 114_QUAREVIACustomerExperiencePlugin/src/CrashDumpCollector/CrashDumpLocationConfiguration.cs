/*
 * Holds one named crash dump location as an item of an editable collection. It has a required
 * name, a required semicolon-separated list of dump paths and masks, and an optional list of extra
 * files to gather when a dump is found. The setters reject null or empty values for the two
 * required fields. The validator interface reports to the editor whether the item is valid and
 * whether it is new.
 */
using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
	[Serializable]
	[Editor("QUAREVIA.CustomerExperience.Center.Design.StandardEditableCollectionItemEditor, QUAREVIA.CustomerExperience.Center", "QUAREVIA.Framework.UI.WebControls.WebUITypeEditor, QUAREVIA.Framework.UI.WebControls")]
	public class CrashDumpLocationConfiguration: IEditableCollectionItemValidator
	{
		string _name;
		string _crashDumpLocationsAndMasks;
		string _additionalFileLocationsAndMasks;
		/// <summary>
		/// Example text shared by two Description attributes. It has to be a const because
		/// attribute arguments must be compile-time constants.
		/// </summary>
		internal const string PathsAndMasksExampleString = "'c:\\vendor.example\\applications\\**\\strc_*.dmp' -- this will search for files matching 'strc_*.dmp' in all sub directories of 'c:\\vendor.example\\applications\\'; or '$(ZALLABEXPathFinder.log)\\*.dmp' -- search for dumps in 'log' directory of currently running ZALLABEX; or '$(QUAREVIADataServerPaths.LogRoot)\\strc_*.dmp' -- search for dumps in QUAREVIA Data Server (for all instances installed on machine) log directories;";
		/// <summary>
		/// Appended only to the additional-files description, because the SpottedCrashDump macro is
		/// supplied only when CrashDumpRetriever collects the additional files.
		/// </summary>
		internal const string PathsAndMasksCrashDumpCollectorSpecificExampleString = " or '$(SpottedCrashDump.Directory)\\*.log' -- this indicates all matching files to '*.log' mask that are in directory where matching crash dump files were detected;";

		/// <summary>
		/// Leaves every field null, so IsValid stays false until Name and
		/// CrashDumpLocationsAndMasks are assigned.
		/// </summary>
		public CrashDumpLocationConfiguration()
		{
		}

		/// <summary>
		/// Assigns through the properties, so an empty name or an empty dump list fails
		/// verification here too. The additional list may be null.
		/// </summary>
		public CrashDumpLocationConfiguration(string name, string crashDumpLocationsAndMasks, string additionalFileLocationsAndMasks)
		{
			Name = name;
			CrashDumpLocationsAndMasks = crashDumpLocationsAndMasks;
			AdditionalFileLocationsAndMasks = additionalFileLocationsAndMasks;
		}

		[DisplayName("Name")]
		[Description("Name of the location. Will be used in resulting data elements naming.")]
		public string Name
		{
			get { return _name; }
			set
			{
				QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Location Name must be specified");
				_name = value;
			}
		}

		[DisplayName("Crash Dump Paths & Masks")]
		[Description("Crash dump locations and masks. Use semicolon as separator. Examples: " + CrashDumpLocationConfiguration.PathsAndMasksExampleString)]
		[EditorAppearance(TextMode = TextBoxMode.MultiLine, Height = 30)]
		public string CrashDumpLocationsAndMasks
		{
			get { return _crashDumpLocationsAndMasks; }
			set
			{
				QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Non empty value must be specified");
				_crashDumpLocationsAndMasks = value;
			}
		}

		/// <summary>
		/// Unlike the two required properties, this one has no check and accepts null or empty.
		/// </summary>
		[DisplayName("Additional File Paths & Masks")]
		[Description("Locations and masks of files that are collected additionally when a new crash dump is detected. Use semicolon as separator. Examples: " + PathsAndMasksExampleString + PathsAndMasksCrashDumpCollectorSpecificExampleString)]
		[EditorAppearance(TextMode = TextBoxMode.MultiLine, Height = 30)]
		public string AdditionalFileLocationsAndMasks { get { return _additionalFileLocationsAndMasks; } set { _additionalFileLocationsAndMasks = value; } }

		public override string ToString()
		{
			return string.Format("Name[{0}] CrashDumpLocationsAndMasks[{1}] AdditionalFileLocationsAndMasks[{2}]", Name, CrashDumpLocationsAndMasks, AdditionalFileLocationsAndMasks);
		}

		bool IEditableCollectionItemValidator.IsValid
		{
			get
			{
				// Reads the fields directly, so an instance built with the parameterless
				// constructor and never filled in is reported invalid instead of throwing.
				return !string.IsNullOrEmpty(_name) && !string.IsNullOrEmpty(_crashDumpLocationsAndMasks);
			}
		}

		/// <summary>
		/// Kept only for the editor through the interface; nothing in this class reads it.
		/// </summary>
		bool _isNew;
		bool IEditableCollectionItemValidator.IsNew { get { return _isNew; } set { _isNew = value; } }
	}
}
