/*
 * Polls the configured target files on the thread that calls Start and publishes them as data
 * elements. It has the same loop shape as the event collector, but sleeps in ten-second steps and
 * passes no delete option. Start's finally block sets a shared AutoResetEvent, and Stop waits up
 * to two seconds on it to report whether the loop ended.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Plugins.FileManager;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.ZallabexPreferenceCollector2
{
	[ComponentDescription(17, "Zallabex Preference Collector 2", PacConfigurationType = typeof(ZallabexPreferenceCollector2Configuration), CommonConfigurationType = typeof(ZallabexPreferenceCollector2CommonConfiguration))]
	public class ZallabexPreferenceCollector2Impl : BaseAgentPlugin
	{
		readonly AutoResetEvent _stopped = new AutoResetEvent(false);

		public override DataIdentificationKind CollectedDataIdentificationKind
		{
			get
			{
				// Marks the data this plugin collects as pseudonymised for whatever reads this
				// property.
				return DataIdentificationKind.Pseudonymised;
			}
		}

		public override void Start(IAgentPluginConfiguration config)
		{
			try
			{
				base.Start(config);
				var preferenceCollectorConfig = (ZallabexPreferenceCollector2Configuration)config;
				var scanStopWatch = new Stopwatch();
				while (IsRunning)
				{
					// The first pass runs at once because the stopwatch starts only after a scan.
					// Later passes wait for ScanPeriod, checked every ten seconds, so a stop
					// request is noticed only after the current sleep ends.
					if (scanStopWatch.IsRunning && scanStopWatch.Elapsed < preferenceCollectorConfig.ScanPeriod)
					{
						Thread.Sleep(TimeSpan.FromSeconds(10));
						continue;
					}

					try
					{
						collectFiles(preferenceCollectorConfig);
					}
					catch (Exception ex)
					{
						Log.Warn(ex, "Failed to capture data elements from '{0}' agent component.", Name);
					}
					// Restarting here measures the period from the end of each scan, whether it
					// succeeded or failed.
					scanStopWatch.Restart();
				}

			}
			finally
			{
				_stopped.Set();
			}
		}

		void collectFiles(ZallabexPreferenceCollector2Configuration componentConfiguration)
		{
			var dataElements = new List<DataElement>();
			try
			{
				// A new collector is built for each scan, and with FilterAndZipOptions.None
				// neither deletion nor history is requested.
				var fileCollector = new FileCollector(new FileCollectorConfiguration { Mode = FileCollectionMode.CollectedWriteClosedFilesOnly });
				var collectedFilesDataItems = fileCollector.CollectAndZipFilesByMask(componentConfiguration.TargetFiles, FilterAndZipOptions.None);
				var preferenceDataElements = collectedFilesDataItems.GetDataItems(ZallabexPreferenceCollector2Configuration.BINARY_DATA_ELEMENT_NAME)
					.Select(dataItem =>
						CreateDataElement(dataItem.Key, dataItem.Value));
				dataElements.AddRange(preferenceDataElements);
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "Failed to collect files.");
				dataElements.Add(CreateErrorDataElement(ex, "Failed to collect files."));
			}
			
			// Runs after success and failure alike, publishing either the file elements or the
			// single error element.
			OnDataCaptured(dataElements);
		}

		public override void Stop()

		{
			var stopMessage = "Stopping " + Name + "...";
			Log.Info(stopMessage);
			base.Stop();
			// Stop returns after at most two seconds either way; the result only decides whether
			// Info or Warn is logged.
			if (_stopped.WaitOne(TimeSpan.FromSeconds(2)))
			{
				Log.Info(stopMessage + " Done!");
			}
			else
			{
				Log.Warn(stopMessage + " Failed!");
			}
		}
	}
}
