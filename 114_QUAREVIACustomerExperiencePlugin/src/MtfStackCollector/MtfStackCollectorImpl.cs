/*
 * Agent plugin that periodically collects MTF stack trace files and, when any are found, also the
 * surrounding log files, and reports them as data elements. Start runs a polling loop on the
 * calling thread until IsRunning becomes false. It scans immediately and then once every
 * ScanPeriod, sleeping in one-second steps in between. Stop asks the base class to stop and then
 * waits up to two seconds for the loop to signal _stopped from its finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Plugins.FileManager;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.MtfStackCollector
{
	[ComponentDescription((int) AgentComponentID.MtfStackCollector,
		"MTF Stack Collector", PacConfigurationType = typeof (MtfStackCollectorConfig),
		CommonConfigurationType = typeof (MtfStackCollectorCommonConfiguration))]
	public class MtfStackCollectorImpl : BaseAgentPlugin
	{
		/// <summary>
		/// Set by Start when its loop exits, whether normally or by an exception, and awaited by
		/// Stop.
		/// </summary>
		private readonly AutoResetEvent _stopped = new AutoResetEvent(false);

		/// <summary>
		/// Blocks until the plugin stops running. On the first pass the stopwatch is not running,
		/// so collection starts at once. With a 4-minute period, the next scan begins on the first
		/// one-second check after 4 minutes have passed since the end of the previous scan.
		/// </summary>
		public override void Start(IAgentPluginConfiguration config)
		{
			try
			{
				base.Start(config);

				// A configuration of another type makes this cast throw; the finally block still
				// sets _stopped.
				var componentConfig = (MtfStackCollectorConfig) config;
				var componentConfigStopwatch = new Stopwatch();
				while (IsRunning)
				{
					if (componentConfigStopwatch.IsRunning && componentConfigStopwatch.Elapsed < componentConfig.ScanPeriod)
						Thread.Sleep(TimeSpan.FromSeconds(1));
					else
					{
						try
						{
							collectFiles(componentConfig);
						}
						catch (Exception e)
						{
							// A failed cycle is logged and the loop continues; the stopwatch is
							// still restarted, so the next attempt waits a full period.
							Log.Warn(e, "Failed to capture data elements from '{0}' agent component.", Name);
						}
						componentConfigStopwatch.Restart();
					}
				}
			}
			finally
			{
				_stopped.Set();
			}
		}

		/// <summary>
		/// Target files are taken only once closed for writing and are renamed after zipping.
		/// Satellite logs, which may still be open, are collected only in cycles that found at
		/// least one target file. OnDataCaptured runs every cycle, even with an empty list. On an
		/// exception, an error element is added after whatever elements were already gathered.
		/// </summary>
		private void collectFiles(MtfStackCollectorConfig componentConfig)
		{
			var dataElements = new List<DataElement>();

			try
			{
				TimeSpan maxFileAge = componentConfig.MaxFileAge;
				var fileCollector = new FileCollector(new FileCollectorConfiguration
				                                      	{
				                                      		Mode = FileCollectionMode.CollectedWriteClosedFilesOnly,
				                                      		MaximumFileSizeLimitBytes = componentConfig.MaxFileSize,
				                                      		OldestCollectedFilesAgeDays = (uint) maxFileAge.TotalDays
				                                      	});

				FileCollectionResult files = fileCollector.CollectAndZipFilesByMask(componentConfig.TargetFiles,
				                                                                    FilterAndZipOptions.RenamePreparedSourceFilesAfterZip);

				if (files.ResultFiles.Count > 0)
				{
					IList<DataElement> targetDataElements = createDataElements(files);
					dataElements.AddRange(targetDataElements);

					var satelliteFileCollector = new FileCollector(new FileCollectorConfiguration
					                                               	{
					                                               		Mode = FileCollectionMode.CollectOpenForWritingFiles,
					                                               		MaximumFileSizeLimitBytes = componentConfig.MaxFileSize,
					                                               		OldestCollectedFilesAgeDays = (uint) maxFileAge.TotalDays
					                                               	});

					FileCollectionResult satelliteFiles = satelliteFileCollector.CollectAndZipFilesByMask(
						componentConfig.SatelliteFiles, FilterAndZipOptions.None);

					IList<DataElement> satelliteDataElements = createDataElements(satelliteFiles);
					dataElements.AddRange(satelliteDataElements);
				}
			}
			catch (Exception exception)
			{
				Log.Warn(exception, "Failed to collect files.");
				dataElements.Add(CreateErrorDataElement(exception, "Failed to collect files."));
			}

			OnDataCaptured(dataElements);
		}

		/// <summary>
		/// Each key and value from the result's "CollectedFiles" items becomes one data element;
		/// ToArray evaluates the query immediately.
		/// </summary>
		private IList<DataElement> createDataElements(FileCollectionResult files)
		{
			return files.GetDataItems("CollectedFiles").Select(dataItem => CreateDataElement(dataItem.Key, dataItem.Value)).
				ToArray();
		}

		/// <summary>
		/// A loop that is sleeping notices the stop within about a second. If a collection runs
		/// longer than two seconds, a failure is logged and Stop returns anyway without waiting
		/// further.
		/// </summary>
		public override void Stop()
		{
			string operation = String.Format("Stopping {0}...", Name);
			Log.Info(operation);
			base.Stop();
			if (_stopped.WaitOne(TimeSpan.FromSeconds(2)))
				Log.Info(operation + " Done!");
			else
				Log.Warn(operation + " Failed!");
		}
	}
}
