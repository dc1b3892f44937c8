using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.ICSupportTools.Common
{
	/// <summary>
	/// Provides information for launching the QUAREVIA customer experience agent.
	/// </summary>
	public sealed class CeAgentLaunchInfo {
		/// <summary>
		/// Name or IP address of the center to connect to.
		/// </summary>
		public string CenterAddress { get; set; }
		/// <summary>
		/// TCP port of the center to connect to.
		/// </summary>
		public int CenterPort { get; set; }

		/// <summary>
		/// Name of a system according to which the QUAREVIA center recognizes the QUAREVIA client for statistics purposes.
		/// </summary>
		public string AccountSystem { get; set; }

		/// <summary>
		/// If set to false, updates are not checked or downloaded at all.
		/// </summary>
		public bool CheckForUpdates { get; set; }

		/// <summary>
		/// Time interval to check for updates.
		/// </summary>
		public TimeSpan UpdatesCheckInterval { get; set; }

		/// <summary>
		/// The maximum speed at which client updates may be downloaded from agent's center.
		/// </summary>
		public DataTransferRate MaximumUpdatesDownloadSpeed { get; set; }

		/// <summary>
		/// Creates a new instance of <see cref="CeAgentLaunchInfo"/> with default property values.
		/// </summary>
		public CeAgentLaunchInfo()
		{
			// These are the defaults used when the config file has no argument. Update checks are
			// off, with a 4 hour interval and a 4 KB/s download cap.
			CenterAddress = "localhost";
			CenterPort = 2823;
			AccountSystem = "ZALLABEX";
			CheckForUpdates = false;
			UpdatesCheckInterval = TimeSpan.FromHours(4);
			MaximumUpdatesDownloadSpeed = DataTransferRate.FromKilobytesPerSecond(4);
		}
	}

	/// <summary>
	/// Reads information for launching the QUAREVIA customer experience agent from its config file.
	/// </summary>
	internal sealed class CeAgentLaunchInfoConfigParser
	{
		private const string NamespaceName = "ceAgentConfig";
		private const string NamespaceUri = "http://www.quarevia.com/ComponentManager/FrameworkConfiguration";
		private const string ParameterXPath = "//{0}:argument[@name='{1}']/@value";
		private const string ServerParameterName = "ce-center-address";
		private const string PortParameterName = "ce-center-port";
		private const string AccountSystemParameterName = "account-system";
		private const string CheckForUpdatesParameterName = "check-for-updates";
		private const string UpdatesCheckIntervalParameterName = "updates-check-interval";
		private const string MaximumUpdatesDownloadSpeedParameterName = "max-updates-download-speed";

		private readonly XmlDocument _ceAgentConfigXml;
		private readonly XmlNamespaceManager _namespaceManager;
		private readonly string _configFilePath;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="configFilePath">Path to the agent config file.</param>
		public CeAgentLaunchInfoConfigParser(string configFilePath)
		{
			_configFilePath = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(configFilePath, "ceAgentConfigPath");

			_ceAgentConfigXml = new XmlDocument();
			// With no resolver, Load does not fetch external DTDs or entities referenced by the
			// config file.
			_ceAgentConfigXml.XmlResolver = null;
			_namespaceManager = new XmlNamespaceManager(_ceAgentConfigXml.NameTable);
			// The XPath queries must use the prefix registered here. Argument elements outside
			// this namespace URI are not found.
			_namespaceManager.AddNamespace(NamespaceName, NamespaceUri);
		}

		/// <summary>
		/// Reads information for launching QUAREVIA customer experience agent from his config file.
		/// </summary>
		/// <returns><see cref="CeAgentLaunchInfo"/> instance. NULL if could not parse the config file.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
			Justification = "Convenient for the caller to function when we cannot properly parse the config file")]
		public CeAgentLaunchInfo GetCeAgentLaunchInfo()
		{
			// Any failure below, whether a bad path, a missing file, malformed XML or an invalid
			// value, is logged and turned into a null return. Callers must handle null.
			try
			{
				Log.Info("Getting CE agent configuration.");

				// Don't want to take dependency on QUAREVIA.Framework.Core.Utility.Paths - use PathUtil instead.
				var ceAgentConfigPathExpandeds = PathUtil.ExpandEnvironmentVariablesAndMacros(_configFilePath, new CustExpMacroInterpreter());
				// The path may expand to several values through macros. Only a single match is
				// accepted, and zero or many matches fail.
				QUAREVIAUtils.Verify(ceAgentConfigPathExpandeds != null && ceAgentConfigPathExpandeds.Length == 1, "Failed to get CE agent config file path.");
				var ceAgentConfigPath = ceAgentConfigPathExpandeds[0];

				QUAREVIAUtils.Verify(File.Exists(ceAgentConfigPath), "CE agent configuration file not found at: {0}.", ceAgentConfigPath);

				// Load runs on the shared document field, so each call replaces what the previous
				// call loaded.
				_ceAgentConfigXml.Load(ceAgentConfigPath);

				var ceAgentLaunchInfo = new CeAgentLaunchInfo();

				XmlAttribute attribute;

				// A missing argument keeps the default. An argument that is present but blank or
				// unparsable fails the whole read instead of falling back to the default.
				if (tryFindParameterAttribute(ServerParameterName, out attribute))
				{
					// Don't assume that the value is correct
					var serverAddress = (attribute.Value + "").Trim();
					QUAREVIAUtils.Verify(serverAddress.Length > 0, "'{0}' attribute in CE agent configuration has empty value.", ServerParameterName);

					ceAgentLaunchInfo.CenterAddress = serverAddress;
				}


				if (tryFindParameterAttribute(PortParameterName, out attribute))
				{
					int port;
					// The port is not range-checked, so any int that parses is accepted.
					QUAREVIAUtils.Verify(int.TryParse(attribute.Value, out port), "'{0}' attribute in CE agent configuration has invalid value.", PortParameterName);

					ceAgentLaunchInfo.CenterPort = port;
				}

				if (tryFindParameterAttribute(AccountSystemParameterName, out attribute))
				{
					QUAREVIAUtils.Verify(!String.IsNullOrEmpty(attribute.Value), "'{0}' attribute in CE agent configuration has empty value.", AccountSystemParameterName);

					ceAgentLaunchInfo.AccountSystem = attribute.Value;
				}

				if (tryFindParameterAttribute(CheckForUpdatesParameterName, out attribute))
				{
					bool enabled;
					QUAREVIAUtils.Verify(bool.TryParse(attribute.Value, out enabled), "'{0}' attribute in CE agent configuration has invalid value.", CheckForUpdatesParameterName);

					ceAgentLaunchInfo.CheckForUpdates = enabled;
				}

				if (tryFindParameterAttribute(UpdatesCheckIntervalParameterName, out attribute))
				{
					TimeSpan interval;
					// The value uses TimeSpan format. For example, "04:00:00" means 4 hours.
					QUAREVIAUtils.Verify(TimeSpan.TryParse(attribute.Value, out interval), "'{0}' attribute in CE agent configuration has invalid value.", UpdatesCheckIntervalParameterName);

					ceAgentLaunchInfo.UpdatesCheckInterval = interval;
				}

				if (tryFindParameterAttribute(MaximumUpdatesDownloadSpeedParameterName, out attribute))
				{
					DataTransferRate speedLimit = default(DataTransferRate);
					QUAREVIAUtils.Verify(DataTransferRate.TryParse(attribute.Value, ref speedLimit), "'{0}' attribute in CE agent configuration has invalid value.", MaximumUpdatesDownloadSpeedParameterName);

					ceAgentLaunchInfo.MaximumUpdatesDownloadSpeed = speedLimit;
				}

				return ceAgentLaunchInfo; 
			}
			catch (Exception ex)
			{
				Log.Info(ex, "Failed to read CE agent configuration file.");
				return null;
			}
		}

		/// <summary>
		/// This returns the first matching attribute only, so a duplicate argument name after the
		/// first is ignored.
		/// </summary>
		private bool tryFindParameterAttribute(string parameterName, out XmlAttribute attribute)
		{
			var xpath = String.Format(ParameterXPath, NamespaceName, parameterName);
			attribute = _ceAgentConfigXml.SelectSingleNode(xpath, _namespaceManager) as XmlAttribute;
			return (attribute != null);
		}
	}
}
