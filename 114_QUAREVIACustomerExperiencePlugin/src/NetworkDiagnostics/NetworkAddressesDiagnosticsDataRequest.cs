/*
 * Collects the target addresses for network diagnostic requests from the client's quarevia.ini
 * file and from a configured free-text list. CreateNetworkDiagnosticActions checks that the
 * configuration implements INetworkAddressesConfiguration and keeps it. Depending on its flags, it
 * reads the session manager host from the OrderRouting section and the data server host from both
 * the Network and LoginServer sections. It then adds the configured addresses, split by line.
 * Subclasses build the concrete action for each address and can read the kept configuration and
 * the cached ini file.
 */
using System;
using System.IO;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	public abstract class NetworkAddressesDiagnosticsDataRequest : NetworkDiagnosticsDataRequestBase
	{
		private const string QUAREVIAIniFileName = "quarevia.ini";
		private const string RegistryValueName = "private";

		private const string SessionManagerKeyName = "GWHostName";
		private const string SessionManagerSectionName = "OrderRouting";

		private const string DataServerKeyName = "HostName";
		private const string DataServerNetworkSectionName = "Network";
		private const string DataServerLoginServerSectionName = "LoginServer";

		/// <summary>
		/// Ini values may hold several hosts separated by semicolons; for example "a;b" yields two
		/// addresses.
		/// </summary>
		private readonly char[] AddressSeparatorsInIniFile = new[] { ';' };
		private IniFile _iniFile;
		private INetworkAddressesConfiguration _dataRequestConfiguration;

		protected NetworkAddressesDiagnosticsDataRequest(int id, string name, Type configurationType) : base(id, name, configurationType)
		{
		}

		/// <summary>
		/// The quarevia.ini path comes from the "private" registry value and is resolved on first
		/// use, then cached for the life of this request.
		/// </summary>
		protected IniFile IniFile
		{
			get
			{
				if (_iniFile == null)
				{
					string pathToDirectoryContainingQUAREVIAIniFile = ZallabexPathFinder.GetRegistryValue(RegistryValueName);
					string pathToQUAREVIAIniFile = Path.Combine(pathToDirectoryContainingQUAREVIAIniFile, QUAREVIAIniFileName);
					_iniFile = new IniFile(pathToQUAREVIAIniFile);
				}

				return _iniFile;
			}
		}

		protected object DataRequestConfiguration
		{
			get { return _dataRequestConfiguration; }
		}

		protected sealed override void CreateNetworkDiagnosticActions(object configuration)
		{
			// Kept so that subclasses can read it through DataRequestConfiguration after this
			// call.
			_dataRequestConfiguration = configuration as INetworkAddressesConfiguration;

			QUAREVIAUtils.Verify(_dataRequestConfiguration != null, "'configuration' must implement interface {0}", typeof(INetworkAddressesConfiguration));

			// Addresses are added in a fixed order: session manager, then data server (Network,
			// then LoginServer), then the configured list.
			if (_dataRequestConfiguration.IncludeSessionManagerAddress)
			{
				addNetworkDiagnosticActionFromIniFile(SessionManagerSectionName, SessionManagerKeyName);
			}

			if (_dataRequestConfiguration.IncludeDataServerAddress)
			{
				addNetworkDiagnosticActionFromIniFile(DataServerNetworkSectionName, DataServerKeyName);
				// Both sections are read with the same HostName key, so data server addresses can
				// come from either section or from both.
				addNetworkDiagnosticActionFromIniFile(DataServerLoginServerSectionName, DataServerKeyName);
			}

			if (!string.IsNullOrEmpty(_dataRequestConfiguration.IPAddressesOrDNSNames))
			{
				// Unlike the ini values, the configured text is split by line and trimmed before
				// use.
				AddNetworkDiagnosticActions(_dataRequestConfiguration.IPAddressesOrDNSNames.SplitAndTrimLines());
			}
		}

		private void addNetworkDiagnosticActionFromIniFile(string sectionName, string keyName)
		{
			// Split is called without options, so an empty value yields one empty entry and "a;;b"
			// yields three entries, the middle one empty.
			AddNetworkDiagnosticActions(IniFile.ReadValue(sectionName, keyName, string.Empty, IniFileOptions.None).Split(AddressSeparatorsInIniFile));
		}
	}
}
