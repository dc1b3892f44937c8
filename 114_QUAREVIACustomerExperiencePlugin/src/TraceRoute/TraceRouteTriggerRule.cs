/*
 * One trace route rule: the element name that triggers it, the host to trace, tracert options, a
 * timeout and the output element name. The setters reject empty text and timeouts that are not
 * positive. The editor's IsValid check repeats those rules, because a new rule's fields hold their
 * defaults until they are set.
 */
using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.TraceRoute
{
	[Serializable]
	[Editor("QUAREVIA.CustomerExperience.Center.Design.StandardEditableCollectionItemEditor, QUAREVIA.CustomerExperience.Center", "QUAREVIA.Framework.UI.WebControls.WebUITypeEditor, QUAREVIA.Framework.UI.WebControls")]
	public class TraceRouteTriggerRule : IEditableCollectionItemValidator
	{
		private string _triggerEvent;
		private string _outputElementName;
		/// <summary>
		/// Starts as TimeSpan.Zero, which the setter would reject, so a new rule stays invalid
		/// until a timeout is set.
		/// </summary>
		private TimeSpan _timeout;
		private string _targetHost;

		[DisplayName("Trigger Event")]
		public string TriggerEvent
		{
			get { return _triggerEvent; }
			set
			{
				QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Value must be specified");
				_triggerEvent = value;
			}
		}

		[DisplayName("Output Element Name")]
		public string OutputElementName
		{
			get { return _outputElementName; }
			set
			{
				QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Value must be specified");
				_outputElementName = value;
			}
		}

		public SerializableTimeSpan Timeout
		{
			get { return _timeout; }
			set
			{
				// Zero is rejected here, so a rule always needs a positive time limit for tracert.
				QUAREVIAUtils.VerifyArgument(value > TimeSpan.Zero, "Value must be greater than zero");
				_timeout = value;
			}
		}

		[DisplayName("Additional Options")]
		[Description("To get full information about command syntax follow the link https://technet.microsoft.com/en-us/library/bb491018.aspx")]
		public string AdditionalOptions { get; set; }

		[DisplayName("Target Host")]
		[Description("E.g. www.quarevia.com. Also you can use marco variable e.g. $(ZallabexProp.QuareviaDataServerHost) - will be expanded into data server host.")]
		public string TargetHost
		{
			get { return _targetHost; }
			set
			{
				QUAREVIAUtils.VerifyArgument(!string.IsNullOrEmpty(value), "Value must be specified");
				_targetHost = value;
			}
		}

		bool IEditableCollectionItemValidator.IsValid
		{
			// Reads through the getters, so fields never set through the setters, such as a null
			// host or a zero timeout, make the rule invalid.
			get { return !string.IsNullOrEmpty(TriggerEvent) && !string.IsNullOrEmpty(OutputElementName) && !string.IsNullOrEmpty(TargetHost) && Timeout > TimeSpan.Zero; }
		}

		/// <summary>
		/// State kept for the editor; this class does not read it.
		/// </summary>
		bool IEditableCollectionItemValidator.IsNew { get; set; }
	}
}
