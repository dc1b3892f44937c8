using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Common.Upload;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Agent
{
	/// <summary>
	/// The customer experience agent, the component the agent service's component configuration
	/// runs. It connects to the customer experience center named by its
	/// <see cref="AgentLocalConfiguration"/>, finds the account of this client there and, with the
	/// account's agent configuration and configuration set, runs the configured agent plug-ins
	/// (while the set's schedule allows) and stores the data they capture in the center each
	/// processing interval. It executes the data requests the center issues, renews its
	/// configuration set, and when the center stays unreachable it stops collecting and tries to
	/// start again. For the QUAREVIA IC account system it watches the IC processes, tells plug-ins
	/// about the ones that ended and makes the agent service exit when the IC application closes.
	/// </summary>
	public class CustomerExperienceAgent : IRunnableComponent, IDisposable
	{
		/// <summary>
		/// How long stopping waits for each plug-in's run to end.
		/// </summary>
		private static readonly TimeSpan PluginStopTimeout = TimeSpan.FromSeconds(5);

		private readonly object _syncRoot = new object();
		private readonly List<DataElement> _collectedData = new List<DataElement>();
		private readonly List<BaseAgentPlugin> _runningPlugins = new List<BaseAgentPlugin>();
		private readonly List<Thread> _pluginThreads = new List<Thread>();
		private readonly AgentLocalConfiguration _configuration;
		private readonly NonOverlappingTimer _startAttemptsTimer;
		private readonly NonOverlappingTimer _processingTimer;
		private readonly NonOverlappingTimer _dataRequestPollingTimer;
		private readonly NonOverlappingTimer _configurationRenewalTimer;
		private readonly NonOverlappingTimer _processMonitorTimer;

		private ICenterActionHandler _centerActionHandler;
		private CustomerData _customerData;
		private ConfigurationSet _configurationSet;
		private bool _isCollecting;
		private int _failedCenterCalls;
		private List<ProcessInfo> _monitoredProcesses = new List<ProcessInfo>();
		private bool _zallabexSeenRunning;

		/// <summary>
		/// Creates the agent from its component configuration (see
		/// <see cref="AgentLocalConfiguration"/> for the arguments).
		/// </summary>
		public CustomerExperienceAgent(IInstanceConfiguration configuration)
		{
			_configuration = new AgentLocalConfiguration(configuration);

			_startAttemptsTimer = createTimer(_configuration.DataCollectionStartAttemptsInterval, onStartAttemptsTimerElapsed);
			_startAttemptsTimer.FireElapsedOnStart = true;
			_processingTimer = createTimer(_configuration.ProcessingInterval, onProcessingTimerElapsed);
			_dataRequestPollingTimer = createTimer(_configuration.DataRequestPollingInterval, onDataRequestPollingTimerElapsed);
			_configurationRenewalTimer = createTimer(_configuration.ConfigurationRenewalInterval, onConfigurationRenewalTimerElapsed);
			_processMonitorTimer = createTimer(_configuration.ProcessMonitorInterval, onProcessMonitorTimerElapsed);
		}

		/// <summary>
		/// Gets whether the agent collects data, i.e. it got its configuration from the center.
		/// </summary>
		public bool IsCollecting
		{
			get { return _isCollecting; }
		}

		/// <summary>
		/// Connects to the center and starts the attempts to start data collection, the first one
		/// at once.
		/// </summary>
		public void Start()
		{
			Log.Info("[CustomerExperienceAgent.Start] Center tcp://{0}:{1}, account system {2}, data operation mode '{3}'.",
				_configuration.CECenterAddress, _configuration.TcpPort, _configuration.AccountSystem, AgentContext.DataOperationMode);

			AgentRemoting.RegisterTcpChannel();
			_centerActionHandler = AgentRemoting.GetRemoteActionHandler(_configuration.CECenterAddress, _configuration.TcpPort);

			_startAttemptsTimer.Start();
			if (_configuration.AccountSystem == AccountSystem.ZALLABEX)
			{
				_processMonitorTimer.Start();
			}
		}

		/// <summary>
		/// Stops data collection; what was collected and not yet stored is stored a last time.
		/// </summary>
		public void Stop()
		{
			_processMonitorTimer.Stop();
			_startAttemptsTimer.Stop();

			lock (_syncRoot)
			{
				if (_isCollecting)
				{
					stopDataCollection();
					try
					{
						storeCollectedData();
					}
					catch (Exception ex)
					{
						Log.Warn(ex, "[CustomerExperienceAgent.Stop] Collected data could not be stored at exit.");
					}
				}
			}

			Log.Info("[CustomerExperienceAgent.Stop] Agent stopped.");
		}

		/// <summary>
		/// Releases the timers.
		/// </summary>
		public void Dispose()
		{
			_startAttemptsTimer.Dispose();
			_processingTimer.Dispose();
			_dataRequestPollingTimer.Dispose();
			_configurationRenewalTimer.Dispose();
			_processMonitorTimer.Dispose();
		}

		private static NonOverlappingTimer createTimer(TimeSpan interval, EventHandler handler)
		{
			var timer = new NonOverlappingTimer(interval);
			timer.Elapsed += handler;
			return timer;
		}

		#region Start of data collection

		private void onStartAttemptsTimerElapsed(object sender, EventArgs e)
		{
			lock (_syncRoot)
			{
				if (!_startAttemptsTimer.IsTimerStarted || _isCollecting)
				{
					return;
				}

				try
				{
					startDataCollection();
					_startAttemptsTimer.Stop();
				}
				catch (Exception ex)
				{
					Log.Warn(ex, "[CustomerExperienceAgent] Data collection could not be started; next attempt in {0}.",
						_configuration.DataCollectionStartAttemptsInterval);
				}
			}
		}

		private void startDataCollection()
		{
			AccountSystem accountSystem = _configuration.AccountSystem;
			string credential = Util.GetClientCredentialString(accountSystem);
			CustomerData customerData = callCenter(center => center.FindCustomer(credential, accountSystem));
			QUAREVIAUtils.VerifyNotNull(customerData, "Account not found in CE center: {0}: {1}.", accountSystem, credential);

			AgentConfiguration agentConfiguration = callCenter(center => center.GetAgentConfiguration(customerData.AccountID));
			QUAREVIAUtils.VerifyNotNull(agentConfiguration, "Failed to retrieve agent configuration from CE center.");
			ConfigurationSet configurationSet = getProcessableConfigurationSet(customerData);

			_configuration.Apply(agentConfiguration, configurationSet);
			string version = typeof(CustomerExperienceAgent).Assembly.GetName().Version.ToString();
			callCenter(center => { center.ReportAgentVersion(customerData.AccountID, version); return true; });

			_customerData = customerData;
			_configurationSet = configurationSet;
			_isCollecting = true;
			Log.Info("[CustomerExperienceAgent] Data collection started for account {0} with configuration set '{1}'.",
				customerData.AccountID, configurationSet);

			startTimers();
			updatePluginsBySchedule();
		}

		private ConfigurationSet getProcessableConfigurationSet(CustomerData customerData)
		{
			ConfigurationSet configurationSet = callCenter(center => center.GetConfigurationSet(customerData.ConfigurationSetID));
			QUAREVIAUtils.VerifyNotNull(configurationSet, "Configuration set {0} not found in CE center.", customerData.ConfigurationSetID);
			QUAREVIAUtils.Verify(configurationSet.AgentCanProcess, "Configuration set '{0}' can't be processed: {1}.",
				configurationSet, configurationSet.ValidationResult);
			return configurationSet;
		}

		private void startTimers()
		{
			_processingTimer.Interval = _configuration.ProcessingInterval;
			_dataRequestPollingTimer.Interval = _configuration.DataRequestPollingInterval;
			_configurationRenewalTimer.Interval = _configuration.ConfigurationRenewalInterval;
			_processingTimer.Start();
			_dataRequestPollingTimer.Start();
			_configurationRenewalTimer.Start();
		}

		private void stopDataCollection()
		{
			_processingTimer.Stop();
			_dataRequestPollingTimer.Stop();
			_configurationRenewalTimer.Stop();
			stopPlugins();
			_isCollecting = false;
		}

		/// <summary>
		/// Called when the center is considered lost: collection stops and the start attempts
		/// begin again.
		/// </summary>
		private void restartDataCollection(Exception reason)
		{
			Log.Error(reason, "[CustomerExperienceAgent] Connection to CE center lost; data collection stops until it can be started again.");
			stopDataCollection();
			_startAttemptsTimer.Start();
		}

		#endregion

		#region Plug-ins

		/// <summary>
		/// A set that runs by schedule collects only within its day time frames: the plug-ins run
		/// inside them and are stopped outside them.
		/// </summary>
		private void updatePluginsBySchedule()
		{
			bool shouldRun = isWithinSchedule(_configurationSet, DateTime.Now);
			if (shouldRun && _runningPlugins.Count == 0)
			{
				startPlugins();
			}
			else if (!shouldRun && _runningPlugins.Count > 0)
			{
				Log.Info("[CustomerExperienceAgent] Outside the schedule '{0}'; plug-ins stop.", _configurationSet.Schedule);
				stopPlugins();
			}
		}

		private static bool isWithinSchedule(ConfigurationSetData configurationSet, DateTime time)
		{
			return configurationSet.OperationMode != AgentOperationMode.BySchedule
				|| (configurationSet.Schedule != null && configurationSet.Schedule.Contains(time));
		}

		/// <summary>
		/// Starts the plug-ins of the configuration set; with the anonymous data operation mode
		/// the plug-ins whose data identifies the client are left out.
		/// </summary>
		private void startPlugins()
		{
			bool anonymous = string.Equals(AgentContext.DataOperationMode, AgentDataOperationMode.Anonymous, StringComparison.OrdinalIgnoreCase);
			foreach (AgentPluginConfigurationRaw pluginSettings in _configurationSet.AgentPluginSettings)
			{
				try
				{
					IAgentPluginConfiguration pluginConfiguration = pluginSettings.GetConfigurationInstance();
					BaseAgentPlugin plugin = ComponentRegister.GetAgentComponent(pluginConfiguration.PluginID, true);
					if (anonymous && plugin.CollectedDataIdentificationKind == DataIdentificationKind.Identified)
					{
						Log.Info("[CustomerExperienceAgent] Plug-in '{0}' collects identified data and is not started in anonymous mode.", plugin.Name);
						continue;
					}

					plugin.DataCaptured += onPluginDataCaptured;
					// A plug-in's Start collects until the plug-in is stopped (or once, as PC
					// Properties does), so each runs on its own thread.
					var thread = new Thread(() => runPlugin(plugin, pluginConfiguration)) { IsBackground = true, Name = plugin.Name };
					thread.Start();
					_pluginThreads.Add(thread);
					_runningPlugins.Add(plugin);
					Log.Info("[CustomerExperienceAgent] Plug-in '{0}' started.", plugin.Name);
				}
				catch (Exception ex)
				{
					Log.Error(ex, "[CustomerExperienceAgent] Failed to start plug-in with ID={0}.", pluginSettings.PluginID);
				}
			}
		}

		private void stopPlugins()
		{
			foreach (BaseAgentPlugin plugin in _runningPlugins)
			{
				plugin.DataCaptured -= onPluginDataCaptured;
				try
				{
					plugin.Stop();
				}
				catch (Exception ex)
				{
					Log.Error(ex, "[CustomerExperienceAgent] Failed to stop plug-in '{0}'.", plugin.Name);
				}
			}

			// A plug-in restarted before its last run has ended would run twice.
			foreach (Thread thread in _pluginThreads)
			{
				thread.Join(PluginStopTimeout);
			}

			_pluginThreads.Clear();
			_runningPlugins.Clear();
		}

		private static void runPlugin(BaseAgentPlugin plugin, IAgentPluginConfiguration configuration)
		{
			try
			{
				plugin.Start(configuration);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[CustomerExperienceAgent] Plug-in '{0}' failed.", plugin.Name);
			}
		}

		/// <summary>
		/// Hands the collected data elements to the running plug-ins, which react to other
		/// plug-ins' data (such as Trace Route's trigger rules).
		/// </summary>
		private void feedBackToPlugins(DataElement[] elements)
		{
			foreach (BaseAgentPlugin plugin in _runningPlugins)
			{
				try
				{
					plugin.FeedBackDataElementsAsync(elements);
				}
				catch (Exception ex)
				{
					Log.Error(ex, "[CustomerExperienceAgent] Plug-in '{0}' failed to take the collected data.", plugin.Name);
				}
			}
		}

		private void onPluginDataCaptured(object sender, AgentPluginEventArgs e)
		{
			lock (_collectedData)
			{
				_collectedData.AddRange(e.Data);
			}
		}

		#endregion

		#region Processing, data requests and configuration renewal

		private void onProcessingTimerElapsed(object sender, EventArgs e)
		{
			runWhileCollecting("processing", () =>
			{
				updatePluginsBySchedule();
				storeCollectedData();
			});
		}

		/// <summary>
		/// Hands the collected data elements to the running plug-ins and stores those marked
		/// <see cref="DataElementAttributes.Store"/> in the center in one container; the others
		/// only feed conditions and studies and are dropped. Files they refer to are uploaded to
		/// the center by its file transfer. When the center can't take them they are kept for the
		/// next time.
		/// </summary>
		private void storeCollectedData()
		{
			DataElement[] data;
			lock (_collectedData)
			{
				data = _collectedData.ToArray();
				_collectedData.Clear();
			}

			feedBackToPlugins(data);
			data = data.Where(element => element.Attributes.Contains(DataElementAttributes.Store)).ToArray();
			if (data.Length == 0)
			{
				return;
			}

			DataUploadSchedulingResult upload;
			using (var uploadManager = new DataUploadManager(_configuration.AgentFtsConfiguration))
			{
				upload = uploadManager.ScheduleUpload(data, FileActionOnFtsUpload.Move, true);
			}

			data = upload.DataElements.ToArray();
			var container = new DataTransportContainer(_customerData.AccountID, new List<DataElement>(data)) { LocalDispatchTime = DateTime.Now };
			try
			{
				callCenter(center => { center.StoreData(container); return true; });
				Log.Debug("[CustomerExperienceAgent] {0} data elements stored.", data.Length);
			}
			catch
			{
				lock (_collectedData)
				{
					_collectedData.InsertRange(0, data);
				}

				throw;
			}

			foreach (object job in upload.SchedulingInfo)
			{
				BaseFileTransmitter transmitter = DataUploadManager.CreateFileTransmitter(_customerData.AccountID,
					_configuration.AgentFtsConfiguration.UploadMode, _centerActionHandler, default(DataTransferRate));
				transmitter.TransmissionCompleted += (sender, e) =>
				{
					if (e.Error != null)
					{
						Log.Error(e.Error, "[CustomerExperienceAgent] Upload of collected files failed.");
					}

					transmitter.Dispose();
				};
				transmitter.TransmitAsync(job);
			}
		}

		private void onDataRequestPollingTimerElapsed(object sender, EventArgs e)
		{
			runWhileCollecting("data request polling", () =>
			{
				IList<DataRequestData> requests = callCenter(center => center.GetDataRequestsByStatus(_customerData.AccountID, DataRequestStatus.Issued));
				foreach (DataRequestData request in requests ?? new DataRequestData[0])
				{
					DataRequestStatus status = executeDataRequest(request);
					storeCollectedData();
					callCenter(center => { center.ReportDataRequestResult(request.ID, status); return true; });
					Log.Info("[CustomerExperienceAgent] Data request {0} done: {1}.", request, status);
				}
			});
		}

		/// <summary>
		/// Executes a data request by the plug-in it is issued to (whether that runs or not); its
		/// data, or an error element when it fails, joins the collected data.
		/// </summary>
		private DataRequestStatus executeDataRequest(DataRequestData request)
		{
			BaseAgentPlugin plugin = null;
			bool isRunning = false;
			try
			{
				plugin = ComponentRegister.GetAgentComponent(request.PluginID, true);
				isRunning = _runningPlugins.Contains(plugin);
				if (!isRunning)
				{
					plugin.DataCaptured += onPluginDataCaptured;
				}

				plugin.ExecuteDataRequest(request);
				return DataRequestStatus.Success;
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[CustomerExperienceAgent] Data request {0} failed.", request);
				lock (_collectedData)
				{
					_collectedData.Add(BaseAgentPlugin.CreateDataRequestErrorDataElement(request, ex.Message));
				}

				return DataRequestStatus.Error;
			}
			finally
			{
				if (plugin != null && !isRunning)
				{
					plugin.DataCaptured -= onPluginDataCaptured;
				}
			}
		}

		/// <summary>
		/// Asks the center for the account's configuration set; a different one than the current
		/// restarts the plug-ins with it, the same one changes nothing.
		/// </summary>
		private void onConfigurationRenewalTimerElapsed(object sender, EventArgs e)
		{
			runWhileCollecting("configuration renewal", () =>
			{
				ConfigurationSet configurationSet = getProcessableConfigurationSet(_customerData);
				if (configurationSet.Equals(_configurationSet))
				{
					return;
				}

				AgentConfiguration agentConfiguration = callCenter(center => center.GetAgentConfiguration(_customerData.AccountID));
				QUAREVIAUtils.VerifyNotNull(agentConfiguration, "Failed to retrieve agent configuration from CE center.");
				Log.Info("[CustomerExperienceAgent] Configuration set changed to '{0}'; data collection restarts with it.", configurationSet);

				stopPlugins();
				_configuration.Apply(agentConfiguration, configurationSet);
				_configurationSet = configurationSet;
				startTimers();
				updatePluginsBySchedule();
			});
		}

		private void runWhileCollecting(string work, Action action)
		{
			lock (_syncRoot)
			{
				if (!_isCollecting)
				{
					return;
				}

				try
				{
					action();
				}
				catch (CeCenterConnectionLostException ex)
				{
					restartDataCollection(ex);
				}
				catch (Exception ex)
				{
					Log.Warn(ex, "[CustomerExperienceAgent] The agent's {0} failed.", work);
				}
			}
		}

		/// <summary>
		/// Calls the center; after <see cref="AgentContext.CeCenterConnectionLossThreshold"/>
		/// failed calls in a row the connection counts as lost.
		/// </summary>
		private T callCenter<T>(Func<ICenterActionHandler, T> call)
		{
			try
			{
				T result = call(_centerActionHandler);
				_failedCenterCalls = 0;
				return result;
			}
			catch (Exception ex)
			{
				if (++_failedCenterCalls >= AgentContext.CeCenterConnectionLossThreshold)
				{
					_failedCenterCalls = 0;
					throw new CeCenterConnectionLostException("CE center call failed " + AgentContext.CeCenterConnectionLossThreshold + " times in a row.", ex);
				}

				throw;
			}
		}

		#endregion

		#region QUAREVIA IC processes

		/// <summary>
		/// Tells the running plug-ins that listen about the IC processes that ended, and once the IC
		/// application has run and no longer does, signals the agent service to exit.
		/// </summary>
		private void onProcessMonitorTimerElapsed(object sender, EventArgs e)
		{
			List<ProcessInfo> processes = ZallabexConstants.AllProcessesNames.SelectMany(ProcessUtil.GetProcessInfoListByName).ToList();
			List<ProcessInfo> shutdownProcesses = _monitoredProcesses.Where(process => !processes.Contains(process)).ToList();
			_monitoredProcesses = processes;

			if (shutdownProcesses.Count > 0)
			{
				lock (_syncRoot)
				{
					foreach (IProcessShutdownEventListener listener in _runningPlugins.OfType<IProcessShutdownEventListener>())
					{
						try
						{
							listener.NotifyAboutProcessShutdown(shutdownProcesses);
						}
						catch (Exception ex)
						{
							Log.Error(ex, "[CustomerExperienceAgent] Process shutdown notification failed.");
						}
					}
				}
			}

			bool zallabexRunning = ProcessUtil.GetProcessInfoListByName(ZallabexConstants.MainProcessName).Count > 0;
			if (_zallabexSeenRunning && !zallabexRunning)
			{
				Log.Info("[CustomerExperienceAgent] {0} has closed; the agent exits.", ZallabexConstants.MainProcessName);
				_processMonitorTimer.Stop();
				EventWaitHandle.OpenExisting(AgentContext.ZallabexExitWaitHandleName).Set();
			}

			_zallabexSeenRunning |= zallabexRunning;
		}

		#endregion
	}
}
