/*
 * Serves as the entry point for a spread matrix. It lists commodity symbols and the contracts for
 * each commodity key, and hands out trading entities for outrights and spreads. It also supplies a
 * trade routing object and builds descriptions and spread expressions. IsDataInRequest and its
 * event mark pending data, and the model must be disposed.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public interface ISpreadMatrixModel : IDisposable
    {
        TradingPermissions SyntheticTradingPermissions { get; }
        ISpreadExpressionInfo SpreadExpressionInfo { get; }
        string[] CommoditySymbols { get; }

        string GetCommodityDisplay(string commodity);
        IDictionary<string, IList<IContractInfo>> Contracts { get; }

        PositionTrackingType PositionTrackingType { get; }
        OpenCloseType OpenCloseType { get; }

        event EventHandler TradingPermissionsChanged;
        bool IsDataInRequest { get; }
        event EventHandler<EventArgs> IsDataInRequestChanged;

        ITradingEntity GetOutright(IContractInfo contract);
        ITradingEntity GetSpread(SpreadIdentity spreadIdentity);

        ITradeRouting GetTradeRouting();

        /// <summary>
        /// descriptionType picks the text form, and params lets any number of leg contracts be
        /// passed.
        /// </summary>
        bool CreateDescription(out string description, InstrumentDescriptionType descriptionType, params IContractInfo[] spreadLegs);
        string ConstructSpreadExpression(double[] ratio);

        int GetContractsCount(string commodity);
    }
}
