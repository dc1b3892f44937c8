using System;
using System.Threading;
using System.Windows.Forms;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.ExportImport;

namespace QUAREVIA.ICSupportTools.PacUpdater
{
	internal class Program
	{
		/// <summary>
		/// The context must be initialized before Log, because the log directory comes from it. Any
		/// failure is logged and the process exits.
		/// </summary>
		private static void Main()
		{
			try
			{
				PacUpdaterContext.Initialize();
				Log.SetLogDirectoryPropertyValue(PacUpdaterContext.PacUpdaterLogPath);
				Log.Configure();
				ZallabexInterTaskMessenger interTaskMessenger = getInterTaskMessengerAndStartMessageLoop();
				PacUpdaterConfiguration configuration = getConfiguration();
				// Dispose runs after Start returns, which saves the state.
				using (var pacUpdater = new PacUpdater(interTaskMessenger, configuration))
				{
					pacUpdater.Start();
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, "Pac updater failed.");
			}
		}

		private static PacUpdaterConfiguration getConfiguration()
		{
			var configuration = new PacUpdaterConfiguration();

			// Read first check delay minutes.
			int minutes = ICUtil.GetQuareviaIniIntValue("PacUpdater",
				"FirstCheckDelayMinutes",
				(int)configuration.FirstCheckDelay.TotalMinutes,
				IniFileOptions.CreateDefaultMissingResources);
			// A missing key is created with the current default, 10.
			configuration.FirstCheckDelay = TimeSpan.FromMinutes(minutes);
			// Read check interval.
			minutes = ICUtil.GetQuareviaIniIntValue("PacUpdater",
				"CheckIntervalMinutes",
				(int)configuration.CheckInterval.TotalMinutes,
				IniFileOptions.CreateDefaultMissingResources);
			configuration.CheckInterval = TimeSpan.FromMinutes(minutes);
			// Read display notifications flag.
			configuration.DisplayNotifications = ICUtil.GetQuareviaIniBoolValue("PacUpdater",
				"DisplayNotifications",
				configuration.DisplayNotifications,
				IniFileOptions.CreateDefaultMissingResources);

			// Read locations.
			int locationCount = ICUtil.GetQuareviaIniIntValue("PacUpdater",
				"LocationCount",
				0, IniFileOptions.CreateDefaultMissingResources);
			// Pre-save 'Location1=' parameter only if <LocationCount> parameter is missing.
			if (locationCount == 0)
			{
				ICUtil.GetQuareviaIniValue("PacUpdater",
					string.Format("Location{0}", 1),
					null,
					IniFileOptions.CreateDefaultMissingResources);
			}

			// Only Location1 through LocationCount are read. For example, LocationCount=3 with
			// Location2 blank yields two locations.
			for (int locationIndex = 1; locationIndex <= locationCount; locationIndex++)
			{
				string location = ICUtil.GetQuareviaIniValue("PacUpdater",
					string.Format("Location{0}", locationIndex),
					null,
					IniFileOptions.CreateDefaultMissingResources);

				// Trim whitespaces
				location = (location + "").Trim();

				if (!string.IsNullOrEmpty(location))
				{
					configuration.Locations.Add(location);
				}
			}

			// Read polling intervals.
			string pollingIntervalsData = ICUtil.GetQuareviaIniValue("PacUpdater",
				"PollingIntervals",
				string.Empty, IniFileOptions.CreateDefaultMissingResources);
			if (!string.IsNullOrEmpty(pollingIntervalsData))
			{
				try
				{
					// Unreadable data is logged and ignored, which leaves checks unrestricted by
					// time.
					configuration.PollingIntervals = DayTimeFrameCollection.Deserialize(pollingIntervalsData);
				}
				catch (Exception ex)
				{
					Log.Warn(ex, "Failed to deserialize '{0}.{1}' quarevia.ini parameter.",
						"PacUpdater", "PollingIntervals");
				}
			}
			// 'PacQueue' settings are stored in ExportImport.dll settings.
			PacQueueImporter.GetDeleteFilesAfterImportQuareviaIniParameter();
			return configuration;
		}

		/// <summary>Prepares inter-process communications and starts main thread message loop.</summary>
		/// <remarks>STA means 'Single Thread Apartment' and it is needed for 
		/// inter-process communication functionality.</remarks>
		private static ZallabexInterTaskMessenger getInterTaskMessengerAndStartMessageLoop()
		{
			var isUiReady = new ManualResetEvent(false);
			ZallabexInterTaskMessenger interTaskMessenger = null;
			var thread = new Thread(() =>
			{
				// Create the messenger on this thread and run a message loop to keep the messaging going.
				interTaskMessenger = new ZallabexInterTaskMessenger();
				// Returning only after this signal guarantees the messenger has been assigned.
				isUiReady.Set();
				Application.Run();
			});
			// The apartment state must be set before Start.
			thread.SetApartmentState(ApartmentState.STA);
			// As a background thread, the message loop does not keep the process alive after Main
			// returns.
			thread.IsBackground = true;
			thread.Start();
			// Wait while UI interface creation has been completed in the UI thread.
			isUiReady.WaitOne();
			return interTaskMessenger;
		}
	}
}
