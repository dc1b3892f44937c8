/*
 * Holds the state of one grid cell bound to an order value output: whether it is subscribed, its
 * last formatted text, and whether that text changed. The non-generic base runs the output's
 * lifecycle. Callers Subscribe, then call Refresh to pull the latest text and read Text and
 * HasNewData, and call Unsubscribe to stop and blank the text. The generic layer adds the row and
 * column placement. It sends CompareTo through the shared comparison manager, which settles parent
 * and child order before it calls a subclass's Compare for the plain value comparison.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller
{
    internal abstract class AlgoOrderMonitorCellBase<T> : AlgoOrderMonitorCellBase, IComparable, IComparable<AlgoOrderMonitorCellBase<T>>
    {
        private readonly IOrderValueOutput<T> _output;
        private readonly AlgoOrderMonitorCellComparisonManager _cellComparisonManager;

        /// <summary>
        /// Value-only comparison against a cell of the same column; the comparison manager calls it
        /// and adds the row-hierarchy rules around it.
        /// </summary>
        public abstract int Compare(AlgoOrderMonitorCellBase<T> other);

        protected AlgoOrderMonitorCellBase(IOrderValueOutput<T> output, AlgoOrderMonitorRow row, AlgoOrderMonitorColumn column,
            AlgoOrderMonitorCellComparisonManager cellComparisonManager)
            : base(output)
        {
            _output = output;
            Row = row;
            Column = column;
            _cellComparisonManager = cellComparisonManager;
        }

        /// <summary>
        /// Goes through the manager rather than Compare directly, so child rows stay grouped under
        /// their parent when sorting.
        /// </summary>
        public int CompareTo(AlgoOrderMonitorCellBase<T> other)
        {
            return _cellComparisonManager.Compare(this, other);
        }

        /// <summary>
        /// Entry point for non-generic sorting code; a foreign type becomes null through the as
        /// cast before it reaches the generic overload.
        /// </summary>
        public int CompareTo(object obj)
        {
            var genericCell = obj as AlgoOrderMonitorCellBase<T>;

            return CompareTo(genericCell);
        }

        public AlgoOrderMonitorRow Row { get; private set; }

        public AlgoOrderMonitorColumn Column { get; private set; }

        public override string ToString()
        {
            return Text;
        }

        protected T GetValue()
        {
            return _output.GetValue();
        }
    }
    
    internal abstract class AlgoOrderMonitorCellBase: IAlgoOrderMonitorCell
    {
        /// <summary>
        /// Null until the first Refresh or Unsubscribe, so Text returns null for a cell that has
        /// never been refreshed.
        /// </summary>
        private string _lastFormattedValue;
        private readonly IOrderValueOutput _output;

        protected AlgoOrderMonitorCellBase(IOrderValueOutput output)
        {
            _output = output;
            HasNewData = false;
            IsSubscribed = false;
        }

        #region IAlgoOrderMonitorCell Members

        public bool IsSubscribed { get; private set; }

        /// <summary>
        /// True only while the output reports Pending.
        /// </summary>
        public bool IsDataRequestInProgress
        {
            get { return _output.State == ValueRequestState.Pending; }
        }

        /// <summary>
        /// Does nothing while unsubscribed, so Text and HasNewData keep their last values.
        /// </summary>
        public void Refresh()
        {
            if (!IsSubscribed)
            {
                return;
            }

            updateLastOutputValue();
        }

        /// <summary>
        /// A repeated call only logs a warning, so the output is subscribed at most once per cell.
        /// </summary>
        public void Subscribe()
        {
            if (IsSubscribed)
            {
                Log.Warn("[AlgoOrderMonitorCellBase.Subscribe] Cell is already subscribed.");

                return;
            }

            _output.Subscribe();
            IsSubscribed = true;
        }

        public void Unsubscribe()
        {
            if (!IsSubscribed)
            {
                Log.Warn("[AlgoOrderMonitorCellBase.Unsubscribe] Cell is already unsubscribed.");

                return;
            }

            _output.Unsubscribe();
            // Blanking the text means the next Refresh after resubscribing compares against an
            // empty string, and stale text is not shown meanwhile.
            _lastFormattedValue = string.Empty;
            IsSubscribed = false;
        }

        public string Text
        {
            get { return _lastFormattedValue; }
        }

        /// <summary>
        /// Refresh overwrites this value on each call, and the public setter also lets consumers
        /// clear it after handling a change.
        /// </summary>
        public bool HasNewData { get; set; }

        #endregion IAlgoOrderMonitorCell Members

        private void updateLastOutputValue()
        {
            // Only a Received state yields text; Pending or any other state shows an empty string.
            var lastFormattedValue = _output.State == ValueRequestState.Received ? _output.GetFormattedValue() : string.Empty;
            // For example, a value that goes from "" to "10.5" sets true, and a second Refresh
            // that still gives "10.5" sets false.
            HasNewData = !Equals(_lastFormattedValue, lastFormattedValue);
            _lastFormattedValue = lastFormattedValue;
        }
    }
}
