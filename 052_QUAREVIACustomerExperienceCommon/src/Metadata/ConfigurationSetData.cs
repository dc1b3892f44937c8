using System;
using System.ComponentModel;
using System.Xml.Serialization;
using QUAREVIA.CustomerExperience.Common.DataContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Represents the configuration settings set for the QUAREVIA
    /// Agent Setup Shell.
    /// </summary>
    [Serializable]
    public class ConfigurationSetData
    {
        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        public ConfigurationSetData()
        {
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ConfigurationSetData"/> class.
        /// </summary>
        public ConfigurationSetData(
            int id, string name, AgentOperationMode operationMode, 
            DayTimeFrameCollection schedule, BinaryDataUploadMode binaryDataUploadMode,
            int maxBinaryDataUploadSpeedKBps,
            bool useSpecifiedUploadModeOnly
            )
        {
            // The fields are assigned directly, so the Name and Schedule setter checks are skipped
            // here.
            _id = id;
            _name = name;
            _operationMode = operationMode;
            _schedule = schedule;
            BinaryDataUploadMode = binaryDataUploadMode;
            // This one goes through the property, so a non-positive speed throws even during
            // construction.
            MaxBinaryDataUploadSpeedKBps = maxBinaryDataUploadSpeedKBps;
            UseSpecifiedUploadModeOnly = useSpecifiedUploadModeOnly;
        }

        private int _id;
        private string _name;
        private AgentOperationMode _operationMode;
        /// <summary>
        /// A non-null empty default, so Schedule is never null for the parameterless constructor.
        /// </summary>
        private DayTimeFrameCollection _schedule = new DayTimeFrameCollection();
        /// <summary>
        /// Default upload speed is 64 KBps when it is not set.
        /// </summary>
        private int _maxBinaryDataUploadSpeedKBps = 64;
        private string _sendAgentIsOfflineAlertTo;

        /// <summary>
        /// ID of the PacConfigurationSet as it is in database
        /// </summary>
        [Browsable(false)]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the name of configuration set.
        /// </summary>
        [DisplayName("Agent PAC Name")]
        [Description("Name of the agent PAC.")]
        [Category("Basic Information")]
        public string Name
        {
            get { return _name; }
            set
            {
                // A null value is caught here before Length is read on the next line.
                QUAREVIAUtils.Verify(!string.IsNullOrEmpty(value), "cannot be empty.");
                // Names longer than 250 characters are rejected.
                QUAREVIAUtils.Verify(value.Length <= 250, "maximum length is 250.");
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets an operation mode of service.
        /// </summary>
        [DisplayName("Operation Mode")]
        [Description("Agent operation mode.")]
        [Category("Operation Time")]
        public AgentOperationMode OperationMode
        {
            get { return _operationMode; }
            set { _operationMode = value; }
        }

        ///<summary>
        /// Gets name of operation mode with friendly format.
        ///</summary>
        [DbIgnore]
        [Browsable(false)]
        public string OperationModeName
        {
            get { return _operationMode.GetEnumDescription(); }
        }

        /// <summary>
        /// Gets or sets time schedule of service operation.
        /// </summary>
        [DisplayName("Schedule")]
        [Description("Agent operation schedule. It is applicable if operation mode is set to 'By Schedule'. "
             + "Specify time frames separated by a semicolon in a 24-hour UTC format, e.g. '10:00-14:00; 15:00-19:00'")]
        [Category("Operation Time")]
        public DayTimeFrameCollection Schedule
        {
            get { return _schedule; }
            set
            {
                // Checked against the current operation mode, so the mode should be set before the
                // schedule; setting the mode later is not re-checked.
                if (_operationMode == AgentOperationMode.BySchedule)
                {
                    // With a null value this dereference throws before the null check below runs.
                    QUAREVIAUtils.Verify(!value.IsEmpty, "required when operation mode is set to '{0}'", _operationMode.GetEnumDescription());
                }
                // Rejects null in every mode and stores the value.
                _schedule = QUAREVIAUtils.EnsureArgumentNotNull(value);
            }
        }

        /// <summary>
        /// Gets or sets the mode used by CE Agent to transfer long binary data to
        /// the server.
        /// </summary>
        [DisplayName("Upload Mode")]
        [Description("Mode used by CE Agent to transfer long binary data to CE Center.")]
        [Category("Binary Data Upload")]
        public BinaryDataUploadMode BinaryDataUploadMode
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the value indicating whether CE Agent will use only data upload
        /// mode selected by user, or it will use preferred data upload mode.
        /// </summary>
        [DisplayName("Use Specified Upload Mode Only")]
        [Category("Binary Data Upload")]
        [Description("When set CE Agent will use only data upload mode specified in configuration. " +
            "Otherwise CE Agent will use prefferred upload mode.")]
        public bool UseSpecifiedUploadModeOnly
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the maximum upload speed of uploading
        /// binary data.
        /// </summary>
        [DisplayName("Maximum upload speed (KBps)")]
        [Description("Maximum binary data upload speed in kilobytes per second. This parameter has " +
            "effect only if Upload Mode is set to 'CeFTS'.")]
        [Category("Binary Data Upload")]
        public int MaxBinaryDataUploadSpeedKBps
        {
            get 
            {
                return _maxBinaryDataUploadSpeedKBps;
            }
            set
            {
                // Zero and negative speeds throw.
                QUAREVIAUtils.Verify(value > 0, "Maximum upload speed must be positive.");
                _maxBinaryDataUploadSpeedKBps = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Send Alert about agent is not active option
        /// is selected.
        /// </summary>
        [DisplayName("Offline Alerts Enabled")]
        [Description("Indicates whether agent offline alerts are enabled.")]
        [Category("Agent Monitoring")]
        public bool SendAgentIsOfflineAlertEnabled
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the recipient of an agent is offline alert.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// The value is null or empty string ("") while offline alerts are enabled. 
        /// </exception>
        [DisplayName("Alert e-mail(s)")]
        [Description("E-mail address(es) where alerts are sent. Use ';' separator for multiple addresses.")]
        [Category("Agent Monitoring")]
        public string SendAgentIsOfflineAlertTo
        {
            get { return _sendAgentIsOfflineAlertTo; }
            set
            {
                // Depends on the order of assignment: if alerts are enabled after this value is
                // set, an empty recipient is not caught.
                if (SendAgentIsOfflineAlertEnabled)
                {
                    QUAREVIAUtils.Verify(!string.IsNullOrEmpty(value), "required when offline alerts is enabled.");
                }
                _sendAgentIsOfflineAlertTo = value;
            }
        }

        /// <summary>
        /// Gets or sets the threshold to wait without activity reported
        /// before to send an alert.
        /// </summary>
        [DisplayName("No Activity Threshold")]
        [Description("If no agent activities are reported for this time, an alert is sent to the configured e-mail address(es).")]
        [Category("Agent Monitoring")]
        public TimeSpan SendAgentIsOfflineAlertNoActivityThreshold
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the interval to suppress duplicating alerts.
        /// </summary>
        [DisplayName("Suppress Alert Duplicates Interval")]
        [Description("Alert duplicates are suppressed within this time interval.")]
        [Category("Agent Monitoring")]
        public TimeSpan SendAgentIsOfflineAlertSuppressDuplicateInterval
        {
            get;
            set;
        }

        ///<summary>
        ///Returns a <see cref="System.String"/> that represents this instance.
        ///</summary>
        ///<returns>
        /// A <see cref="System.String"/> that represents this instance.
        ///</returns>
        public override string ToString()
        {
            return string.Format("CS[ID:{0};Name:{1}]", ID, Name);
        }

        ///<summary>
        /// See <see cref="System.Object.GetHashCode" />.
        ///</summary>
        ///<returns>
        /// <inheritdoc cref="System.Object.GetHashCode" />
        ///</returns>
        public override int GetHashCode()
        {
            // Hashes on ID alone; instances that are equal share an ID, so this agrees with
            // Equals.
            return _id;
        }

        ///<summary>
        /// See <see cref="System.Object.Equals(object)" />.
        ///</summary>
        ///<param name="obj">
        /// <inheritdoc cref="System.Object.Equals(object)" />
        ///</param>
        ///<returns>
        /// <inheritdoc cref="System.Object.Equals(object)" />
        ///</returns>
        public override bool Equals(object obj)
        {
            ConfigurationSetData that = obj as ConfigurationSetData;
            if (that == null) return false;

            // Compares ID, name, modes and schedule text; upload speed and the alert settings are
            // not part of equality.
            return _id == that._id &&
                UseSpecifiedUploadModeOnly == that.UseSpecifiedUploadModeOnly &&
                BinaryDataUploadMode == that.BinaryDataUploadMode &&
                _name == that._name &&
                _operationMode == that._operationMode &&
                Convert.ToString(_schedule) == Convert.ToString(that._schedule);
        }

        /// <summary>
        /// Gets the ID used for a new object created by the end user (not bound to
        /// an object in the database.
        /// </summary>
        public static readonly int DefaultID = -1;
    }
}
