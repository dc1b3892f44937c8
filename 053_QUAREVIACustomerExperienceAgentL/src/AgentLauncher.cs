using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.AgentLauncher {
	/// <summary>
	/// Base class for running QUAREVIA IC/New account system agent.
	/// </summary>
	internal abstract class AgentLauncher {
		#region Constants
		private const string ConfigFileName = "ComponentConfiguration.xml";
		private const string PrivateDataFileName = "CeAgentPrivateData.xml";
		#endregion

		#region Fields
		private bool _isRunning;
		private Process _agentProcess;
		private EventWaitHandle _agentStopRequestedWaitHandle;
		private CustomerData _customerData;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructs an agent launcher object.
		/// </summary>
		/// <param name="launchInfo">Information the agent was launched with.</param>
		/// <param name="privateDataFilePath">Launcher private data file path.</param>
		protected AgentLauncher(CeAgentLaunchInfo launchInfo, string privateDataFilePath) {
			LaunchInfo = launchInfo;
			PrivateData = AgentLauncherPrivateData.Restore(privateDataFilePath);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Information the agent was launched with.
		/// </summary>
		protected CeAgentLaunchInfo LaunchInfo { get; private set; }
		/// <summary>
		/// Launcher private data.
		/// </summary>
		protected AgentLauncherPrivateData PrivateData { get; private set; }
		protected abstract AccountSystem AccountSystemType { get; }
		/// <summary>
		/// Updater used by the launcher.
		/// </summary>
		protected AgentUpdater Updater { get; private set; }

		/// <summary>
		/// Agent's context running mode.
		/// </summary>
		protected AgentStartContext AgentStartContext { get; private set; }
		#endregion

		#region Methods
		/// <summary>
		/// Creates a concrete launcher instance appropriate for the current situation.
		/// </summary>
		/// <returns></returns>
		public static AgentLauncher CreateLauncher() {
			// Determine account system by checking command line
			AccountSystem agentAccountSystem = Util.GetAgentAccountSystemFromCommandLine();

			// Determine IC/CE launch file path
			string zallabexCfgPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);
			string zallabexPrivateDataFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("artifacts", PrivateDataFileName));
			// A Zallabex launch reads its configuration and private data from the IC install rather
			// than from the launcher's own directory.
			if (agentAccountSystem == AccountSystem.ZALLABEX) {
				zallabexCfgPath = $@"$(ZALLABEXPathFinder.public)\CustomerExperienceAgent\{ConfigFileName}";
				zallabexPrivateDataFilePath = Path.Combine(ICUtil.GetZallabexCustomerExperienceArtifactPath(), PrivateDataFileName);
			}

			// Determine how to run the agent depending on account system
			CeAgentLaunchInfo zallaBexLaunchInfo = QUAREVIAUtils.EnsureValueNotNull(ICUtil.GetCeAgentLaunchInfo(zallabexCfgPath), "Failed to get CE agent launch info.");
			AccountSystem accountSystemType = default(AccountSystem);
			QUAREVIAUtils.Verify(EnumUtil.TryParse(zallaBexLaunchInfo.AccountSystem, ref accountSystemType, true), "Failed to parse 'AccountSystem' parameter from CE agent launch info.");

			// The launcher type follows the AccountSystem in the launch info. The command-line
			// value above only selects the file locations.
			switch (accountSystemType) {
				case AccountSystem.ZALLABEX:
					return new ZallabexAgentLauncher(zallaBexLaunchInfo, zallabexPrivateDataFilePath);
				case AccountSystem.FQDN:
					return new FqdnAgentLauncher(zallaBexLaunchInfo, zallabexPrivateDataFilePath);
			}
			// The null return is reached only if Verify does not throw.
			QUAREVIAUtils.Verify(false, "Unknown account system type: {0}.", accountSystemType);
			return null;
		}

		/// <summary>
		/// Starts the launcher.
		/// </summary>
		public void Start() {
			// If ShouldStartAgent returns false, _isRunning stays false, so a later Start builds a
			// new updater and checks again.
			if (_isRunning) {
				return;
			}

			// Create and setup updater
			Updater = new AgentUpdater(GetCenterActionHandler, GetCustomerData, PrivateData.AgentHash, LaunchInfo.MaximumUpdatesDownloadSpeed);
			Updater.UpdateDownloaded += agentUpdaterUpdateDownloaded;

			// Start launcher
			if (ShouldStartAgent()) {
				// The start context has to be set before StartCore, because the Zallabex launcher's
				// CreateCommandLineArguments reads AgentStartContext.DataOperationMode. The wait
				// handle must exist before any agent starts, so that stopAgent can signal it.
				// _isRunning is set before StartCore so that an update downloaded during StartCore
				// is installed and not refused.
				AgentStartContext = GetAgentStartContext();
				_agentStopRequestedWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, AgentContext.GetAgentStopRequestedWaitHandleName());
				_isRunning = true;
				StartCore();
			}
		}

		/// <summary>
		/// Stop the current agent.
		/// </summary>
		/// <param name="stopAgent">Whether the running agent should be stopped.</param>
		public void Stop(bool stopAgent) {
			if (!_isRunning) {
				return;
			}

			// Stop updater
			Updater.UpdateDownloaded -= agentUpdaterUpdateDownloaded;

			// Stop launcher pre-agent
			StopCore();

			// Request to stop the agent, if required
			if (stopAgent) {
				this.stopAgent();
			}

			_isRunning = false;
		}

		/// <summary>
		/// Performs launcher-specific operations to start the launcher.
		/// </summary>
		protected abstract void StartCore();

		/// <summary>
		/// Determine whether the agent should start, based on conditions specific to this launcher.
		/// </summary>
		/// <returns></returns>
		protected abstract bool ShouldStartAgent();

		/// <summary>
		/// Performs launcher-specific operations to stop the launcher.
		/// </summary>
		protected virtual void StopCore() {
		}

		/// <summary>
		/// Determine the agent's context running mode based on conditions specific to this launcher.
		/// </summary>
		/// <returns></returns>
		protected virtual AgentStartContext GetAgentStartContext() {
			return new AgentStartContext { DataOperationMode = "full" };
		}

		/// <summary>
		/// Starts an agent instance in its own process.
		/// </summary>
		/// <returns></returns>
		protected bool StartAgent() {
			try {
				Log.Info("Starting Agent.");

				_agentProcess = new Process();
				List<string> commandLineArguments = CreateCommandLineArguments();
				ProcessStartInfo processStartInfo = new ProcessStartInfo {
					FileName = LauncherUtil.GetCeAgentServiceExecutablePath(PrivateData),
					Arguments = StringUtil.ArgumentsToString(commandLineArguments.ToArray()),
					WindowStyle = ProcessWindowStyle.Hidden,
					UseShellExecute = !ProcessUtil.IsCurrentProcessRunningAsService()
				};
				_agentProcess.StartInfo = processStartInfo;
				_agentProcess.Start();
			} catch (Exception ex) {
				// Clearing the field makes the bool result and a later stopAgent both treat the
				// agent as not started.
				_agentProcess = null;
				Log.Error(ex, "Failed to start CE Agent Service process.");
			}

			return _agentProcess != null;
		}

		/// <summary>
		/// Create the command line arguments to launch the agent service with.
		/// </summary>
		/// <returns></returns>
		protected virtual List<string> CreateCommandLineArguments() {
			return new List<string>(EnvironmentUtil.GetCommandLineArgs(false)) { "/console" };
		}

		/// <summary>
		/// Returns true when an agent had been started, whether it exited on request or was killed.
		/// handleUpdateDownloaded relies on this to decide whether to restart it.
		/// </summary>
		private bool stopAgent() {
			if (_agentProcess == null) {
				return false;
			}

			try {
				Log.Info("Stoppping Agent.");

				// Tell agent to stop
				_agentStopRequestedWaitHandle.Set();

				// Give agent some time to exit, then kill the process
				if (!_agentProcess.WaitForExit((int)TimeSpan.FromSeconds(10).TotalMilliseconds)) {
					Log.Warn("Agent did not exit properly. Killing the process.");

					_agentProcess.Kill();
				}
				_agentProcess = null;
				_agentStopRequestedWaitHandle.Reset();
				return true;
			} catch (Exception ex) {
				Log.Error(ex, "Failed to stop Agent.");
				return false;
			}
		}

		protected ICenterActionHandler GetCenterActionHandler() {
			AgentRemoting.RegisterTcpChannel();
			return AgentRemoting.GetRemoteActionHandler(LaunchInfo.CenterAddress, LaunchInfo.CenterPort);
		}

		protected CustomerData GetCustomerData(ICenterActionHandler centerActionHandler) {
			QUAREVIAUtils.VerifyArgumentNotNull(centerActionHandler, "centerActionHandler");

			// Return cached customer data
			if (_customerData != null) {
				return _customerData;
			}

			// Get customer data from CE center
			try {
				string accountString = Util.GetClientCredentialString(AccountSystemType);
				CustomerData customerData = centerActionHandler.FindCustomer(accountString, AccountSystemType);
				QUAREVIAUtils.VerifyNotNull(customerData, "Account not found: {0}: {1}.", AccountSystemType, accountString);
				return _customerData = customerData;
			} catch (Exception ex) {
				Log.Warn(ex, "Failed to get customer data from CE center.");
				throw;
			}
		}

		private void agentUpdaterUpdateDownloaded(object sender, AgentUpdateDownloadedEventArgs e) {
			// Handled tells the updater whether the package was installed.
			e.Handled = handleUpdateDownloaded(e.Hash, e.Package);
		}

		private bool handleUpdateDownloaded(string hash, Stream package) {
			// Updates arriving while the launcher is not running are refused, so Handled stays
			// false.
			if (!_isRunning) {
				return false;
			}

			bool agentIsRunning = false;
			try {
				// The order matters. The agent is stopped first because its executable may live in
				// the directory about to be deleted. The new package is extracted before the old
				// directory is removed. The hash and directory are then saved together, so the
				// next launch passes a matching AgentHash to the updater and starts the new
				// executable. The agent is restarted only if it had been running.
				agentIsRunning = stopAgent();

				// Install new.
				string oldDirectory = PrivateData.AgentBinDirectory;
				string newDirectory = extractPackage(hash, package);

				// Delete old.
				if (!string.Equals(oldDirectory, newDirectory, StringComparison.OrdinalIgnoreCase)) {
					deleteOldAgentDirectory();
				}

				PrivateData.AgentHash = hash;
				PrivateData.AgentBinDirectory = newDirectory;
				PrivateData.Save();

				// Restart if needed.
				if (agentIsRunning) {
					StartAgent();
				}
				return true;
			} catch (Exception ex) {
				Log.Error(ex, "Failed to install downloaded agent update.");
				if (agentIsRunning) {
					StartAgent();
				}
			}
			return false;
		}

		private string extractPackage(string hash, Stream package) {
			// Each version gets its own folder named by its hash, e.g.
			// <root>\CustomerExperienceAgent\<hash>.
			string destination = Path.Combine(Path.Combine(GetAgentPackageExtractionRootDirectory(), "CustomerExperienceAgent"), hash);
			Zipper.UnzipToDirectory(package, destination, null);
			return destination;
		}

		private void deleteOldAgentDirectory() {
			string directory = PrivateData.AgentBinDirectory;
			// There is no previous directory on the first install. A failed delete is only logged
			// so the install continues.
			if (!string.IsNullOrEmpty(directory)) {
				try {
					DirectoryUtil.DeleteDirectorySafe(directory);
				} catch (Exception ex) {
					Log.Warn(ex, "Failed to delete old CE agent directory at: {0}.", directory);
				}
			}
		}

		/// <summary>
		/// Determines the root package extraction directory depending on account system.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetAgentPackageExtractionRootDirectory();
		#endregion
	}

	/// <summary>
	/// Carries the data operation mode passed to the agent on its command line.
	/// </summary>
	public class AgentStartContext
	{
		#region Properties
		/// <summary>
		/// The DataOperationMode for the Agent.
		/// </summary>
		public string DataOperationMode { get; set; }
		#endregion
	}

	/// <summary>
	/// Launcher for the new account system FQDN LaunchAgentIntegration.
	/// </summary>
	internal sealed class FqdnAgentLauncher : AgentLauncher {
		#region Constructors
		/// <summary>
		/// Constructs a FQDN agent launcher.
		/// </summary>
		/// <param name="launchInfo">Agent launch parameters read from the component configuration.</param>
		/// <param name="privateDataFilePath">Launcher private data file path.</param>
		public FqdnAgentLauncher(CeAgentLaunchInfo launchInfo, string privateDataFilePath)
			: base(launchInfo, privateDataFilePath) {
		}
		#endregion

		#region Properties
		/// <summary>
		/// Specify AccountSystem.Fqdn
		/// </summary>
		protected override AccountSystem AccountSystemType => AccountSystem.FQDN;
		#endregion

		#region Methods
		/// <summary>
		/// Always required to start for the FQDN integration.
		/// </summary>
		/// <returns></returns>
		protected override bool ShouldStartAgent() {
			return true;
		}

		/// <summary>
		/// Returns the location of the directory used to extract agent binaries.
		/// </summary>
		/// <returns></returns>
		protected override string GetAgentPackageExtractionRootDirectory() {
			// The FQDN agent is extracted under the launcher's own directory.
			return AppDomain.CurrentDomain.BaseDirectory;
		}

		/// <summary>
		/// Add the AgentHomeDirectory argument for FQDN agent executables.
		/// </summary>
		/// <returns></returns>
		protected override List<string> CreateCommandLineArguments() {
			List<string> commandLineArguments = base.CreateCommandLineArguments();
			string homeDirectory = AppDomain.CurrentDomain.BaseDirectory;
			commandLineArguments.Add($"{CommandLineArguments.AgentHomeDirectory}={homeDirectory}");
			return commandLineArguments;
		}

		/// <summary>
		/// Starts the FQDN LaunchAgentIntegration Agent.
		/// </summary>
		protected override void StartCore() {
			// Start the agent
			bool agentStarted = StartAgent();

			// Start updates, if required
			if (LaunchInfo.CheckForUpdates) {
				Updater.StartPeriodicUpdates(LaunchInfo.UpdatesCheckInterval, !agentStarted);
			}
		}

		/// <summary>
		/// Stops the FQDN LaunchAgentIntegration Agent.
		/// </summary>
		protected override void StopCore() {
			// Stop updates, if required
			if (LaunchInfo.CheckForUpdates) {
				Updater.StopPeriodicUpdates();
			}
		}
		#endregion
	}

	/// <summary>
	/// Launcher for the QUAREVIA IC account system.
	/// </summary>
	internal sealed class ZallabexAgentLauncher : AgentLauncher {
		#region Constructors
		/// <summary>
		/// Constructs a ZALLABEX agent launcher.
		/// </summary>
		/// <param name="launchInfo">Agent launch parameters read from the component configuration.</param>
		/// <param name="privateDataFilePath">Launcher private data file path.</param>
		public ZallabexAgentLauncher(CeAgentLaunchInfo launchInfo, string privateDataFilePath)
			: base(launchInfo, privateDataFilePath) {
		}
		#endregion

		#region Properties
		/// <summary>
		/// Specify AccountSystem.Zallabex
		/// </summary>
		protected override AccountSystem AccountSystemType => AccountSystem.ZALLABEX;
		#endregion

		#region Methods
		/// <summary>
		/// Determine if this agent should be run depending on account permission.
		/// </summary>
		/// <returns></returns>
		protected override bool ShouldStartAgent() {
			// The center must be reachable here; a lookup failure propagates out of Start.
			ICenterActionHandler centerActionHandler = GetCenterActionHandler();
			CustomerData customerData = GetCustomerData(centerActionHandler);
			Log.Info("Customer data has CE enablement = {0}.", customerData.HasCeEnablement);
			return customerData.HasCeEnablement;
		}

		/// <summary>
		/// Determines the root package extraction directory depending on account system.
		/// </summary>
		/// <returns></returns>
		protected override string GetAgentPackageExtractionRootDirectory() {
			// The company name becomes a folder name, so characters invalid in file names are
			// removed.
			string companyName = PathUtil.StripInvalidFileNameChars(AgentContext.Branding.CompanyName);
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName);
		}

		/// <summary>
		/// Get the Agent start context for the ZALLABEX Agent.
		/// </summary>
		/// <returns></returns>
		protected override AgentStartContext GetAgentStartContext() {
			ICenterActionHandler centerActionHandler = GetCenterActionHandler();
			CustomerData customerData = GetCustomerData(centerActionHandler);
			bool userPermission = false;
			// There are three states. Null means the user was never asked, so ask now. True means
			// full mode with no prompt. False means ask again only on every Nth launch; see
			// shouldAskUserForPermission.
			bool? userLastAnswer = ICUtil.GetUserPermissionToRunCeAgent();
			if (userLastAnswer != null)
			{
				if (userLastAnswer == true)
				{
					Log.Debug("User gave permission when was asked last time.");
					userPermission = true;
				}
				else
				{
					Log.Debug("User didn't give permission when was asked last time.");
					if (shouldAskUserForPermission())
					{
						Log.Debug("But the time has come to ask again.");
						userPermission = askUserForPermission();
					}
				}
			}
			else
			{
				Log.Debug("User didn't answer the question to give permission yet.");
				userPermission = askUserForPermission();
			}
			// If user changed permission
			if (customerData.HasGivenPermission == null || customerData.HasGivenPermission != userPermission)
			{
				customerData.HasGivenPermission = userPermission;
				reportUserPermissionToRunCeAgent(centerActionHandler, customerData.AccountID, userPermission);
			}
			return new AgentStartContext()
			{
				DataOperationMode = userPermission ? "full" : "anonymous"
			};
		}

		/// <summary>
		/// Create the command line for ZALLABEX.
		/// </summary>
		/// <returns></returns>
		protected override List<string> CreateCommandLineArguments() {
			List<string> commandLineArguments = base.CreateCommandLineArguments();
			const string exeFileName = "quarevia.exe";
			commandLineArguments.Add(CommandLineArguments.QuareviaExePath + "=" + Path.Combine(ICUtil.GetZallabexBinPath(), exeFileName));
			commandLineArguments.Add(CommandLineArguments.DataOperationMode + "=" + this.AgentStartContext.DataOperationMode);
			return commandLineArguments;
		}

		/// <summary>
		/// Start the launcher for ZALLABEX.
		/// </summary>
		protected override void StartCore() {
			// Update before the first start. If the start fails, force a clean install and retry
			// once.
			if (LaunchInfo.CheckForUpdates) {
				// Update agent before it is started.
				Updater.TryUpdateOnce(false);
			}

			// Start agent.
			if (!StartAgent() && LaunchInfo.CheckForUpdates) {
				// Agent is faulty, get a clean install and try to start again.
				Updater.TryUpdateOnce(true);
				StartAgent();
			}
		}
		#endregion

		#region User Interface
		private bool askUserForPermission() {
			// The user is only prompted while the IC application runs. Otherwise this counts as a
			// refusal and nothing is recorded.
			if (!getZallabexIsRunningThrottled()) {
				return false;
			}

			NotifyIcon trayIcon = new NotifyIcon {
				Icon = DrawingUtilities.CreateOverlayedIcon(AgentContext.Branding.Icon, Properties.Resources.customer_experience_icon_modifier, new System.Drawing.Size(16, 16)),
				Visible = true,
			};
			trayIcon.BalloonTipClicked += trayIconBalloonTipClicked;
			trayIcon.MouseClick += trayIconMouseClick;
			trayIcon.ShowBalloonTip((int)TimeSpan.FromSeconds(15).TotalMilliseconds,
				string.Format(Properties.Resources.CeaRegistrationTitle, AgentContext.Branding.ProductName),
				string.Format(Properties.Resources.CeaRegistrationText, AgentContext.Branding.ProductName), ToolTipIcon.None);

			// This blocks the calling thread. DoEvents pumps Windows messages so the balloon and
			// its click handlers can run. The loop ends when the user answers or the IC
			// application stops running. It checks every 100 ms, but the running check hits ICUtil
			// at most once a second.
			while (!_hasUserMadeChoice && getZallabexIsRunningThrottled()) {
				Thread.Sleep(100);
				System.Windows.Forms.Application.DoEvents();
			}
			trayIcon.Visible = false;
			// The answer is read back through ICUtil rather than from the dialog. If the loop
			// ended because the IC application exited, this is the previously stored answer, and a
			// null counts as no.
			return ICUtil.GetUserPermissionToRunCeAgent() == true;
		}

		private bool getZallabexIsRunningThrottled() {
			// On failure the last known value is kept; it starts as false.
			if (_zallabexIsRunningThrottlingCounter.IsElapsedSinceLastCheck()) {
				try {
					_zallabexIsRunning = ICUtil.IsZallabexRunning();
				} catch (Exception ex) {
					Log.Error(ex, "Failed to determine whether ZALLABEX is running.");
				}
			}
			return _zallabexIsRunning;
		}

		private void trayIconBalloonTipClicked(object sender, EventArgs e) {
			// The wait loop ends only if the form reports an answer; otherwise the balloon stays
			// active.
			if (CeaRegistrationForm.AskUserForPermissionToUseCeAgent()) {
				_hasUserMadeChoice = true;
			}
		}

		private void trayIconMouseClick(object sender, System.Windows.Forms.MouseEventArgs e) {
			if (e.Button == MouseButtons.Left && CeaRegistrationForm.AskUserForPermissionToUseCeAgent()) {
				_hasUserMadeChoice = true;
			}
		}
		#endregion

		#region Methods
		private static void reportUserPermissionToRunCeAgent(ICenterActionHandler centerActionHandler, int accountId, bool permission) {
			QUAREVIAUtils.VerifyArgumentNotNull(centerActionHandler, "centerActionHandler");

			try {
				centerActionHandler.ReportUserPermissionToRunCeAgent(accountId, permission);
			} catch (Exception ex) {
				Log.Warn(ex, "Failed to report user permission to run agent to CE center.");
				throw;
			}
		}

		private static bool shouldAskUserForPermission() {
			if (Properties.Settings.Default.AskAgainPeriodicallyCeRefusenik) {
				long? launchesCount = readZallabexLaunchesCount();
				if (launchesCount.HasValue)
				{
					// The counter only advances while the user keeps refusing and the setting is
					// on. With the default period of 10, the user is asked again on launches 10,
					// 20, 30 and so on. If the key cannot be read, nothing is counted and the user
					// is not asked.
					long newLaunchesCount = launchesCount.Value + 1;
					writeZallabexLaunchesCount(newLaunchesCount);
					if (newLaunchesCount % Properties.Settings.Default.AskAgainToJoinCeForRefusenikLaunchNumberPeriod == 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		private static long? readZallabexLaunchesCount() {
			try {
				using (Microsoft.Win32.RegistryKey ceKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ZallabexConstants.GetCeRegistryRootKey())) {
					if (ceKey != null) {
						object value = ceKey.GetValue("ZallabexLaunchCount");
						// A missing value in an existing key counts as 0 launches. A missing key
						// returns null, which turns off counting until the key exists.
						return value == null ? 0 : Convert.ToInt64(value);
					}
				}
			} catch (Exception ex) {
				Log.Warn(ex, "Failed to determine zallabex launches count from registry.");
			}
			return null;
		}

		private static void writeZallabexLaunchesCount(long count) {
			try {
				// CreateSubKey opens the key or creates it. The count is stored as a 64-bit QWord.
				using (Microsoft.Win32.RegistryKey ceKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ZallabexConstants.GetCeRegistryRootKey())) {
					QUAREVIAUtils.VerifyNotNull(ceKey, "Failed to open/create registry key: '{0}'.", ZallabexConstants.GetCeRegistryRootKey());
					ceKey.SetValue("ZallabexLaunchCount", count, Microsoft.Win32.RegistryValueKind.QWord);
				}
			} catch (Exception ex) {
				Log.Warn(ex, "Failed to write zallabex launches count to registry.");
			}
		}
		#endregion

		private bool _hasUserMadeChoice;
		private bool _zallabexIsRunning;
		private readonly TickCounter _zallabexIsRunningThrottlingCounter = new TickCounter(TimeSpan.FromSeconds(1));
	}
}
