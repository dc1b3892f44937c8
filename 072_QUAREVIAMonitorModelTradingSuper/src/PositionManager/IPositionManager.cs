using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PositionManager
{
    /// <summary>
    /// Position outputs (position, P&amp;L, average prices, working quantities) of the trading supervisor.
    /// </summary>
    internal interface IPositionManager : ITradingManager, IArchiveSerializable
    {
    }
}
