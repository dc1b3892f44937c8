/*
 * Builds display output for a position's OteProfitLost amount. The empty position yields null, and
 * a missing amount yields int.MinValue with the invalid-value text. A present amount keeps its
 * numeric value, with currency text from CurrencyFormatter using the position's decimal places.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using static QUAREVIA.Framework.Core.Utility.QUAREVIAUtils;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PositionManager
{
    internal sealed class OteProfitLossConverter : IPositionDataConverter<OutputData<double>>
    {
        public OutputData<double> Create(PositionData positionData)
        {
            VerifyArgumentNotNull(positionData, nameof(positionData));
            if (PositionData.Empty.Equals(positionData))
            {
                return null;
            }

            if (!positionData.OteProfitLost.HasValue)
            {
                return new OutputData<double>(int.MinValue, Resource.InvalidValueText);
            }

            return new OutputData<double>(positionData.OteProfitLost.Value, CurrencyFormatter.Format(positionData.OteProfitLost.Value, positionData.CurrencyDecimalPlaces));
        }
    }
}
