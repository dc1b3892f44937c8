/*
 * Sets up a netstat diagnostic: it checks that the configuration is a NetstatConfiguration, keeps
 * it, and builds a single action that runs netstat.exe with the configured additional options.
 */
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	public class NetstatDataRequest : NetworkDiagnosticsDataRequestBase
	{
		private NetstatConfiguration _netstatConfiguration;
		
		public NetstatDataRequest(int id) : base(id, "Netstat", typeof(NetstatConfiguration))
		{
		}

		protected override void CreateNetworkDiagnosticActions(object configuration)
		{
			_netstatConfiguration = configuration as NetstatConfiguration;

			QUAREVIAUtils.Verify(_netstatConfiguration != null, "'configuration' must be an instance of {0} type", typeof(NetstatConfiguration));

			// The list holds one empty string because netstat needs no target address;
			// CreateNetworkDiagnosticAction below ignores its address argument.
			AddNetworkDiagnosticActions(new[] { string.Empty });
		}

		protected override NetworkDiagnosticAction CreateNetworkDiagnosticAction(string address)
		{
			// _netstatConfiguration is only set in CreateNetworkDiagnosticActions, so this method
			// relies on that call having run first.
			return new NetworkDiagnosticAction("netstat.exe", _netstatConfiguration.AdditionalOptions);
		}
	}
}
