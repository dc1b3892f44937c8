/*
 * Turns a position's OTE into a numeric value plus display text. The empty position yields null. A
 * missing OTE yields int.MinValue with the invalid-value text. Otherwise the value is formatted
 * with the position's currency decimal places.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using static QUAREVIA.Framework.Core.Utility.QUAREVIAUtils;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PositionManager
{
    internal sealed class OteConverter : IPositionDataConverter<OutputData<double>>
    {
        public OutputData<double> Create(PositionData positionData)
        {
            VerifyArgumentNotNull(positionData, nameof(positionData));
            if (PositionData.Empty.Equals(positionData))
            {
                return null;
            }

            if (!positionData.Ote.HasValue)
            {
                return new OutputData<double>(int.MinValue, Resource.InvalidValueText);
            }

            return new OutputData<double>(positionData.Ote.Value, CurrencyFormatter.Format(positionData.Ote.Value, positionData.CurrencyDecimalPlaces));
        }
    }
}
