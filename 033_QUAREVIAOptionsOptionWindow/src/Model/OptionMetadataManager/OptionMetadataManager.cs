/*
 * Tracks the strikes and call/put symbols of one option series month and tells listeners when they
 * are ready. SubscribeToOptionData stores the series, a starting strike and an optional window
 * size, then opens two asynchronous requests: an at-the-money strike output and an option group
 * subscription whose rows the mapper below turns into OptionInstrumentData. Each complete snapshot
 * rebuilds the strike map and the symbol map, optionally trimmed to the strikes around the
 * starting strike. OptionInstrumentDataChanged fires only after both requests have settled, raised
 * by whichever one finishes last. Clear and Release drop both subscriptions, and Clear also
 * empties the maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.Model.Contract;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract;
using OptionType = QUAREVIA.Options.Domain.Data.OptionType;
using InstrumentGroup = QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;

namespace QUAREVIA.Options.OptionWindow.Model.OptionMetadataManager
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    /// This class implements <see cref="IEquatable{T}.Equals(T)"/>, <see cref="object.ToString"/>, <see cref="object.Equals(object)"/>
    /// and <see cref="object.GetHashCode"/> methods in the base class <see cref="EquatableType"/> because each property of this class
    /// is derived from base class properties so there is no need to introduce own properties for work with <see cref="EquatableType"/>.
    /// </summary>
    internal sealed class OptionInstrumentDataMapper : EquatableType, IDataMapper<OptionInstrumentData>
    {
        /// <summary>
        /// Reads columns 0 to 4 as prefix, month, year, strike and long symbol, and takes
        /// IsCompleted from the row itself. A null row or a bad index, state or cast is logged and
        /// yields the shared Empty sentinel instead of an exception; other exception types still
        /// propagate.
        /// </summary>
        public OptionInstrumentData Create(IDataRow dataRow)
        {
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(dataRow, nameof(dataRow));

                var prefix = dataRow.AsString(0); // Prefix;
                var month = dataRow.AsString(1); // month of this strike
                var year = dataRow.AsString(2); // year from pcDate
                var strike = dataRow.AsInt32(3);
                var quareviaLongSymbol = dataRow.AsString(4);
                var isCompleted = dataRow.IsCompleted;

                return new OptionInstrumentData(prefix, month, year, strike, quareviaLongSymbol, isCompleted);
            }
            catch (ArgumentNullException ane)
            {
                Log.Error(ane, "[OptionInstrumentDataMapper.Create] Argument is null: dataRow.");
            }
            catch (ArgumentOutOfRangeException aoore)
            {
                Log.Error(aoore, "[OptionInstrumentDataMapper.Create] Error has occurred while getting data from the row: invalid index.");
            }
            catch (InvalidOperationException ioe)
            {
                Log.Error(ioe, "[OptionInstrumentDataMapper.Create] Error has occurred while getting data from the row.");
            }
            catch (InvalidCastException ice)
            {
                Log.Error(ice, "[OptionInstrumentDataMapper.Create] Error has occurred while getting data from the row: invalid cast.");
            }

            // Reached only after one of the catches above; callers spot failed rows by comparing
            // against this instance.
            return Empty;
        }

        public OptionInstrumentData Empty
        {
            get { return OptionInstrumentData.Empty; }
        }
    }

    /// <summary>
    /// The implementation of interfaces of this class must be validated by test coverage report.
    /// </summary>
    internal sealed class OptionMetadataManager : IOptionMetadataManager, IOptionMetadataContext, IArchiveSerializable, IReleasable
    {
        /// <summary>
        /// A version of serialization format of this type.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0x01;

        /// <summary>
        /// Stateless and shared by all manager instances; it is handed to the option group
        /// subscription.
        /// </summary>
        private readonly static IDataMapper<OptionInstrumentData> _optionInstrumentDataMapper = new OptionInstrumentDataMapper();

        private readonly ICdpAdapter _cdpAdapter;
        private readonly IDataflowTracker _dataflowTracker;

        /// <summary>
        /// Live option group subscription, or null before subscribing, after a failure and after
        /// release. Its status and latest snapshot gate both processing and the changed event.
        /// </summary>
        private IObserver<IEnumerable<OptionInstrumentData>> _optionInstrumentObserver;
        /// <summary>
        /// Last snapshot handled, kept so a repeated delivery of the same collection instance is
        /// skipped and so the readiness check can inspect it; reset to null whenever the observer
        /// is released.
        /// </summary>
        private IEnumerable<OptionInstrumentData> _lastOptionInstrumentData;

        /// <summary>
        /// Strike identity to strike value, rebuilt from scratch on every complete snapshot with a
        /// new StrikeId instance per strike.
        /// </summary>
        private readonly DualMap<StrikeId, StrikeSpecification> _strikeSpecifications;
        /// <summary>
        /// Symbol for each call-or-put and strike pair; a later row with the same pair overwrites
        /// the earlier one.
        /// </summary>
        private readonly IDictionary<Tuple<OptionType, StrikeId>, SymbolSpecification> _symbolSpecifications;

        /// <summary>
        /// OptionSeries is needed to take OptionCommodityExpression and MonthSpecification.
        /// </summary>
        private OptionSeries _optionSeries;
        /// <summary>
        /// Strike the window is centred on; Int32.MinValue means none was given, in which case the
        /// at-the-money value is filled in once it arrives.
        /// </summary>
        private int _strike;
        /// <summary>
        /// Number of strikes kept on each side of the centre strike; null keeps every strike.
        /// </summary>
        private int? _adjacentStrikeCount;
        /// <summary>
        /// Null until the first subscription and again after release; a new one is created on each
        /// subscription.
        /// </summary>
        private AtTheMoneyStrikeOutput _atTheMoneyStrikeOutput;

        /// <summary>
        /// Only builds empty maps and sentinel values; no request is made until
        /// SubscribeToOptionData, and no argument is checked here.
        /// </summary>
        public OptionMetadataManager(ICdpAdapter cdpAdapter, IDataflowTracker dataflowTracker)
        {
            _cdpAdapter = cdpAdapter;
            _dataflowTracker = dataflowTracker;

            _strikeSpecifications = new DualMap<StrikeId, StrikeSpecification>();
            _symbolSpecifications = new Dictionary<Tuple<OptionType, StrikeId>, SymbolSpecification>();

            OptionDataRequestStatus = OptionDataRequestStatus.NotStarted;

            _atTheMoneyStrikeOutput = null;
            _strike = Int32.MinValue;
            _adjacentStrikeCount = null;
        }

        /// <see cref="IOptionMetadataManager.OptionInstrumentDataChanged"/>
        public event EventHandler<DataEventArgs<int>> OptionInstrumentDataChanged;

        /// <see cref="IOptionMetadataManager.OptionDataRequestStatus"/>
        public OptionDataRequestStatus OptionDataRequestStatus { get; private set; }

        /// <see cref="IOptionMetadataManager.QuareviaOptionCommodityWithCountryCode"/>
        public string QuareviaOptionCommodityWithCountryCode
        {
            // Throws NullReferenceException until SubscribeToOptionData has set _optionSeries; the
            // same holds for GetSelectedMonthSpec, which both subscriptions use.
            get { return _optionSeries.QuareviaOptionCommodityWithCountryCode; }
        }

        /// <see cref="IOptionMetadataManager.SubscribeToOptionData(OptionSeries, int, int?)"/>
        public void SubscribeToOptionData(OptionSeries optionSeries, int strike, int? adjacentStrikeCount)
        {
            // Passing Int32.MinValue as strike lets the at-the-money value fill it in, which
            // centres the window only if that value arrives before a complete snapshot is grouped;
            // any earlier subscriptions are torn down first.
            _optionSeries = optionSeries;
            _strike = strike;
            _adjacentStrikeCount = adjacentStrikeCount;
            Log.Info(
                "[OptionMetadataManager.SubscribeToOptionData] Initialized manager. " +
                $"OptionSeries: {_optionSeries}, strike: {_strike}, adjacentStrikeCount: {_adjacentStrikeCount}."
            );

            subscribeToAtTheMoneyStrikeAndOptionInstrumentData();
        }

        /// <see cref="IOptionMetadataManager.GetSelectedMonthSpec"/>
        public MonthSpecification GetSelectedMonthSpec()
        {
            return new MonthSpecification(_optionSeries.MonthCode, _optionSeries.Year);
        }

        /// <see cref="IOptionMetadataManager.GetStrikeIds"/>
        public IEnumerable<StrikeId> GetStrikeIds()
        {
            // Empty until a complete snapshot has been processed.
            return _strikeSpecifications.Keys;
        }

        /// <see cref="IOptionMetadataManager.GetStrikeSpecification(StrikeId)"/>
        public StrikeSpecification GetStrikeSpecification(StrikeId strikeId)
        {
            return _strikeSpecifications[strikeId];
        }

        /// <see cref="IOptionMetadataManager.GetSymbolSpecification(OptionType, StrikeId)"/>
        public SymbolSpecification GetSymbolSpecification(OptionType optionType, StrikeId strikeId)
        {
            // Tuple keys compare component by component, so the StrikeId should come from the
            // current GetStrikeIds; a missing pair, such as a strike that only has a call, yields
            // the default value rather than throwing.
            var key = new Tuple<OptionType, StrikeId>(optionType, strikeId);
            SymbolSpecification symbolSpecification;
            _symbolSpecifications.TryGetValue(key, out symbolSpecification);
            return symbolSpecification;
        }

        /// <see cref="IOptionMetadataManager.GetSymbolSpecifications"/>
        public IEnumerable<SymbolSpecification> GetSymbolSpecifications()
        {
            return _symbolSpecifications.Values;
        }

        /// <see cref="IOptionMetadataManager.GetAtTheMoneyStrikeOutput"/>
        public IOptionValueOutput<int?> GetAtTheMoneyStrikeOutput()
        {
            // Null before the first subscription and after Clear or Release.
            return _atTheMoneyStrikeOutput;
        }

        /// <see cref="IOptionMetadataManager.Clear"/>
        public void Clear()
        {
            // Unlike Release, this also empties both maps, so the getters report no strikes
            // afterwards.
            release();
            _strikeSpecifications.Clear();
            _symbolSpecifications.Clear();
            Log.Info("[OptionMetadataManager.Clear] Cleared.");
        }

        /// <see cref="IOptionMetadataManager.GetStrikeIdForNearestStrike(int)"/>
        public StrikeId GetStrikeIdForNearestStrike(int strike)
        {
            // Lazy projection enumerated twice, once to find the index and once by ElementAt, so
            // the index from the first pass selects the same value in the second.
            IEnumerable<int> strikes = _strikeSpecifications.Values.Select(spec => spec.Strike);
            var nearestStrikeIndex = getNearestStrikeIndex(strikes, strike);
            // The index is -1 when there are no strikes or the requested strike is Int32.MinValue;
            // the caller then gets null.
            if (nearestStrikeIndex < 0)
                return null;

            // Builds a specification for the nearest strike value and indexes the DualMap with it,
            // reading the value-to-key direction to obtain its StrikeId.
            var strikeId = new StrikeSpecification(strikes.ElementAt(nearestStrikeIndex));
            return _strikeSpecifications[strikeId];
        }

        /// <see cref="IReleasable.Release"/>
        public void Release()
        {
            release();
            Log.Info("[OptionMetadataManager.Release] Released.");
        }

        /// <see cref="IArchiveSerializable.Serialize(IBitWriter)"/>
        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[OptionMetadataManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            //Write the version number
            archive.WriteByte(SERIALIZATION_VERSION);

            // serializeRecentVersion writes nothing, so the archive holds just the version byte,
            // which matches the empty version 1 branch in Deserialize.
            serializeRecentVersion(archive);

            Log.Debug("[OptionMetadataManager.Serialize] Finished.");
        }

        /// <see cref="IArchiveSerializable.Deserialize"/>
        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));

            //Read the version number and validate it
            byte version = archive.ReadByte();
            Log.Info("[OptionMetadataManager.Deserialize] Started. Version: {0}.", version);

            // Version 0 archives contain a MonthSpecification; it is read and then discarded,
            // since the series is supplied through SubscribeToOptionData.
            switch (version)
            {
                case (0x00):
                    {
                        // Deserialize MonthSpecification
                        deserializeVersion0(archive);
                    }
                    break;
                case (0x01):
                    {
                        // Empty save state.
                    }
                    break;
                default:
                    {
                        // Any other version is reported through QUAREVIAUtils.Verify with the
                        // version and the type.
                        QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", new object[] { version, GetType() });
                    }
                    break;
            }

            Log.Info("[OptionMetadataManager.Deserialize] Finished.");
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            // Nothing serialized
        }

        private void deserializeVersion0(IBitReader archive)
        {
            var monthSpec = new MonthSpecification();
            SerializationUtils.Deserialize(archive, monthSpec);
        }

        /// <summary>
        /// Tears down both old requests before opening new ones, so handlers from a previous series
        /// cannot fire into the new state. The at-the-money output is created first: if it has
        /// already settled, _strike is defaulted before the snapshot is filtered, and the readiness
        /// check in processOptionInstrumentData already sees its state.
        /// </summary>
        private void subscribeToAtTheMoneyStrikeAndOptionInstrumentData()
        {
            unsubscribeAtTheMoneyStrikeOutput();
            releaseOptionInstrumentObserver();

            createAndSubscribeAtTheMoneyStrikeOutput();
            subscribeToOptionInstrumentData();
        }

        private void createAndSubscribeAtTheMoneyStrikeOutput()
        {
            //Clear observer in the output to remove trailing data from previous subscription request.
            unsubscribeAtTheMoneyStrikeOutput();
            // Requests the at-the-money strike for the same commodity and selected month as the
            // option group.
            _atTheMoneyStrikeOutput = new AtTheMoneyStrikeOutput(_cdpAdapter.InstrumentGroupProvider, QuareviaOptionCommodityWithCountryCode, GetSelectedMonthSpec().ToMonthData());
            _atTheMoneyStrikeOutput.Subscribe();

            // If the output settled during Subscribe, the handler is not attached and the strike
            // default and readiness check run immediately; otherwise they run from
            // onAtTheMoneyStrikeOutputStateChanged.
            if ((_atTheMoneyStrikeOutput.State == ValueRequestState.DataReceived) || (_atTheMoneyStrikeOutput.State == ValueRequestState.NoDataReceived))
            {
                setStrikeToAtTheMoneyIfEmpty();
                raiseOptionInstrumentDataChangedIfReady();
            }
            else
            {
                _atTheMoneyStrikeOutput.StateChanged += onAtTheMoneyStrikeOutputStateChanged;
            }
        }

        private void unsubscribeAtTheMoneyStrikeOutput()
        {
            if (_atTheMoneyStrikeOutput != null)
            {
                _atTheMoneyStrikeOutput.StateChanged -= onAtTheMoneyStrikeOutputStateChanged;
                _atTheMoneyStrikeOutput.Unsubscribe();
                _atTheMoneyStrikeOutput = null;
            }
        }

        /// <summary>
        /// Runs on every state change, including intermediate ones; both callees ignore states that
        /// are not final.
        /// </summary>
        private void onAtTheMoneyStrikeOutputStateChanged(object sender, EventArgs e)
        {
            setStrikeToAtTheMoneyIfEmpty();
            raiseOptionInstrumentDataChangedIfReady();
        }

        /// <summary>
        /// Fills in only a strike the caller left as Int32.MinValue, and only once data has been
        /// received; a null value leaves it at Int32.MinValue. A strike supplied by the caller is
        /// never overwritten.
        /// </summary>
        private void setStrikeToAtTheMoneyIfEmpty()
        {
            if (_strike == Int32.MinValue)
            {
                if (_atTheMoneyStrikeOutput?.State == ValueRequestState.DataReceived)
                {
                    _strike = _atTheMoneyStrikeOutput.GetValue() ?? Int32.MinValue;
                }
            }
        }

        /// <summary>
        /// Fires only when both requests are settled: the option observer is Ready with a non-empty
        /// snapshot whose first row is complete, and the at-the-money output exists and is past
        /// NotStarted and InProgress. Both the snapshot path and the at-the-money path call this,
        /// so whichever finishes last raises the event.
        /// </summary>
        private void raiseOptionInstrumentDataChangedIfReady()
        {
            if (_optionInstrumentObserver == null
                || _optionInstrumentObserver.GetState().Status != ObserverStatus.Ready
                || _lastOptionInstrumentData == null || !_lastOptionInstrumentData.Any()
                || !_lastOptionInstrumentData.First().IsCompleted)
            {
                return;
            }

            if (_atTheMoneyStrikeOutput == null
                || _atTheMoneyStrikeOutput.State == ValueRequestState.NotStarted
                || _atTheMoneyStrikeOutput.State == ValueRequestState.InProgress)
            {
                return;
            }

            // The event carries the at-the-money strike, not _strike; any state other than
            // DataReceived, or a null value, gives Int32.MinValue.
            var strikeToBind = _atTheMoneyStrikeOutput.State == ValueRequestState.DataReceived
                ? _atTheMoneyStrikeOutput.GetValue() ?? Int32.MinValue
                : Int32.MinValue;

            OptionInstrumentDataChanged.InvokeEventHandler(this, new DataEventArgs<int>(strikeToBind));
        }

        private void subscribeToOptionInstrumentData()
        {
            _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.OptionInstrumentDataRequestStarted);

            // The old maps are cleared before subscribing, so the getters return nothing until the
            // new snapshot is processed.
            releaseOptionInstrumentObserver();
            _strikeSpecifications.Clear();
            _symbolSpecifications.Clear();

            var instrumentGroupContainInstrumentAttributes =
                InstrumentGroup.InstrumentAttributes.AdditionalProperties | InstrumentGroup.InstrumentAttributes.Month;

            var monthData = GetSelectedMonthSpec().ToMonthData();
            Log.Info("[OptionMetadataManager.subscribeToOptionInstrumentData] Subscribing to option instrument data. Symbol: {0}/{1}.", QuareviaOptionCommodityWithCountryCode, monthData);
            var optionGroupSubscriptionParameters = new OptionGroupSubscriptionParameters(null, monthData, monthData, null, null);
            _optionInstrumentObserver = _cdpAdapter.InstrumentGroupProvider.SubscribeOnOptionGroup(
                QuareviaOptionCommodityWithCountryCode,
                _optionInstrumentDataMapper,
                instrumentGroupContainInstrumentAttributes,
                optionGroupSubscriptionParameters,
                EntryDuplicationMode.Keep
            );

            // There are three outcomes. If the subscription is still waiting, the status is
            // tracked and StateChanged is awaited. If it failed, it is dropped and the status
            // marked Unavailable. If data is already present, LastChanged is attached and the
            // current snapshot is processed now.
            if (_optionInstrumentObserver.GetState().Status == ObserverStatus.DataExpected)
            {
                OptionDataRequestStatus = OptionDataRequestStatus.InProgress;

                _optionInstrumentObserver.StateChanged += onOptionInstrumentObserverStateChanged;
            }
            else if (_optionInstrumentObserver.GetState().Status == ObserverStatus.Failed)
            {
                Log.Error("[OptionMetadataManager.subscribeToOptionInstrumentData] Option instrument subscription failed. Symbol: {0}.", QuareviaOptionCommodityWithCountryCode);
                releaseOptionInstrumentObserver();
                OptionDataRequestStatus = OptionDataRequestStatus.Unavailable;
            }
            else
            {
                _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.OptionInstrumentDataSubscribed);
                _optionInstrumentObserver.LastChanged += onOptionInstrumentObserverLastChanged;
                processOptionInstrumentData(_optionInstrumentObserver.GetLast());
            }
        }

        private void onOptionInstrumentObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // The failure and ready branches mirror the immediate branches in
            // subscribeToOptionInstrumentData; other statuses are ignored.
            if (_optionInstrumentObserver.GetState().Status == ObserverStatus.Failed)
            {
                Log.Error("[OptionMetadataManager.onOptionInstrumentObserverStateChanged] Option instrument subscription failed. Symbol: {0}.", QuareviaOptionCommodityWithCountryCode);
                releaseOptionInstrumentObserver();
                OptionDataRequestStatus = OptionDataRequestStatus.Unavailable;
            }
            else if (_optionInstrumentObserver.GetState().Status == ObserverStatus.Ready)
            {
                _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.OptionInstrumentDataSubscribed);
                // LastChanged is attached only once the observer is Ready, so anything delivered
                // before that point is picked up through GetLast on the next line.
                _optionInstrumentObserver.LastChanged += onOptionInstrumentObserverLastChanged;
                processOptionInstrumentData(_optionInstrumentObserver.GetLast());
            }
        }

        private void onOptionInstrumentObserverLastChanged(object sender, DataEventArgs<IEnumerable<OptionInstrumentData>> e)
        {
            // Reads GetLast rather than the event payload, so the observer's current snapshot is
            // what gets processed.
            processOptionInstrumentData(_optionInstrumentObserver.GetLast());
        }

        private void processOptionInstrumentData(IEnumerable<OptionInstrumentData> data)
        {
            _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.OptionInstrumentDataChanged);

            // The same non-null collection instance delivered again is ignored; a different
            // instance is processed even if its content is equal.
            if (data != null && _lastOptionInstrumentData == data)
                return;

            _lastOptionInstrumentData = data;

            // No rows at all still counts as a finished request: the status becomes Available and
            // the maps keep their current contents. The changed event stays blocked, because the
            // readiness check needs a non-empty snapshot.
            if (data == null || !data.Any())
            {
                OptionDataRequestStatus = OptionDataRequestStatus.Available;
                return;
            }

            // Only the first row's flag is checked; an incomplete snapshot waits for a later
            // LastChanged delivery and the status is left unchanged.
            if (!data.First().IsCompleted)
                return;

            // Grouping runs only for a non-empty, complete snapshot.
            var groupedInstrumentData = filterAndGroupOptionInstrumentData(data);

            _strikeSpecifications.Clear();
            _symbolSpecifications.Clear();
            foreach (var groupedData in groupedInstrumentData)
            {
                // Each rebuild creates a new StrikeId instance per strike, so ids handed out for
                // an earlier snapshot belong to the old map.
                var strikeId = new StrikeId();
                var strikeSpecification = new StrikeSpecification(groupedData.Key);
                _strikeSpecifications.Add(strikeId, strikeSpecification);

                foreach (var instrumentData in groupedData)
                {
                    // A skipped row still leaves its strike in the strike map, so a strike can
                    // exist without a call or put symbol.
                    if (instrumentData == OptionInstrumentData.Empty || String.IsNullOrEmpty(instrumentData.QuareviaLongSymbol))
                    {
                        Log.Warn(
                            "[OptionMetadataManager.processOptionInstrumentData] Symbol is empty, instrument data is not added. " +
                            "Symbol: {0}, instrument data: {1}", QuareviaOptionCommodityWithCountryCode, instrumentData);
                        continue;
                    }

                    // Any prefix other than exactly C is treated as a put.
                    var optionType = instrumentData.Prefix == "C" ? OptionType.Call : OptionType.Put;
                    var key = new Tuple<OptionType, StrikeId>(optionType, strikeId);
                    // Indexer assignment, so a second row for the same type and strike replaces
                    // the first instead of throwing.
                    _symbolSpecifications[key] = new SymbolSpecification(instrumentData.QuareviaLongSymbol, optionType, instrumentData.Strike);
                }
            }

            Log.Info(
                "[OptionMetadataManager.processOptionInstrumentData] Option instrument data processed. " +
                "Strikes count: {0}, symbols count: {1}, symbol: {2}.",
                _strikeSpecifications.Keys.Count, _symbolSpecifications.Keys.Count, QuareviaOptionCommodityWithCountryCode
            );

            _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.OptionInstrumentDataProcessed);

            // The event is raised before the status changes, so handlers still see the previous
            // status.
            raiseOptionInstrumentDataChangedIfReady();
            OptionDataRequestStatus = OptionDataRequestStatus.Available;
        }

        private IEnumerable<IGrouping<int, OptionInstrumentData>> filterAndGroupOptionInstrumentData(IEnumerable<OptionInstrumentData> data)
        {
            // Logs once when any row is the Empty sentinel; those rows are not removed here and,
            // with strike Int32.MinValue, form their own group.
            if (data.Where(item => item != OptionInstrumentData.Empty).Count() != data.Count())
            {
                Log.Error("[OptionMetadataManager.filterAndGroupOptionInstrumentData] Empty instrument data was received for symbol {0}.", QuareviaOptionCommodityWithCountryCode);
            }

            // Without a window the groups keep GroupBy's first-seen order; only the windowed path
            // sorts them.
            var allGroups = data.GroupBy(item => item.Strike).ToList();

            //No limitation to adjacent count
            if (!_adjacentStrikeCount.HasValue || !data.Any())
                return allGroups;

            // Sorted ascending by strike so that the index window below covers neighbouring
            // strikes.
            allGroups.Sort((firstGroup, secondGroup) => firstGroup.Key.CompareTo(secondGroup.Key));

            var selectedIndex = getNearestStrikeIndex(allGroups.Select(grouping => grouping.Key), _strike);
            // The index is -1 when _strike is still Int32.MinValue, for example because the
            // at-the-money value had not yet arrived; then no window is applied.
            if (selectedIndex < 0)
                return allGroups;

            // The window spans count strikes on either side of the nearest one, clamped to the
            // list. Example: strikes 100, 105, 110, 115 and 120 with _strike 112 and count 1 give
            // nearest index 2 (110, difference 2), so indices 1 to 3 keep 105, 110 and 115. With
            // _strike 101, the window 0 to 1 keeps 100 and 105.
            var firstIndex = selectedIndex - _adjacentStrikeCount.Value;
            var lastIndex = selectedIndex + _adjacentStrikeCount.Value;

            firstIndex = Math.Max(firstIndex, 0);
            lastIndex = Math.Min(lastIndex, allGroups.Count - 1);

            var filteredGroups = new List<IGrouping<int, OptionInstrumentData>>(lastIndex - firstIndex + 1);
            for (int i = firstIndex; i <= lastIndex; ++i)
            {
                filteredGroups.Add(allGroups[i]);
            }

            return filteredGroups;
        }

        /// <summary>
        /// Linear scan that returns the index of the strike with the smallest absolute difference,
        /// or -1 for Int32.MinValue or an empty sequence. The strict comparison keeps the first of
        /// equal distances: searching strikes 100 and 110 for 105 gives index 0.
        /// </summary>
        private static int getNearestStrikeIndex(IEnumerable<int> strikes, int strikeToFind)
        {
            int nearestStrikeIndex = -1;

            if (strikeToFind == Int32.MinValue)
            {
                Log.Warn("[OptionMetadataManager.getNearestStrikeIndex] Couldn't locate strike nearest to: {0}. Strikes count: {1}", strikeToFind, strikes.Count());
                return nearestStrikeIndex;
            }

            double minDifference = double.MaxValue;
            int nextIndex = 0;
            foreach (int strike in strikes)
            {
                double difference = Math.Abs(strike - strikeToFind);
                if (DoubleUtility.Compare(difference, minDifference) < 0)
                {
                    minDifference = difference;
                    nearestStrikeIndex = nextIndex;
                }
                nextIndex++;
            }

            return nearestStrikeIndex;
        }

        /// <summary>
        /// Shared by Clear and Release; drops both subscriptions but leaves the maps intact.
        /// </summary>
        private void release()
        {
            unsubscribeAtTheMoneyStrikeOutput();
            releaseOptionInstrumentObserver();
        }

        private void releaseOptionInstrumentObserver()
        {
            if (_optionInstrumentObserver != null)
            {
                // Reset so that the first snapshot after a new subscription is not mistaken for a
                // repeat by the reference check in processOptionInstrumentData.
                _lastOptionInstrumentData = null;
                _optionInstrumentObserver.StateChanged -= onOptionInstrumentObserverStateChanged;
                _optionInstrumentObserver.LastChanged -= onOptionInstrumentObserverLastChanged;
                // Handlers are detached before Release, so the manager stops handling this
                // observer's events.
                _optionInstrumentObserver.Release();
                _optionInstrumentObserver = null;
            }
        }
    }
}
