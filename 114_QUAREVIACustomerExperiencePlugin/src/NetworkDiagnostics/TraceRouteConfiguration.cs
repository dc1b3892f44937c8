/*
 * Settings for the trace route request: address flags, a list of addresses and free-text tracert
 * options, on top of the shared action timeout.
 */
using System;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	[Serializable]
	public sealed class TraceRouteConfiguration : NetworkDiagnosticsDataRequestConfigurationBase, INetworkAddressesConfiguration
	{
		private bool _includeDataServerAddress;
		private bool _includeSessionManagerAddress;
		/// <summary>
		/// Null until set; the setter rejects null, but the field starts as null.
		/// </summary>
		private string _ipAddressesOrDNSNames;
		/// <summary>
		/// Unlike the netstat options this starts as null. TraceRouteDataRequest passes it to a
		/// StringBuilder, which treats null as empty.
		/// </summary>
		private string _additionalOptions;

		[DisplayName("Trace Route To Data Server")]
		[Description("Flag identifying whether to trace route to the Data Server.")]
		[Category("Input/Output")]
		public bool IncludeDataServerAddress
		{
			get { return _includeDataServerAddress; }
			set { _includeDataServerAddress = value; }
		}

		[DisplayName("Trace Route To Session Manager")]
		[Description("Flag identifying whether to trace route to the Session Manager")]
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

		[DisplayName("Additional Options")]
		[Description(@"Additional command line options for the tracert commands.
						There are following options: ' [-d] [-h MaximumHops] [-j HostList] [-w Timeout] '.
						For more info about options see <a href='http://technet.microsoft.com/en-us/library/bb491018.aspx'>http://technet.microsoft.com/en-us/library/bb491018.aspx</a>")]
		[Category("Input/Output")]
		public string AdditionalOptions
		{
			get { return _additionalOptions; }
			set
			{
				// Only null is rejected; the text is not checked against the options listed in the
				// description.
				QUAREVIAUtils.Verify(value != null, "additional options cannot be 'null'.");
				_additionalOptions = value;
			}
		}

		#region Overrides of Object
		public override bool Equals(object obj)
		{
			return ObjectUtil.AreEqual(this, obj as TraceRouteConfiguration);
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
