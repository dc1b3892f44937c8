/*
 * Two address-based data requests that turn each address into a ping.exe or tracert.exe command
 * built from their own configuration type.
 */
using System;
using System.Text;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	public class PingDataRequest : NetworkAddressesDiagnosticsDataRequest
	{
		public PingDataRequest(int id) : 
			base(id, "Ping", typeof(PingConfiguration)) {}

		/// <summary>
		/// For example, with 10 pings, a 10-second timeout and address "host", this builds "-n 10
		/// -w 10000 host". Zero values drop the matching option.
		/// </summary>
		protected override NetworkDiagnosticAction CreateNetworkDiagnosticAction(string address)
		{
			var pingConfiguration = DataRequestConfiguration as PingConfiguration;
			QUAREVIAUtils.Verify(pingConfiguration != null, "'NetworkAddressesConfiguration' must be an instance of {0} type", typeof(PingConfiguration));
			var arguments = new StringBuilder();
			if (pingConfiguration.NumberOfPings > 0)
				arguments.AppendFormat("-n {0} ", pingConfiguration.NumberOfPings);
			if (pingConfiguration.PingTimeOut > TimeSpan.Zero)
				arguments.AppendFormat("-w {0} ", ((TimeSpan)pingConfiguration.PingTimeOut).TotalMilliseconds);
			arguments.Append(address);
			return new NetworkDiagnosticAction("ping.exe", arguments.ToString());
		}
	}

	public class TraceRouteDataRequest : NetworkAddressesDiagnosticsDataRequest
	{
		public TraceRouteDataRequest(int id) : 
			base(id, "TraceRoute", typeof(TraceRouteConfiguration)) {}

		protected override NetworkDiagnosticAction CreateNetworkDiagnosticAction(string address)
		{
			var traceRouteConfiguration = DataRequestConfiguration as TraceRouteConfiguration;
			QUAREVIAUtils.Verify(traceRouteConfiguration != null, "'NetworkAddressesConfiguration' must be an instance of {0} type", typeof(TraceRouteConfiguration));
			// A null AdditionalOptions gives an empty builder. With no options, the arguments
			// start with a space, as in " host", and that space is not trimmed before the process
			// is started.
			var arguments = new StringBuilder(traceRouteConfiguration.AdditionalOptions);
			arguments.Append(" ").Append(address);
			return new NetworkDiagnosticAction("tracert.exe", arguments.ToString());
		}
	}
}
