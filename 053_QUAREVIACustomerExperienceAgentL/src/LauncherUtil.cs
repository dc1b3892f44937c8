using System;
using System.IO;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.AgentLauncher {
	/// <summary>
	/// Utilities specific to <see cref="AgentLauncher"/> project.
	/// </summary>
	internal static class LauncherUtil {
		/// <summary>
		/// File name of CE Agent Service executable.
		/// </summary>
		private const string AgentServiceExecutableFileName = "QUAREVIA.CustomerExperience.AgentService.exe";

		/// <summary>
		/// Gets the full path to CE Agent Service executable depending on the AgentLauncher private data.
		/// </summary>
		/// <param name="privateData">AgentLauncher private data.</param>
		/// <returns></returns>
		public static string GetCeAgentServiceExecutablePath(AgentLauncherPrivateData privateData) {
			QUAREVIAUtils.VerifyArgumentNotNull(privateData, "privateData");

			// Prefer the update directory recorded in private data. Fall back to the executable
			// shipped next to the launcher when no directory is recorded or the file is missing
			// there.
			if (!string.IsNullOrEmpty(privateData.AgentBinDirectory)) {
				string path = Path.Combine(privateData.AgentBinDirectory, AgentServiceExecutableFileName);
				if (File.Exists(path)) {
					return path;
				}
			}
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AgentServiceExecutableFileName);
		}
	}
}
