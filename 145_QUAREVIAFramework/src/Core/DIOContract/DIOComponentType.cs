namespace QUAREVIA.Framework.Core.DIOContract
{
    using System.ComponentModel;

    /// <summary>
    /// Type of a component of the application that PAC files carry.
    /// </summary>
    public enum DIOComponentType
    {
        /// <summary>A page.</summary>
        [Description("Page")]
        Page,

        /// <summary>A page of the application's own kind.</summary>
        [Description("Page")]
        ZALLABEXPage,

        /// <summary>A color scheme.</summary>
        [Description("Scheme")]
        Scheme,

        /// <summary>A toolbar.</summary>
        [Description("Toolbar")]
        Toolbar,

        /// <summary>A user menu.</summary>
        [Description("User Menu")]
        UserMenu,

        /// <summary>An item of a user menu.</summary>
        [Description("User Menu Item")]
        UserMenuItem,

        /// <summary>A formula of the formula editor.</summary>
        [Description("Formula")]
        FuncEditor,

        /// <summary>User code.</summary>
        [Description("User Code")]
        UserCode,

        /// <summary>A trading system trigger.</summary>
        [Description("Trading System")]
        AeroqTrigger,

        /// <summary>Advisory options.</summary>
        [Description("Advisory Options")]
        AdvisoryOptions,

        /// <summary>A user file of the formula editor.</summary>
        [Description("User FEV File")]
        UserFEVFile,

        /// <summary>Event definitions.</summary>
        [Description("Events")]
        XCCSEvents
    }
}
