using System;
using System.Collections.Generic;
using System.Threading;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Plugins.FileManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
	/// <summary>
	/// Crash dump collector implementation.
	/// Collects the following data:
	/// ZALLABEX crash dump and log file.
	///	QUAREVIA DataServer crash dump and log file.
	///	QUAREVIA Gateway server crash dump.
	/// </summary>
	[ComponentDescription (9, COMPONENT_NAME,
		PacConfigurationType = typeof (CrashDumpCollectorPluginConfiguration),
		CommonConfigurationType = typeof (CrashDumpCollectorCommonConfiguration))]
	public class CrashDumpCollectorImpl : BaseAgentPlugin
	{
		#region Constructors-and-Destructor...

		/// <summary>
		/// Initializes a new instance of the <see cref="CrashDumpCollectorImpl"/> class.
		/// </summary>
		public CrashDumpCollectorImpl ()
		{
		}

		#endregion

		#region Constants...

		/// <summary>
		/// The name is part of every data element name and of the stored configuration identity, so
		/// changing it breaks matching with existing data.
		/// </summary>
		const string COMPONENT_NAME = "Crash Dump Collector"; // !!! Don't change.
		internal static readonly string CrashDumpsCollectionDataRequestName = "Crash Dumps Collection"; // !!! Don't change.
		static readonly TimeSpan CHECK_INTERVAL = TimeSpan.FromSeconds (10);

		#endregion

		/// <summary>
		/// The name of crash report dialog item in the collection.
		/// </summary>
		public static readonly string CrashReportDialogDataElementName = PluginConfigurationBase.GetDataElementName (
			COMPONENT_NAME, CrashDumpCollectorPluginConfiguration.CrashReportDialogDataElementName);

		#region Overrides...

		/// <summary>
		/// Starts the agent plug-in.
		/// </summary>
		/// <param name="config">The agent plug-in configuration.</param>
		public override void Start (IAgentPluginConfiguration config)
		{
			try
			{
				base.Start (config);

				CrashDumpCollectorPluginConfiguration pluginConfig = (CrashDumpCollectorPluginConfiguration)config;
				// The tick counter uses the period captured at start; in Once mode it is never
				// consulted.
				TickCounter tickCounter = new TickCounter (pluginConfig.ScanPeriod);
				while (IsRunning)
				{
					if (pluginConfig.ScanMode == CrashDumpScanMode.Periodically &&
						!tickCounter.IsElapsedSinceLastCheck ())
					{
						// Short sleeps in place of one long wait let Stop take effect within about
						// CHECK_INTERVAL.
						Thread.Sleep (CHECK_INTERVAL);
						continue;
					}

					try
					{
						collectAndReportData (pluginConfig);
					}
					catch (Exception exc)
					{
						// When ZALLABEX is not running the failure is expected, so it is logged at
						// debug level only.
						if (exc.GetBaseException () is ZallabexNotStartedException)
							Log.Debug (exc, "ZALLABEX not started.");
						else
							Log.Warn (exc, "Failed to capture data elements from '{0}' agent component.", Name);
					}

					// In OnStartup mode the plug-in stops itself after the first pass, whether that
					// pass succeeded or failed.
					if (IsRunning && pluginConfig.ScanMode == CrashDumpScanMode.OnStartup)
						base.Stop ();
				}
			}
			finally
			{
				// Always signalled, even if startup throws, so Stop does not wait out its full
				// timeout.
				_stopped.Set ();
			}
		}

		/// <summary>
		/// Stops the agent plug-in.
		/// </summary>
		public override void Stop ()
		{
			Log.Info ("Stopping {0}...", COMPONENT_NAME);
			base.Stop ();
			// The wait is one second longer than a single sleep, so a loop that is sleeping has
			// time to see IsRunning as false.
			if (_stopped.WaitOne (CHECK_INTERVAL + TimeSpan.FromSeconds (1), false))
				Log.Info ("Stopping {0}... Done!", COMPONENT_NAME);
			else
				Log.Warn ("Stopping {0}... Failed!", COMPONENT_NAME);
		}

		/// <summary>
		/// Collets data elements by specified data request.
		/// </summary>
		/// <param name="requestData">The request data.</param>
		/// <returns>Data element updates.</returns>
		IEnumerable<KeyValuePair<string, object>> collectDataByRequest (DataRequestData requestData)
		{
			QUAREVIAUtils.VerifyArgumentNotNull (requestData, "requestData");
			QUAREVIAUtils.Verify (requestData.Configuration is CrashDumpCollectorDataRequestConfiguration,
				"Data request configuration type is wrong: {0}", requestData.Configuration.GetType ());

			return tryCollectData ((CrashDumpCollectorConfigurationBase)requestData.Configuration);
		}

		private IEnumerable<KeyValuePair<string, object>> tryCollectData (
			CrashDumpCollectorConfigurationBase config)
		{
			// A named system mutex keeps two collections apart across processes, including
			// collection started by a self crash; when it is already held, an empty result is
			// returned and nothing is collected.
			if (!createCrashDumpCollectionMutex ())
			{
				Log.Warn ("Another crash dump collection is in progress.");
				return new KeyValuePair<string, object>[0];
			}
			try
			{
				// collectData builds a full list before returning, so the mutex is released only
				// after every file is handled.
				return collectData (config);
			}
			finally
			{
				releaseCrashDumpCollectionMutex();
			}
		}

		private IEnumerable<KeyValuePair<string, object>> collectData (
			CrashDumpCollectorConfigurationBase config)
		{
			// The lock serializes collection within this process as well, since the mutex handle
			// is held in a single shared field.
			lock (_collectDataSyncObject)
			{
				CrashDumpRetriever crashDumpRetriever = getCrashDumpRetriever (config);
				List<KeyValuePair<string, object>> dataItems = new List<KeyValuePair<string, object>> ();
				foreach (CrashDumpLocationConfiguration crashDumpLocationConfiguration in config.Items)
				{
					try
					{
						FileCollectionResult scanResult = crashDumpRetriever
							.CollectAndZipFilesByMask (
								crashDumpLocationConfiguration.CrashDumpLocationsAndMasks,
								crashDumpLocationConfiguration.AdditionalFileLocationsAndMasks,
								FilterAndZipOptions.AddFileNamesToProcessedHistory |
								FilterAndZipOptions.AutoSaveProcessedHistory);
						string dataElementName = PluginConfigurationBase.GetDataElementName (
							this, crashDumpLocationConfiguration.Name);
						// History entries are added and saved as files are zipped, so a file is
						// not collected again on a later scan.
						dataItems.AddRange (scanResult.GetDataItems (dataElementName));
					}
					catch (Exception exc)
					{
						// A failed location becomes an error element, and the remaining locations
						// are still scanned.
						DataElement errorElement = CreateErrorDataElement (exc.ToString ());
						dataItems.Add (new KeyValuePair<string, object> (errorElement.Name, errorElement.Value));
					}
				}
				return dataItems;
			}
		}

		private void collectAndReportData (CrashDumpCollectorConfigurationBase config)
		{
			foreach (KeyValuePair<string, object> dataItem in tryCollectData (config))
			{
				try
				{
					// Each item is reported separately, so one failing item does not stop the
					// rest.
					OnDataCaptured (CreateDataElement (dataItem.Key, dataItem.Value));
				}
				catch (Exception exc)
				{
					Log.Warn (exc, "Failed to process dataItem '{0}'.", dataItem.Key);
				}
			}
		}

		private static CrashDumpRetriever getCrashDumpRetriever (CrashDumpCollectorConfigurationBase config)
		{
			return new CrashDumpRetriever (
				new CrashDumpRetrieverConfiguration
				{
					MaximumFileSizeLimitBytes = config.MaximumFileSizeBytes,
					OldestCollectedFilesAgeDays = config.OldestCollectedFilesAgeDays,
					Mode = FileCollectionMode.CollectOpenForWritingFiles,
					UnzipGzFilesBeforeZip = config.UnzipGzFilesBeforeZip,
					ProcessedCrashDumpsListFilePath = config.ProcessedCrashDumpsListFilePath
				},
				config.CollectAll);
		}

		bool createCrashDumpCollectionMutex ()
		{
			bool createdNew;

			// Mutex will be release by the self crash notification process because
			// crash dump collecton starts on self crash when self crash notification is enabled.
			_crashDumpCollectionMutex = new Mutex (true, AgentContext.GetCrashDumpCollectionMutexName (), out createdNew);
			if (!createdNew)
				_crashDumpCollectionMutex = null;

			return createdNew;
		}

		void releaseCrashDumpCollectionMutex ()
		{
			if (_crashDumpCollectionMutex != null)
			{
				try
				{
					// The handle is closed without ReleaseMutex; the comment above says the self
					// crash notification process releases it.
					_crashDumpCollectionMutex.Close ();
				}
				catch (Exception exception)
				{
					Log.Warn (exception, "Failed to release crash dump collection mutex.");
				}
				_crashDumpCollectionMutex = null;
			}
		}

		Mutex _crashDumpCollectionMutex;
		readonly AutoResetEvent _stopped = new AutoResetEvent (false);
		readonly object _collectDataSyncObject = new object ();

		#endregion
	}
}
