/*
 * Preferences for one contract and account pair, as returned by
 * ITradingPreferencesProvider.GetContractAccountTradingPreferences: fill notices, default order
 * actions, order sizes and order options. Most members are read-only. The preferred stop and limit
 * action order type, execution instruction, generic order type id and allowed flags also have
 * setters, as do the duration policy, order mode, bracket flag, speculation type and fill effect.
 * Apply is the only method.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IContractAccountTradingPreferences
    {
        bool NotifyOnOrderFill { get; }
        bool NotifyOnPartialFill { get; }
        bool NotifyChangeBackgroundOnOrderFill { get; }
        /// <summary>
        /// Method and seconds come in pairs, one pair for full fills and one for partial fills, and
        /// each pair sits behind its own bool switch.
        /// </summary>
        ChangeBackgroundNotifyMethod NotifyChangeBackgroundOnOrderFillMethod { get; }
        int NotifyChangeBackgroundOnOrderFillSeconds { get; }
        bool NotifyChangeBackgroundOnOrderPartialFill { get; }
        ChangeBackgroundNotifyMethod NotifyChangeBackgroundOnOrderPartialFillMethod { get; }
        int NotifyChangeBackgroundOnOrderPartialFillSeconds { get; }
        StopAction PreferredStopAction { get; }

        int TickOffset { get; }
        int LimitTickRange { get; }

        LimitAction PreferredLimitAction { get; }

        OrderType PreferredStopActionOrderType { get; set; }

        /// <summary>
        /// ExecuteInstructions is a [Flags] enum, so this can hold a combination such as Aon |
        /// Iceberg, not only a single value.
        /// </summary>
        ExecuteInstructions PreferredStopActionExecutionInstruction { get; set; }

        int PreferredStopActionGenericOrderTypeId { get; set; }

        bool IsTrailingStopOrderAllowed { get; set; }

        bool IsQuantityTriggeredStopOrderAllowed { get; set; }

        OrderType PreferredLimitActionOrderType { get; set; }

        ExecuteInstructions PreferredLimitActionExecutionInstruction { get; set; }

        int PreferredLimitActionGenericOrderTypeId { get; set; }

        bool IsTrailingLimitOrderAllowed { get; set; }

        /// <summary>
        /// The market action has only getters, unlike the stop and limit actions above it.
        /// </summary>
        OrderType PreferredMarketActionOrderType { get; }
        ExecuteInstructions PreferredMarketActionExecutionInstruction { get; }
        int PreferredMarketActionGenericOrderTypeId { get; }

        int StopsSuppressedByLimitsRange { get; }
        decimal DefaultOrderQuantity { get; }
        IList<decimal> CustomOrderQuantities { get; }
        decimal SecondDefaultOrderQuantity { get; }
        decimal IcebergVisibleOrderSize { get; }
        bool ResetOrderSizeOnOrderPlace { get; }
        bool ResetOrderSizeOnTimeout { get; }
        int ResetOrderSizeTimeout { get; }
        string DefaultLocateID { get; }

        OrderDurationAndFillPolicy PreferredOrderDurationAndFillPolicy { get; set; }
        OrderMode PreferredOrderMode { get; set; }
        bool IsBracketModeAllowed { get; set; }

        OrderSpeculationType OrderSpeculationType { get; set; }
        OrderFillEffect OrderFillEffect { get; set; }

        void Apply();
    }
}
