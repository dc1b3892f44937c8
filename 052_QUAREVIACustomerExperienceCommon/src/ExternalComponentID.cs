using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using System;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>Enum locates and identifies external collector components.</summary>
    [ SuppressMessage( "Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue" ) ]
    public enum ExternalComponentID
    {
        /// <summary>Identifies QUAREVIA IC Issue Reporter.</summary>
        ZallabexIssueReporter = 1,

		/// <summary>Manual crash dump parsers launched in the back-office by CE user.</summary>
		ManualCrashDumpParser = 2,

        /// <summary>Identifies Native iOS Crash Reporter.</summary>
        IosNativeCrashReporter = 3,

        /// <summary>Identifies Native iOS Feedback Reporter.</summary>
        IosNativeFeedbackReporter = 4,

        /// <summary>Identifies Native Android Crash Reporter.</summary>
        WpfeAndroidCrashReporter = 5,

        /// <summary>Identifies Native Android Feedback Reporter.</summary>
        WpfeAndroidFeedbackReporter = 6,

        /// <summary>Identifies external QUAREVIA IC Enablement usage collector.</summary>
        ZallabexEnablementUsageReporter = 7,

        /// <summary>Identifies XL|Trader Feedback Reporter.</summary>
        XLSTraderFeedbackReporter = 8
    }
}
