namespace QUAREVIA.Framework.Service.EnablementsContract
{
    using System;

    /// <summary>
    /// Alert features the user is enabled for. Viewing and price alerts need no server flag;
    /// phone/e-mail delivery goes with study alerts and FX price triggers with condition alerts,
    /// so each pair shares one value.
    /// </summary>
    [Flags]
    public enum AlertEnablements
    {
        /// <summary>No alert feature.</summary>
        None = 0,

        /// <summary>Alerts can be viewed.</summary>
        GlobalCanView = 1,

        /// <summary>Price alerts (same as <see cref="GlobalCanView"/>).</summary>
        PriceAlerts = GlobalCanView,

        /// <summary>Price alerts (same as <see cref="GlobalCanView"/>).</summary>
        Price = GlobalCanView,

        /// <summary>Alerts by phone and e-mail.</summary>
        GlobalPhoneAndEmail = 2,

        /// <summary>Study alerts (same as <see cref="GlobalPhoneAndEmail"/>).</summary>
        StudyAlerts = GlobalPhoneAndEmail,

        /// <summary>Study alerts (same as <see cref="GlobalPhoneAndEmail"/>).</summary>
        Study = GlobalPhoneAndEmail,

        /// <summary>FX price triggers.</summary>
        FxPriceTrigger = 4,

        /// <summary>Condition alerts (same as <see cref="FxPriceTrigger"/>).</summary>
        ConditionAlerts = FxPriceTrigger,

        /// <summary>Condition alerts (same as <see cref="FxPriceTrigger"/>).</summary>
        Condition = FxPriceTrigger
    }
}
