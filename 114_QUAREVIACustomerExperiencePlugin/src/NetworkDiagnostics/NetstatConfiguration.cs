/*
 * Configuration for the netstat request that adds a free-text option string, which starts empty
 * and can never be set to null.
 */
using System;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.NetworkDiagnostics
{
	[Serializable]
	public sealed class NetstatConfiguration : NetworkDiagnosticsDataRequestConfigurationBase
	{
		/// <summary>
		/// Starts as an empty string rather than null, so it is safe to append to a command line
		/// before any value is set.
		/// </summary>
		private string _additionalOptions = string.Empty;

		[DisplayName("Additional Options")]
		[Description(@"Additional command line options for the netstat commands. 
						There are following options: '[-a] [-b] [-e] [-n] [-o] [-p protocol] [-r] [-s] [-v] [interval]'.
						For more info about options see <a href='http://technet.microsoft.com/en-us/library/bb490947.aspx'>http://technet.microsoft.com/en-us/library/bb490947.aspx</a>.")]
		[Category("Input/Output")]
		public string AdditionalOptions
		{
			get { return _additionalOptions; }
			set
			{
				// Only null is rejected; the text is not checked against the option list in the
				// description.
				QUAREVIAUtils.Verify(value != null, "additional options cannot be 'null'.");
				_additionalOptions = value;
			}
		}

		#region Overrides of Object
		public override bool Equals(object obj)
		{
			return ObjectUtil.AreEqual(this, obj as NetstatConfiguration);
		}

		public override int GetHashCode()
		{
			// A constant hash keeps any two instances consistent with Equals, but every instance
			// shares one bucket.
			return 0;
		}

		public override string ToString()
		{
			return ObjectUtil.ToString(this);
		}
		#endregion
	}
}
