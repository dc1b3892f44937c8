/*
 * Gives per-contract trading permissions, a switch that suppresses their verification, and an
 * event carrying the contract whose permissions changed.
 */
using System;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal interface ITradingEnablementsProvider
    {
        bool IsEnablementsVerificationSuppressed { get; set; }
        TradingPermissions GetTradingPermissions(string contract);
        event Action<string> TradingPermissionsChanged;
    }
}
