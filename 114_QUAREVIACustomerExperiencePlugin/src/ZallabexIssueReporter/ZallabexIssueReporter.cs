/*
 * Configuration for the ZALLABEX issue reporter external component. E-mail notifications are on by
 * default, and the default recipient list depends on Util.ProductionMode when the object is
 * created. Equality and text form are delegated to ObjectUtil, and the component class adds
 * nothing to its base.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.ZallabexIssueReporter
{
    [Serializable]
    public sealed class ZallabexIssueReporterConfiguration : ExternalComponentConfiguration
    {
        /// <summary>
        /// Element name reused by the preferences collector for its compressed binary data element.
        /// </summary>
        public const string BINARY_DATA_ELEMENT_NAME = "Binary Data";

        public const string CUSTOMER_MESSAGE_ELEMENT_NAME = "Customer Message";

        private bool _notificationEnabled = true;
        private string _notificationRecipients = Util.ProductionMode ? "support@reporting.example" : "testing@reporting.example";

        [DisplayName("Notification Enabled")]
        [Description("Indicates whether notifications by e-mail are enabled.")]
        [Category("Notification")]
        public bool NotificationEnabled
        {
            get { return _notificationEnabled; }
            set { _notificationEnabled = value; }
        }

        [DisplayName("Notification Recipients")]
        [Description("The list of notification e-mail recipients.")]
        [Category("Notification")]
        public string NotificationRecipients
        {
            get { return _notificationRecipients; }
            set { _notificationRecipients = value; }
        }

        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals", Justification = "Overrides Equals properly.")]
        public override bool Equals(object obj)
        {
            // An obj that is not this type is passed on as null.
            return ObjectUtil.AreEqual(this, obj as ZallabexIssueReporterConfiguration);
        }

        public override int GetHashCode()
        {
            // A constant hash keeps instances that ObjectUtil judges equal hashing alike, whatever
            // members it compares.
            return 0;
        }

        public override string ToString()
        {
            return ObjectUtil.ToString(this);
        }
    }

    [ComponentDescription(1, "ZALLABEX Issue Reporter", CommonConfigurationType = typeof(ZallabexIssueReporterConfiguration))]
    public sealed class ZallabexIssueReporterImpl : BaseExternalComponent
    {
    }
}
