/*
 * Describes one grid column. The constructor copies an order entity id, two captions, a data type
 * and a sort flag into properties that only this class can set. It also takes Key from the id's
 * string form, so the column can be found by name in the table.
 */
using QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller
{
    internal sealed class AlgoOrderMonitorColumn : IAlgoOrderMonitorColumn
    {
        #region Constructors

        public AlgoOrderMonitorColumn(OrderEntityId orderEntityId, string longCaption, string shortCaption, OrderEntityDataType orderEntityDataType, bool isSortable)
        {
            OrderEntityId = orderEntityId;
            // The data source uses Key as the DataColumn name, and it skips entity ids that
            // already have a column, so each table column name stays unique.
            Key = orderEntityId.ToString();
            LongCaption = longCaption;
            ShortCaption = shortCaption;
            OrderEntityDataType = orderEntityDataType;
            IsSortable = isSortable;
        }

        #endregion

        #region Properties

        public string Key { get; private set; }

        public string LongCaption { get; private set; }

        public string ShortCaption { get; private set; }

        public bool IsSortable { get; private set; }

        public OrderEntityId OrderEntityId { get; private set; }
        public OrderEntityDataType OrderEntityDataType { get; private set; }


        #endregion
    }
}
