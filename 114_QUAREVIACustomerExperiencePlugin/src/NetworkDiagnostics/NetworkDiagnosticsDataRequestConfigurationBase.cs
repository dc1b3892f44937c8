/*
 * Shared base configuration for network diagnostic requests, holding the per-action timeout and
 * fixing Attributes and Name to empty values hidden from property editors.
 */
using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	[Serializable]
	public class NetworkDiagnosticsDataRequestConfigurationBase : Common.Configuration.AgentPluginConfigurationBase
	{
		/// <summary>
		/// Five minutes, used until a value is set.
		/// </summary>
		public static readonly TimeSpan DefaultDiagnosticActionTimeout = new TimeSpan(0, 5, 0);

		private TimeSpan _diagnosticActionTimeout = DefaultDiagnosticActionTimeout;

		[DisplayName("Diagnostic Action Timeout")]
		[Description("Time for a diagnostic action execution. If a diagnostic action doesn't finish within this time, it will aborted.")]
		[Category("Input/Output")]
		public SerializableTimeSpan DiagnosticActionTimeout
		{
			get { return _diagnosticActionTimeout; }
			set
			{
				// Zero and negative timeouts are rejected; any positive value is accepted.
				QUAREVIAUtils.Verify(value > TimeSpan.Zero, "time out must be great than zero");
				_diagnosticActionTimeout = value;
			}
		}

		/// <summary>
		/// Always reports no attribute flags and, below, a null name. Both are hidden from property
		/// grids, and neither has a setter here.
		/// </summary>
		[Browsable(false)]
		public override DataElementAttributes Attributes
		{
			get { return 0; }
		}

		[Browsable(false)]
		public override string Name
		{
			get { return null; }
		}
	}
}
