/*
 * Trade change direction; Undefined is 0 and the default value.
 */
namespace QUAREVIA.Monitor.Domain.Data
{
    public enum TradeChangeType
    {
        Undefined,
        Flat,
        Down,
        Up
    }
}
