/*
 * Macro primitive for the SpottedCrashDump section. At construction it turns the given dump paths
 * into their directories once, and it returns that array for the Directory value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
	internal sealed class SpottedCrashDumpPathFinder : MacroInterpreterPrimitive
	{
		const string MACRO_VALUE_DIRECTORY = "directory";
		readonly string[] _spottedCrashDumpDirectories;
			
		public SpottedCrashDumpPathFinder(IEnumerable<string> spottedCrashDumps)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(spottedCrashDumps, "spottedCrashDumps");
			var spottedCrashDumpDirectoriesList = new List<string>();
			foreach (var spottedCrashDump in spottedCrashDumps)
			{
				// A path that GetDirectoryName rejects is logged and dropped. Duplicates are kept,
				// so two dumps in one folder list that folder twice.
				try
				{
					spottedCrashDumpDirectoriesList.Add(Path.GetDirectoryName(spottedCrashDump));
				}
				catch (Exception ex)
				{
					Log.Debug(ex, "Failed to get directory of spotted crash dump file: {0}.", spottedCrashDump);
				}
			}

			_spottedCrashDumpDirectories = spottedCrashDumpDirectoriesList.ToArray();
		}

		public override string SectionName
		{
			get { return "SpottedCrashDump"; }
		}

		public override string[] GetMacroValues(string valueName)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(valueName, "valueName");
			// Lower-casing makes the value name case-insensitive, so both Directory and DIRECTORY
			// match.
			if (valueName.ToLower() == MACRO_VALUE_DIRECTORY)
			{
				return _spottedCrashDumpDirectories;
			}
			
			// Any other name fails verification. Null is returned only if that check lets
			// execution continue.
			QUAREVIAUtils.Verify(false, "Unknown SpottedCrashDump macro value: {0}.", valueName);
			return null;
		}
	}
}
