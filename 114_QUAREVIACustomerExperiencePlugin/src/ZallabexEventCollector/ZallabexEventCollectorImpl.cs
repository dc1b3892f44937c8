/*
 * Runs a polling loop on the thread that calls Start. Each time the scan period elapses, it zips
 * the files matching the configured masks, asks for the sources to be deleted, and publishes the
 * results as data elements. Stop calls the base Stop and then waits up to two seconds for Start's
 * finally block to set the shared AutoResetEvent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Plugins.FileManager;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.ZallabexEventCollector
{
	[ComponentDescription(13, "ZALLABEX Event Collector", PacConfigurationType = typeof(ZallabexEventCollectorConfig))]
	public class ZallabexEventCollectorImpl : BaseAgentPlugin
	{
		readonly AutoResetEvent _stopped = new AutoResetEvent(false);

		public override void Start(IAgentPluginConfiguration config)
		{
			try
			{
				base.Start(config);
				var eventCollectorConfig = (ZallabexEventCollectorConfig)config;
				var scanStopWatch = new Stopwatch();
				while (IsRunning)
				{
					// The stopwatch starts only after a scan, so the first scan runs at once.
					// After that the loop sleeps in one-second steps until ScanPeriod has passed.
					if (scanStopWatch.IsRunning && scanStopWatch.Elapsed < eventCollectorConfig.ScanPeriod)
					{
						Thread.Sleep(TimeSpan.FromSeconds(1));
						continue;
					}
					
					try
					{
						collectFiles(eventCollectorConfig);
					}
					catch (Exception ex)
					{
						Log.Warn(ex, "Failed to capture data elements from '{0}' agent component.", Name);
					}

					// Restarted after the scan, so the period runs from the end of one scan to the
					// start of the next, and a failed scan still waits a full period.
					scanStopWatch.Restart();
				}
			}
			finally
			{
				_stopped.Set();
			}
		}

		void collectFiles(ZallabexEventCollectorConfig componentConfig)
		{
			var dataElements = new List<DataElement>();
			try
			{
				// A fresh collector is built for each scan. DeleteSourceFilesAfterZip is the only
				// option passed, so no processed-files history is requested.
				var collector = new FileCollector(new FileCollectorConfiguration { Mode = FileCollectionMode.CollectedWriteClosedFilesOnly });
				var collectedFilesDataItems = collector.CollectAndZipFilesByMask(componentConfig.TargetFilesPathAndMask, FilterAndZipOptions.DeleteSourceFilesAfterZip);
				var logFileDataElements = collectedFilesDataItems.GetDataItems("ZALLABEX Tracked Events")
					.Select(dataItem => CreateDataElement(dataItem.Key, dataItem.Value));
				
				dataElements.AddRange(logFileDataElements);
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "Failed to collect files.");
				dataElements.Add(CreateErrorDataElement(ex, "Failed to collect files."));
			}
			
			OnDataCaptured(dataElements);
		}

		public override void Stop()
		{
			var stopMessage = string.Format("Stopping {0}...", Name);
			Log.Info(stopMessage);
			
			base.Stop();
			
			// If the loop has not signalled within two seconds, the failure is only logged and
			// Stop returns anyway.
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
