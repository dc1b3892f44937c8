/*
 * Maps one position data record to TObject; out variance lets derived-type converters stand in for
 * base-type ones.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PositionManager
{
    internal interface IPositionDataConverter<out TObject>
    {
        TObject Create(PositionData positionData);
    }
}
