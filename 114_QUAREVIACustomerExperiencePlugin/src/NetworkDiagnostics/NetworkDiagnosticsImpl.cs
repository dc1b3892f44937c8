/*
 * Agent plugin whose only job is to register three data requests, ping, trace route and netstat,
 * under IDs 1, 2 and 3.
 */
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	[ComponentDescription((int)AgentComponentID.NetworkDiagnostics, "Network Diagnostics", 
		CommonConfigurationType = typeof(BaseComponentConfiguration))]
    public class NetworkDiagnosticsImpl : BaseAgentPlugin
	{
		public NetworkDiagnosticsImpl()
		{
			RegisterDataRequest(new PingDataRequest(1));
			RegisterDataRequest(new TraceRouteDataRequest(2));
			RegisterDataRequest(new NetstatDataRequest(3));
		}
	}
}
