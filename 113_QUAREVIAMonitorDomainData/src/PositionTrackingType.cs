/*
 * Position tracking kinds; Net is 0, so it is the default.
 */
namespace QUAREVIA.Monitor.Domain.Data
{
    public enum PositionTrackingType
    {
        Net,
        Implied,
        Explicit
    }
}
