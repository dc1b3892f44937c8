using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using Microsoft.Win32;

namespace QUAREVIA.ICSupportTools.Common
{
	/// <summary>
	/// Provides macro values related to the QUAREVIA Data Server settings.
	/// </summary>
	public sealed class QuareviaDataServerPathFinder : MacroInterpreterPrimitive
	{
		/// <summary>
		/// Gets the main root directory paths of all available installations of QUAREVIA software.
		/// </summary>
		public const string MACRO_VALUE_MAIN_ROOT = "mainroot";

		/// <summary><see cref="GetMacroValues"/> method's <c>valueName</c> argument's 
		/// value to get QUAREVIA Data Server log file paths.</summary>
		private const string MACRO_VALUE_LOG_ROOT = "logroot";

		/// <summary>
		/// QUAREVIA.ini file name.
		/// </summary>
		private const string QUAREVIA_INI_FILE_NAME = "quarevia.ini";

		/// <summary>
		/// QUAREVIA.exe file name.
		/// </summary>
		public const string QUAREVIA_EXE_FILE_NAME = "quarevia.exe";

		/// <summary>
		/// Log directory name.
		/// </summary>
		private const string LOG_DIRECTORY_NAME = "log";

		/// <summary>
		/// [Paths] section name in the quarevia.ini file.
		/// </summary>
		private const string QUAREVIA_INI_PATHS_SECTION_NAME = "Paths";

		/// <summary>
		/// LogRoot key name in the [Paths] section of the quarevia.ini file.
		/// </summary>
		private const string QUAREVIA_INI_LOG_ROOT_KEY_NAME = "LogRoot";

		/// <summary>
		/// Gets the name of the dynamic values collection section this interpreter works with.
		/// </summary>
		public override string SectionName
		{
			get { return "QUAREVIADataServerPaths"; }
		}

		/// <summary>
		/// Returns values of the specified macro.
		/// </summary> 
		/// <param name="valueName">Name of the macro.</param>
		/// <returns>String array of values for the specified macro.</returns>
		/// <remarks>Empty array is returned if there're no values.</remarks>
		/// <exception cref="ArgumentException">If <paramref name="valueName"/> is invalid.</exception>
		/// <exception cref="ArgumentNullException"/>
		public override string[] GetMacroValues(string valueName)
		{
			// The macro name is matched case-insensitively. It is lowercased before the switch, so
			// the case labels must stay lowercase.
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(valueName, "valueName");

			switch (valueName.ToLower())
			{
				case MACRO_VALUE_MAIN_ROOT:
					return new List<string>(getQuareviaRootsFromRegistry()).ToArray();

				case MACRO_VALUE_LOG_ROOT:
					return getLogRootPaths();

				default:
					// Verify(false) throws here, so the return below is never reached.
					QUAREVIAUtils.Verify(false, "Unknown QUAREVIA Data Server path macro value: {0}.", valueName);
					return null;
			}
		}

		/// <summary>
		/// Gets the QUAREVIA Data Server log root directory paths (with duplicates removed) using their respective mainroot directory settings of quarevia.ini files.
		/// </summary>
		/// <returns>The QUAREVIA Data Server log root directory paths found.</returns>
		private static string[] getLogRootPaths() {
			// Errors are logged at debug level and skipped, one root at a time. A bad root does
			// not stop the others, and the result can be empty.
			var result = new List<string>();

			try {
				foreach (var quareviaRoot in getQuareviaRootsFromRegistry()) {
					try {
						if (!Directory.Exists(quareviaRoot)) {
							Log.Debug("QUAREVIA Data Server log root not found on disk: {0}.", quareviaRoot);
							continue;
						}

						// Both the ini LogRoot settings and the log folders beside the exe files
						// are collected. The same folder found both ways is reduced to one entry
						// below.
						result.AddRange(getLogRootPathsFromQuareviaIniFiles(quareviaRoot));
						result.AddRange(getLogRootPathsForQuareviaExeFiles(quareviaRoot));
					}
					catch (Exception ex) {
						Log.Debug(ex, "Failed to get QUAREVIA Data Server log root paths from directory: {0}.", quareviaRoot);
					}
				}
			}
			catch (Exception ex) {
				Log.Debug(ex, "Failed to get QUAREVIA Data Server log root paths.");
			}

			// The duplicates are removed case-insensitively, because Windows paths differ only in
			// case.
			return result.Distinct(StringComparer.InvariantCultureIgnoreCase).ToArray();
		}

		private static IEnumerable<string> getQuareviaRootsFromRegistry()
		{
			var quareviaRoots = new List<string>();

			var rootsValueNames = getKeyValues(RegistryView.Registry32);
			quareviaRoots.AddRange(rootsValueNames);

			if (Environment.Is64BitOperatingSystem) {
				var additionalRootsValueNames = getKeyValues(RegistryView.Registry64);
				quareviaRoots.AddRange(additionalRootsValueNames);
			}

			// The HashSet comparison is case-sensitive, so roots that differ only in case both
			// remain here.
			return new HashSet<string>(quareviaRoots);	// remove duplicates
		}

		private static IEnumerable<string> getKeyValues(RegistryView view) {
			// On a 64-bit OS the 32-bit and 64-bit views hold separate keys, so both are read. On
			// a 32-bit OS only the 32-bit view is read.
			var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);   // 32-bit view on 32-bit OS and vice versa. It is treated as a different hive on 64-bit OS.
			if (baseKey == null) {
				yield break;
			}

			var rootsKey = baseKey.OpenSubKey(@"SOFTWARE\QUAREVIA\QUAREVIARoots");
			if (rootsKey == null) {
				yield break;
			}

			var rootValueNames = rootsKey.GetValueNames();
			foreach (var valueName in rootValueNames) {
				// The value data is used, not the value name. A null value becomes an empty
				// string.
				yield return (rootsKey.GetValue(valueName) + "");
			}
		}

		/// <summary>
		/// Gets the log root directory paths of all QUAREVIA installations using their respective quarevia.ini file "Paths" section LogRoot settings.
		/// </summary>
		/// <param name="quareviaRoot">The QUAREVIA root directory to search in.</param>
		/// <returns>
		/// The LogRoot paths.
		/// </returns>
		private static IEnumerable<string> getLogRootPathsFromQuareviaIniFiles(String quareviaRoot) {
			var result = new List<string>();

			foreach (var quareviaIniFile in DirectoryUtil.GetDirectoryFilesSafe(quareviaRoot, QUAREVIA_INI_FILE_NAME, SearchOption.AllDirectories)) {
				try {
					var logRootPath = getLogRootFromQuareviaIni(quareviaIniFile);
					// An empty or missing LogRoot fails Directory.Exists and is skipped.
					if (Directory.Exists(logRootPath)) {
						result.Add(logRootPath);
					}
				}
				catch (Exception ex) {
					Log.Debug(ex, "Failed to get QUAREVIA Data Server log root path from file: {0}.", quareviaIniFile);
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the LogRoot value specified in the [Paths] section of the specified quarevia.ini file.
		/// </summary>
		/// <param name="quareviaIniFilePath">The quarevia.ini file path.</param>
		/// <returns>The LogRoot value specified in the [Paths] section of the specified quarevia.ini file or an empty string if LogRoot's value is not specified.</returns>
		private static string getLogRootFromQuareviaIni(String quareviaIniFilePath) {
			return new IniFile(quareviaIniFilePath)
				.ReadValue(QUAREVIA_INI_PATHS_SECTION_NAME, QUAREVIA_INI_LOG_ROOT_KEY_NAME, "", IniFileOptions.None, 255);
		}

		/// <summary>
		/// Gets the log root directory paths of all existing QUAREVIA installations by searching for QUAREVIA.exe files in all of the specified QUAREVIA root directory's sub-folders.
		/// </summary>
		/// <param name="quareviaRoot">The QUAREVIA root directory to search in.</param>
		/// <returns>The log root directory paths.</returns>
		private static IEnumerable<string> getLogRootPathsForQuareviaExeFiles(String quareviaRoot) {
			var result = new List<string>();

			foreach (var quareviaExeFilePath in DirectoryUtil.GetDirectoryFilesSafe(quareviaRoot, QUAREVIA_EXE_FILE_NAME, SearchOption.AllDirectories)) {
				var logRootPath = Path.Combine(Path.GetDirectoryName(quareviaExeFilePath), LOG_DIRECTORY_NAME);
				if (Directory.Exists(logRootPath)) {
					result.Add(logRootPath);
				}
			}

			return result;
		}
	}
}
