/*
 * Builds network diagnostic actions from a configuration that lists target addresses. The override
 * checks the configuration type, then the private overload gathers addresses from the include
 * flags and configured names and adds actions for each.
 */
using System;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	public abstract class NetworkAddressesDiagnosticsDataRequest : NetworkDiagnosticsDataRequestBase
	{
		protected NetworkAddressesDiagnosticsDataRequest(int id, string name, Type configurationType) : 
			base(id, name, configurationType) {}

		protected override void CreateNetworkDiagnosticActions(object configuration)
		{
			// A null or mismatched configuration becomes null here, so the check fails and control
			// reaches Verify.
			var configurationBase = configuration as NetworkDiagnosticsDataRequestConfigurationBase;
			if (configurationBase is INetworkAddressesConfiguration)
			{
				CreateNetworkDiagnosticActions((INetworkAddressesConfiguration) configurationBase);
				return;
			}
			QUAREVIAUtils.Verify(false, "'NetworkAddressesConfiguration' must be an instance of {0} type", typeof(INetworkAddressesConfiguration));
		}

		private void CreateNetworkDiagnosticActions(INetworkAddressesConfiguration configuration)
		{
			// Actions are added for each returned address, in order.
			foreach (var ipAddressOrDnsName in CreateIPAddressesOrDNSNames(configuration.IncludeDataServerAddress, 
				configuration.IncludeSessionManagerAddress, configuration.IPAddressesOrDNSNames))
			{
				AddNetworkDiagnosticActions(ipAddressOrDnsName);
			}
		}
	}
}
