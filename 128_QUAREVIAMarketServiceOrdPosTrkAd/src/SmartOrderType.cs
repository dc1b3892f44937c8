/*
 * Two order kinds, Regular and Bracket, fixed to the values 0 and 1.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal enum SmartOrderType {
        Regular=0,
        Bracket=1
    }
};
