/*
 * Represents one grid row tied to an order. A row with a null ParentRow is a top-level order row;
 * any other row is a child under that parent. Rows start collapsed, and the data source flips
 * IsCollapsed and refreshes CanHaveChildRows when it synchronizes.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller
{
    internal sealed class AlgoOrderMonitorRow : IAlgoOrderMonitorRow
    {
        #region Constructors

        public AlgoOrderMonitorRow(OrderId orderId, IAlgoOrderMonitorRow parentRow, bool canHaveChildRows)
        {
            OrderId = orderId;
            ParentRow = parentRow;
            IsCollapsed = true;
            CanHaveChildRows = canHaveChildRows;
        }

        #endregion

        #region Properties

        public OrderId OrderId { get; private set; }
        public IAlgoOrderMonitorRow ParentRow { get; private set; }
        public bool IsCollapsed { get; set; }
        public bool CanHaveChildRows
        {
            get { return _canHaveChildRows; }
            // Setting the current value does nothing, so when the constructor passes false no log
            // entry is made. Turning the flag on for a child row still stores true but logs an
            // error.
            internal set
            {
                if (_canHaveChildRows == value)
                {
                    return;
                }
                _canHaveChildRows = value;
                if (ParentRow != null && _canHaveChildRows)
                {
                    Log.Error("[AlgoOrderMonitorRow.ctor] Child row can't have child rows. OrderId: {0}", OrderId);
                }
            }
        }


        #endregion

        #region Data declatations

        private bool _canHaveChildRows;

        #endregion
    }
}
