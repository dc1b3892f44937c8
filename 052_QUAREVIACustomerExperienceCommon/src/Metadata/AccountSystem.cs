using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Utility;
using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>Account system</summary>
    public enum AccountSystem
    {
        /// <summary>QUAREVIA IC</summary>
        [Description("QUAREVIA IC")]
        ZALLABEX = 1,

        /// <summary>Computer Name</summary>
        [Description("Computer Name")]
        FQDN = 2,

        /// <summary>iOS Native</summary>
        [Description("iOS Native")]
        IosNative = 3,

        /// <summary>Wpfe Android</summary>
        [Description("Wpfe Android")]
        WpfeAndroid = 4,

        /// <summary>Rithmic Paper Trading</summary>
        [Description("Rithmic Paper Trading")]
        RithmicPaperTrading = 5
    }
}
