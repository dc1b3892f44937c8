/*
 * Placeholder cell whose text is always empty and which never reports new data; it holds no
 * output, row or subscription.
 */
using QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller
{
    internal sealed class AlgoOrderMonitorEmptyCell : IAlgoOrderMonitorCell
    {

        public string Text
        {
            get { return string.Empty; }
        }

        public bool HasNewData
        {
            get { return false; }
        }
    }
}
