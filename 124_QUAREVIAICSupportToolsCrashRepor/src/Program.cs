using System;
using System.Windows.Forms;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
	/// <summary>
	/// Starts the crash reporter: with the customer experience center reachable and the crash
	/// report dialog allowed, and crash dumps found, shows the dialog's start page.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static int Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			try
			{
				CrashReporterContext.Initialize();
				CEEnvironment.Initialize(CrashReporterContext.SerialNumber, CrashReporterContext.TempPath);
				// The crash dump retriever collects under the agent context's work directory.
				AgentContext.Initialize(CrashReporterContext.ZallabexLogPath, CrashReporterContext.TempPath,
					ICUtil.GetZallabexCustomerExperienceArtifactPath(), AgentDataOperationMode.Full);
				CrashReporterContext.Supervisor = new CrashReportSupervisor();

				CrashReportDialogPermission permission = CrashReporterContext.Supervisor.GetCrashReportDialogPermission();
				if (!permission.Allowed)
				{
					Log.Info("Crash report dialog is not allowed: {0}.", permission);
					return 0;
				}

				if (CrashReporterContext.Supervisor.DetectCrashDumps().Count == 0)
				{
					Log.Info("No crash dumps found.");
					return 0;
				}

				CrashReportDialog.ShowStartPage();
				return 0;
			}
			catch (Exception exception)
			{
				Log.Error(exception, "Crash reporter failed.");
				return -1;
			}
			finally
			{
				CrashReporterContext.Deinitialize();
			}
		}
	}
}
