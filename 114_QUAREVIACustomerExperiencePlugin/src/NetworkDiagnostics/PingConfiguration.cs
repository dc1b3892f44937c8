/*
 * Settings for the ping request: which addresses to ping, how many pings to send and how long to
 * wait for each reply, on top of the shared action timeout.
 */
using System;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	[Serializable]
	public sealed class PingConfiguration : NetworkDiagnosticsDataRequestConfigurationBase, INetworkAddressesConfiguration
	{
		private bool _includeDataServerAddress;
		private bool _includeSessionManagerAddress;
		/// <summary>
		/// Null until set; the setter rejects null but the field starts as null.
		/// </summary>
		private string _ipAddressesOrDNSNames;
		/// <summary>
		/// Defaults to 10. Zero is allowed, and in that case the ping request leaves out the -n
		/// option so that ping.exe uses its own count.
		/// </summary>
		private int _numberOfPings = 10;
		/// <summary>
		/// Defaults to 10 seconds. Zero is allowed and makes the ping request leave out the -w
		/// option.
		/// </summary>
		private TimeSpan _pingTimeout = new TimeSpan(0, 0, 10);

		[DisplayName("Ping Data Server")]
		[Description("Flag identifying whether to ping the Data Server.")]
		[Category("Input/Output")]
		public bool IncludeDataServerAddress
		{
			get { return _includeDataServerAddress; }
			set { _includeDataServerAddress = value; }
		}

		[DisplayName("Ping Session Manager")]
		[Description("Flag identifying whether to ping the Session Manager.")]
		[Category("Input/Output")]
		public bool IncludeSessionManagerAddress
		{
			get { return _includeSessionManagerAddress; }
			set { _includeSessionManagerAddress = value; }
		}

		[DisplayName("IP Addresses/DNS Names")]
		[Description("The list of IP addresses/DNS names to traces routes to.")]
		[EditorAppearance(Height = 100, TextMode = TextBoxMode.MultiLine)]
		[Category("Input/Output")]
		public string IPAddressesOrDNSNames
		{
			get { return _ipAddressesOrDNSNames; }
			set
			{
				QUAREVIAUtils.Verify(value != null, "'IP Addresses/DNS Names' cannot be 'null'.");
				_ipAddressesOrDNSNames = value;
			}
		}

		[DisplayName("Number Of Pings")]
		[Description("The number of pings to issue for each end point.")]
		[Category("Input/Output")]
		public int NumberOfPings
		{
			get { return _numberOfPings; }
			set
			{
				// Negative counts are rejected; zero is allowed.
				QUAREVIAUtils.Verify(value >= 0, "number of pings cannot be less than zero.");
				_numberOfPings = value;
			}
		}

		[DisplayName("Timeout")]
		[Description("The timeout to wait for each reply.")]
		[Category("Input/Output")]
		public SerializableTimeSpan PingTimeOut
		{
			get { return _pingTimeout; }
			set
			{
				// Negative timeouts are rejected; zero is allowed.
				QUAREVIAUtils.Verify(value >= TimeSpan.Zero, "timeout cannot be less than zero.");
				_pingTimeout = value;
			}
		}

		#region Overrides of Object
		public override bool Equals(object obj)
		{
			return ObjectUtil.AreEqual(this, obj as PingConfiguration);
		}

		public override int GetHashCode()
		{
			// A constant hash keeps instances consistent with Equals, but they all share one
			// bucket.
			return 0;
		}

		public override string ToString()
		{
			return ObjectUtil.ToString(this);
		}
		#endregion
	}
}
