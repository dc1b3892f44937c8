/*
 * Builds the column metadata for an order view: a fixed set of order and transaction-cost columns
 * made once in the constructor, plus one column for each transaction-cost metric read from a
 * subscription to the metric list provider of the adapter passed in. Start subscribes and runs a
 * rebuild. Each rebuild merges the fixed map with newly made metric columns into Columns, refills
 * OrderEntityData with every column's names, records each metric column's metric type for
 * GetTcaMetricType, and raises ColumnsChanged. Rebuilds run on Start, when the subscription
 * reaches InSync, and on each new metric list. Stop detaches the handlers and releases the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Collections.Generic;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data.Orders;
using QUAREVIA.Market.Service.ColumnManager.Properties;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.ColumnManager.MetaData
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    /// Serves both as a column provider and as the source of per-column order entity names and
    /// metric types; until Start has run once, Columns stays null.
    /// </summary>
    internal sealed class OrderColumnProvider : IColumnProvider, IOrderEntityMetadataProvider
    {
        public OrderColumnProvider(IOrdPosTrkAdapter ordPosTrkAdapter)
        {
            // Only the provider is kept here; no subscription exists until Start calls Subscribe.
            _tcaMetricListProvider = ordPosTrkAdapter.TcaMetricListProvider;

            // Int32.MinValue as the ordinal places the all-categories entry before the order (0)
            // and transaction cost (1) categories when categories are sorted by ordinal.
            var allCategoriesCategory = new ColumnCategory(ColumnCategoryType.AllCategories, Int32.MinValue, Resources.AllCategoriesSourceItemName);
            var orderCategory = new ColumnCategory(ColumnCategoryType.OrderCategory, 0, "Order");
            var transactionCostCategory = new ColumnCategory(ColumnCategoryType.OrderTransactionCostCategory, 1, "Transaction Cost");
            // These three categories are fixed for the provider's lifetime; the metric category
            // made in updateColumns has ordinal 2.
            Categories = new[] {allCategoriesCategory, orderCategory, transactionCostCategory };

            // Each column takes the next ordinal in declaration order, so the 38 fixed columns get
            // 0 through 37 and their order here is their display order; inserting a column shifts
            // the ordinal of every column after it.
            int ordinal = 0;
            // Each column gets a type id from its order entity type, its categories, its ordinal
            // and five text values; the third through fifth values of the later columns spell out
            // the abbreviation given in the first two.
            var gatewayOrderId = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.GatewayOrderId),
                new[] { orderCategory }, ordinal++, "ID", "ID", "ID", "ID", "id");
            var symbol = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.Symbol),
                new[] { orderCategory }, ordinal++, "Symbol", "Symbol", "Symbol", "Symbol", "symbol");
            var fcm = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.Fcm),
                new[] { orderCategory }, ordinal++, "FCM", "FCM", "FCM", "FCM", "fcm");
            var account = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.Account),
                new[] { orderCategory }, ordinal++, "Account", "Account", "Account", "Account", "account");
            var side = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.Side),
                new[] { orderCategory }, ordinal++, "Side", "Side", "Side", "Side", "side");
            var type = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.Type),
                new[] { orderCategory }, ordinal++, "Type", "Type", "Type", "Type", "type");
            var size = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.Size),
                new[] { orderCategory }, ordinal++, "Size", "Size", "Size", "Size", "size");
            var remainingSize = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.RemainingSize),
                new[] { orderCategory }, ordinal++, "Working", "Working", "Working", "Working", "working");
            var status = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.Status),
                new[] { orderCategory }, ordinal++, "State", "State", "State", "State", "state");
            var duration = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.Duration),
                new[] { orderCategory }, ordinal++, "Duration", "Duration", "Duration", "Duration", "duration");
            var placeTime = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.PlaceTime),
                new[] { orderCategory }, ordinal++, "PlaceTime", "PlaceTime", "Place Time", "Place Time", "place time");
            var lastFillTime = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.LastFillTime),
                new[] { orderCategory }, ordinal++, "LastFillTime", "LastFillTime", "Last Fill Time", "Last Fill Time", "last till time");
            var algo = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.AlgoStrategy),
                new[] { orderCategory }, ordinal++, "Algo", "Algo", "Algo Strategy", "Algo Strategy", "algo strategy name");
            var hedge = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.SpeculationType),
                new[] { orderCategory }, ordinal++, "Hedge", "Hedge", "Hedge Type", "Hedge Type", "order speculation hedge type");
            var fillEffect = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.FillEffect),
                new[] { orderCategory }, ordinal++, "Open/Close", "O/C", "Open/Close", "Open/Close", "order fill effect open close");
            // From here on the fixed columns belong to the transaction cost category instead of
            // the order category.
            var fills = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.OrderFills),
                new[] { transactionCostCategory }, ordinal++, "Fills", "Fills", "Order Fills", "Order Fills", "order fills");
            var fillsQty = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.OrderFillQty),
                new[] { transactionCostCategory }, ordinal++, "FillQty", "FillQty", "Order Fill Quantity", "Order Fill Quantity", "order fill quantity");
            var aggrFillsQty = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.AggressiveFillQty),
                new[] { transactionCostCategory }, ordinal++, "AggrFillQty", "AggrFillQty", "Aggressive Fill Quantity", "Aggressive Fill Quantity", "aggressive fill quantity");
            var passiveFillsQty = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.PassiveFillQty),
                new[] { transactionCostCategory }, ordinal++, "PassFillQty", "PassFillQty", "Passive Fill Quantity", "Passive Fill Quantity", "passive fills quantity");
            var avgFillPx = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.OrderAverageFillPrice),
                new[] { transactionCostCategory }, ordinal++, "AvgFillPx", "AvgFillPx", "Average Fill Price", "Average Fill Price", "avgfillpx average fill price");
            var fracDailyVolume = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.OrderFracOfDailyVolume),
                new[] { transactionCostCategory }, ordinal++, "FracDV", "FracDV", "Fraction Of Daily Volume", "Fraction Of Daily Volume", "fracdv fraction of daily volume");

            var arrivalAskPx = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaArrivalAskPx),
                new[] { transactionCostCategory }, ordinal++, "ArvAskPx", "ArvAskPx", "Arrival Ask Price", "Arrival Ask Price", "arvaskpx arrival ask price");
            var arrivalBidPx = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaArrivalBidPx),
                new[] { transactionCostCategory }, ordinal++, "ArvBidPx", "ArvBidPx", "Arrival Bid Price", "Arrival Bid Price", "arvbidpx arrival bid price");
            var arrivalMidPx = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaArrivalMidPx),
                new[] { transactionCostCategory }, ordinal++, "ArvMidPx", "ArvMidPx", "Arrival Mid Price", "Arrival Mid Price", "arvmidpx arrival mid price");
            var terminalAskPx = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaTerminalAskPx),
                new[] { transactionCostCategory }, ordinal++, "TrmAskPx", "TrmAskPx", "Terminal Ask Price", "Terminal Ask Price", "trmaskpx terminal ask price");
            var terminalBidPx = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaTerminalBidPx),
                new[] { transactionCostCategory }, ordinal++, "TrmBidPx", "TrmBidPx", "Terminal Bid Price", "Terminal Bid Price", "trmbidpx terminal bid price");
            var terminalMidPx = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaTerminalMidPx),
                new[] { transactionCostCategory }, ordinal++, "TrmMidPx", "TrmMidPx", "Terminal Mid Price", "Terminal Mid Price", "trmmidpx terminal mid price");
            var midRetBps = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaMidRetBps),
                new[] { transactionCostCategory }, ordinal++, "MidRetBps", "MidRetBps", "Interval Return In Bps", "Interval Return In Bps", "midretbps interval return in bps");
            var spdBps = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaSpreadBps),
                new[] { transactionCostCategory }, ordinal++, "SpdBps", "SpdBps", "Interval Spread In Bps", "Interval Spread In Bps", "spdbps interval spread in bps");
            var spdCurr = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaSpreadCurr),
                new[] { transactionCostCategory }, ordinal++, "SpdCurr", "SpdCurr", "Interval Spread In Currency", "Interval Spread In Currency", "spdcurr interval spread in currency");
            var intVlm = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaIntervalVol),
                new[] { transactionCostCategory }, ordinal++, "IntVlm", "IntVlm", "Interval Volume", "Interval Volume", "intvlm interval volume");
            var intVWAP = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaIntervalVwap),
                new[] { transactionCostCategory }, ordinal++, "IntVWAP", "IntVWAP", "Interval VWAP", "Interval VWAP", "intvwap interval vwap");
            var intVlmLmt = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaIntervalVolInLimit),
                new[] { transactionCostCategory }, ordinal++, "IntVlmLmt", "IntVlmLmt", "Interval Volume In Limit", "Interval Volume In Limit", "intvlmlmt interval volume in limit");
            var intVWAPLmt = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaIntervalVwapInLimit),
                new[] { transactionCostCategory }, ordinal++, "IntVWAPLmt", "IntVWAPLmt", "Interval VWAP In Limit", "Interval VWAP In Limit", "intvwaplmt interval vwap in limit");
            var intTWAP = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaIntervalTwap),
                new[] { transactionCostCategory }, ordinal++, "IntTWAP", "IntTWAP", "Interval TWAP", "Interval TWAP", "inttwap interval twap");
            var pcpRate = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaParticipationRate),
                new[] { transactionCostCategory }, ordinal++, "PcpRate", "PcpRate", "Participation Rate", "Participation Rate", "pcprate participation rate");
            var arrMidSlp = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaArrivalMidSlipBps),
                new[] { transactionCostCategory }, ordinal++, "ArrMidSlpBps", "ArrMidSlpBps", "Arrival Mid Slip In Bps", "Arrival Mid Slip In Bps", "arrmidslpbps arrival mid slip in bps");
            var vWAPSlpd = new Column(ColumnTypeId.CreateOrderColumnId(OrderEntityType.TcaVwapSlipBps),
                new[] { transactionCostCategory }, ordinal++, "VWAPSlipBps", "VWAPSlipBps", "VWAP Slip In Bps", "VWAP Slip In Bps", "vwapslipbps vwap slip in bps");
            // Keyed by type id so lookups and the merge in updateColumns work by id. The count of
            // this map (38) is also the first ordinal handed to metric columns, so each fixed
            // column must be listed here exactly once; a repeated key would make the initializer
            // throw.
            _staticColumnsMap = new Dictionary<ColumnTypeId, Column>
            {
                { gatewayOrderId.TypeId, gatewayOrderId },
                { symbol.TypeId, symbol },
                { fcm.TypeId, fcm },
                { account.TypeId, account },
                { side.TypeId, side },
                { type.TypeId, type },
                { size.TypeId, size },
                { remainingSize.TypeId, remainingSize },
                { status.TypeId, status },
                { duration.TypeId, duration },
                { placeTime.TypeId, placeTime },
                { lastFillTime.TypeId, lastFillTime },
                { algo.TypeId, algo },
                { hedge.TypeId, hedge },
                { fillEffect.TypeId, fillEffect },
                { fills.TypeId, fills },
                { fillsQty.TypeId, fillsQty },
                { aggrFillsQty.TypeId, aggrFillsQty },
                { passiveFillsQty.TypeId, passiveFillsQty },
                { avgFillPx.TypeId, avgFillPx },
                { fracDailyVolume.TypeId, fracDailyVolume },
                { arrivalAskPx.TypeId, arrivalAskPx},
                { arrivalBidPx.TypeId, arrivalBidPx },
                { arrivalMidPx.TypeId, arrivalMidPx },
                { terminalAskPx.TypeId, terminalAskPx },
                { terminalBidPx.TypeId, terminalBidPx },
                { terminalMidPx.TypeId, terminalMidPx },
                { midRetBps.TypeId, midRetBps },
                { spdBps.TypeId, spdBps },
                { spdCurr.TypeId, spdCurr },
                { intVlm.TypeId, intVlm },
                { intVWAP.TypeId, intVWAP },
                { intVlmLmt.TypeId, intVlmLmt },
                { intVWAPLmt.TypeId, intVWAPLmt },
                { intTWAP.TypeId, intTWAP },
                { pcpRate.TypeId, pcpRate },
                { arrMidSlp.TypeId, arrMidSlp },
                { vWAPSlpd.TypeId, vWAPSlpd }
            };

            // Filled only in updateColumns, so it holds no entries until the first rebuild.
            _tcaMetricTypeMap = new Dictionary<ColumnTypeId, TcaMetricType>();

            // This instance is created once and later cleared and refilled in place, so a caller
            // holding the reference sees each rebuild's contents.
            OrderEntityData = new Dictionary<ColumnTypeId, RawColumnData>();
        }

        /// <summary>
        /// Must be called before Columns or AreColumnsReady give useful answers; calling it again
        /// without Stop would subscribe a second time and replace the stored observer.
        /// </summary>
        public void Start()
        {
            _tcaMetricListObserver = _tcaMetricListProvider.Subscribe();

            // The state handler is attached only while the list is not yet in sync; once attached
            // it stays attached until Stop, so every later return to InSync also triggers a
            // rebuild.
            if (_tcaMetricListObserver.GetState().Status != ObserverStatus.InSync)
            {
                _tcaMetricListObserver.StateChanged += onTcaMetricListObserverStateChanged;
            }

            // Fires on every new metric list, whether or not the state handler was attached.
            _tcaMetricListObserver.LastChanged += onTcaMetricListObserverLastChanged;

            // Runs a rebuild at once so Columns is set even when the list is not yet in sync; in
            // that case it holds only the 38 fixed columns.
            updateColumns();
        }

        /// <summary>
        /// Safe to call more than once or before Start, because the null check skips the work when
        /// no subscription exists. Setting the field to null also makes AreColumnsReady return
        /// false.
        /// </summary>
        public void Stop()
        {
            if (_tcaMetricListObserver != null)
            {
                _tcaMetricListObserver.StateChanged -= onTcaMetricListObserverStateChanged;
                _tcaMetricListObserver.LastChanged -= onTcaMetricListObserverLastChanged;
                // Handlers are removed first so no rebuild runs against an observer that has been
                // released.
                _tcaMetricListObserver.Release();
                _tcaMetricListObserver = null;
            }
        }

        public string Name
        {
            get { return Resources.AlgoOrderMonitorViewName; }
        }

        public IDictionary<ColumnTypeId, Column> Columns { get; private set; }
        public IEnumerable<ColumnCategory> Categories { get; private set; }

        /// <summary>
        /// Always true, so IsMetaDataReadyChanged is never raised by this class.
        /// </summary>
        public bool IsMetaDataReady
        {
            get { return true; }
        }

        public event EventHandler<EventArgs> IsMetaDataReadyChanged;

        public event EventHandler<EventArgs> ColumnsChanged;

        /// <summary>
        /// True only between Start and Stop while the metric list subscription reports InSync;
        /// IsMetaDataReady is true regardless.
        /// </summary>
        public bool AreColumnsReady
        {
            get { return _tcaMetricListObserver != null && _tcaMetricListObserver.GetState().Status == ObserverStatus.InSync; }
        }

        /// <summary>
        /// Returns the metric type recorded for a metric column in the latest rebuild.
        /// </summary>
        public TcaMetricType GetTcaMetricType(ColumnTypeId columnTypeId)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(columnTypeId, "columnTypeId");
            // Rejects ids of other column kinds before the key is read as an order entity type.
            QUAREVIAUtils.VerifyArgument(columnTypeId.ColumnType == ColumnType.OrderColumn,
                "Column type id is not associated with order column.");

            var orderEntityType = columnTypeId.GetColumnKey<OrderEntityType>();
            // Fixed columns have no entry in the metric type map, so they are rejected here with a
            // clear message instead of failing at the lookup.
            QUAREVIAUtils.Verify(!orderEntityType.IsStatic, "Tca metric type is not available for static order columns. Order entity type: {0}.", orderEntityType);
            // The indexer throws KeyNotFoundException for an id that is not a metric column of the
            // current list, for example one from a metric removed since the last rebuild.
            return _tcaMetricTypeMap[columnTypeId];
        }

        public IDictionary<ColumnTypeId, RawColumnData> OrderEntityData { get; private set; }

        /// <summary>
        /// Rebuilds only when the observer is InSync again; other state changes leave the current
        /// columns in place.
        /// </summary>
        private void onTcaMetricListObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            if (_tcaMetricListObserver.GetState().Status == ObserverStatus.InSync)
            {
                updateColumns();
            }
        }

        /// <summary>
        /// The event's data is not used; updateColumns reads the current list from the observer
        /// itself.
        /// </summary>
        private void onTcaMetricListObserverLastChanged(object sender, DataEventArgs<IEnumerable<TcaMetric>> e)
        {
            updateColumns();
        }

        /// <summary>
        /// Rebuilds Columns, the metric type map and OrderEntityData from scratch. Nothing is
        /// updated incrementally, so a metric dropped from the list loses its column and its type
        /// entry.
        /// </summary>
        private void updateColumns()
        {
            var tcaMetricCategory = new ColumnCategory(ColumnCategoryType.OrderTransactionCostMetricCategory, 2, "Transaction Cost Metric");
            // Metric column ordinals continue after the fixed ones. With 38 fixed columns and
            // three metrics A, B, C in that order, they get 38, 39 and 40.
            var ordinal = _staticColumnsMap.Count;
            var tcaMetricColumnsMap = new Dictionary<ColumnTypeId, Column>();
            // Cleared before the loop so entries from metrics in the previous list do not remain.
            _tcaMetricTypeMap.Clear();
            // While the list is not in sync, an empty list is used instead of reading the
            // observer's last value, so only fixed columns are published.
            var tcaMetrics = _tcaMetricListObserver.GetState().Status != ObserverStatus.InSync
                ? new List<TcaMetric>()
                : _tcaMetricListObserver.GetLast();
            foreach (var tcaMetric in tcaMetrics)
            {
                // The metric name is both the key for the type id and all five text values of the
                // column.
                var tcaMetricColumn = new Column(ColumnTypeId.CreateOrderColumnId(tcaMetric.MetricName),
                    new[] { tcaMetricCategory }, ordinal++,
                    tcaMetric.MetricName, tcaMetric.MetricName, tcaMetric.MetricName, tcaMetric.MetricName, tcaMetric.MetricName);
                // Dictionary.Add throws if two metrics yield equal type ids, which ends the
                // rebuild before Columns is replaced.
                tcaMetricColumnsMap.Add(tcaMetricColumn.TypeId, tcaMetricColumn);
                _tcaMetricTypeMap.Add(tcaMetricColumn.TypeId, tcaMetric.MetricType);
            }
            // Union compares key/value pairs, so a metric id equal to a fixed id but with a
            // different Column would survive as a second pair and make ToDictionary throw; metric
            // ids must therefore not collide with fixed ids. A new dictionary is assigned, so a
            // reference to the old Columns keeps the old set.
            Columns = _staticColumnsMap.Union(tcaMetricColumnsMap).ToDictionary(pair => pair.Key, pair => pair.Value);
            // Cleared and refilled in place so its keys always match the newly assigned Columns.
            OrderEntityData.Clear();
            foreach (var column in Columns.Values)
            {
                OrderEntityData.Add(column.TypeId, new RawColumnData(column.Name, column.ShortName, column.LongName,
                    column.Description));
            }
            // Raised after Columns, the metric type map and OrderEntityData are all updated, so
            // handlers see a consistent set; it is also raised by the first rebuild in Start.
            EventsHelper.InvokeEventHandler(ColumnsChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Null before Start and after Stop; AreColumnsReady and Stop rely on that null.
        /// </summary>
        private IObserver<IEnumerable<TcaMetric>> _tcaMetricListObserver;

        private ITcaMetricListProvider _tcaMetricListProvider;
        /// <summary>
        /// The fixed columns built once in the constructor and merged into every rebuild.
        /// </summary>
        private readonly Dictionary<ColumnTypeId, Column> _staticColumnsMap;
        /// <summary>
        /// Maps each current metric column id to its metric type; read by GetTcaMetricType and
        /// rewritten on every rebuild.
        /// </summary>
        private readonly Dictionary<ColumnTypeId, TcaMetricType> _tcaMetricTypeMap;
    }
}
