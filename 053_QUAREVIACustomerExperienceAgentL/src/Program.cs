using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.AgentLauncher {
	/// <summary>
	/// Defines 'quarevia.exe' mode of triggering update checks.
	/// </summary>
	public enum UpdateCheckMode {
		/// <summary>
		/// Check for updates only once.
		/// </summary>
		OneTime,

		/// <summary>
		/// Check for updates periodically.
		/// </summary>
		Periodic
	}

	/// <summary>
	/// 'Customer Experience Agent Launcher' application toplevel.
	/// </summary>
	internal static class Program {
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		private static void Main() {
			// This is attached first, so exceptions raised on other threads during startup are
			// logged too.
			AppDomain.CurrentDomain.UnhandledException += currentDomainUnhandledException;
			try {
				Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.BelowNormal;
				EnvironmentUtil.SuppressWindowsErrorDialogsForCurrentProcess();

				// Determine log directory
				string logDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
				// A Zallabex launch logs directly to the IC log path instead of the launcher's own
				// log folder.
				if (Util.GetAgentAccountSystemFromCommandLine() == AccountSystem.ZALLABEX) {
					// If this is ZALLABEX account system launch on direct log path (instead of logging to service's log path)
					logDirectory = ICUtil.GetZallabexLogPath();
				}

				// The directory property must be set before Log.Configure reads the configuration.
				Log.SetLogDirectoryPropertyValue(logDirectory);
				Log.Configure();

				new AgentLauncherHost("Customer Experience Agent Launcher.", "Customer Experience Agent Launcher").Start();
			} catch (Exception ex) {
				// The console gets the error as well because the failure may have come from
				// setting up logging itself.
				Console.WriteLine("Fatal error: {0}", ex);
				Log.Fatal(ex, "Critical exception occurred. Exiting Agent Launcher.");
			}
		}

		private static void currentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e) {
			Log.Fatal((Exception)e.ExceptionObject,
				"Unhandled Exception in application domain; Current Thread:'{0}', Is Terminating:'{1}', Sender:'{2}'.",
				Thread.CurrentThread.Name,
				e.IsTerminating,
				sender
			);
		}
	}


}
