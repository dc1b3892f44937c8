/*
 * Holds a node's statistic and select callbacks; RefreshCount calls the statistic callback and
 * caches its result, which Statistic returns until the next refresh.
 */
using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
    internal class NodeHandler
    {
        private readonly CalculateStatisticDelegate _calculateStatisticDelegate;
        private readonly SelectDelegate _selectDelegate;
        private MessageStatistic _statistic;

        public NodeHandler(CalculateStatisticDelegate calculateStatisticDelegate, SelectDelegate selectDelegate)
        {
            _calculateStatisticDelegate = calculateStatisticDelegate;
            _selectDelegate = selectDelegate;
        }
        public void RefreshCount()
        {
            // With no callback the previous value, or the default before any refresh, stays in
            // place.
            if (_calculateStatisticDelegate != null)
            {
                _statistic = _calculateStatisticDelegate();
            }
        }
        public SelectDelegate SelectDelegate {get{return _selectDelegate;} }
        public MessageStatistic Statistic {get {return _statistic;} }
    }
}
