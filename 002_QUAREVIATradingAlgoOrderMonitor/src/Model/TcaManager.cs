/*
 * Keeps one template study manager and one delayed-synchronization study manager per order, keyed
 * by order id, together with that order's state. AddOrderEntity and RemoveOrderEntity change the
 * template's studies, equalize every per-order manager to the template's structure, and queue each
 * manager for synchronization. AddOrder builds a manager from the template, fills its studies with
 * the order's parameters and queues it, while RemoveOrder takes it out of the dictionaries and
 * queue and disposes it. GetStudyOutput resolves an entity type to a study by tag, then to a curve
 * and output through the two static maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    /// <summary>
    /// TCA studies manager. Keeps the study structure of all study managers equal to the template study manager.
    /// This class is not thread safe.
    /// </summary>
    internal sealed class TcaManager : IDisposable
    {
        #region Constants

        // ReSharper disable once InconsistentNaming
        private const int STUDY_MANAGERS_SYNCHRONIZATION_TIMEOUT = 200;
        // ReSharper restore InconsistentNaming

        #endregion

        #region Interface implementation

        #region IDisposable

        public void Dispose()
        {
            // Disposes every per-order manager before clearing the dictionary, then disposes the
            // synchronization queue.
            foreach (var studyManager in _studyManagers.Values)
            {
                studyManager.Dispose();
            }
            _studyManagers.Clear();

            _synchronizationQueue.Dispose();
        }

        #endregion
        #endregion

        #region Ctors

        /// <summary>
        /// Builds the template once on 5-minute bars with no continuation and recalculation on
        /// every tick, for defaultSymbol. The chart specification is kept so that
        /// createStudyManager reuses it while giving each order its own symbol.
        /// </summary>
        public TcaManager(IStudyFactory studyFactory, string defaultSymbol)
        {
            // The same observer register goes to both the delayed-synchronization factory and the
            // template manager.
            var studyEngineObjectObserverRegister = studyFactory.CreateStudyEngineObjectObserverRegister<IStudyCurve>();

            _delayedSynchronizationStudyManagerFactory = new DelayedSynchronizationStudyManagerFactory(studyFactory, studyEngineObjectObserverRegister);

            var timeSeriesSpecification = new TimeSeriesSpecification
            {
                TimeInterval = TimeInterval.Minutely(5),
                Continuation = Continuation.NoContinuation(),
                RecalculationMode = RecalculationMode.EveryTick(),
            };
            var barBuildSpecification = studyFactory.CreateBarBuildSpecification(timeSeriesSpecification);
            _chartSpecification = studyFactory.CreateChartSpecification(StudyTypeId.BarStudyTypeId, barBuildSpecification, defaultSymbol);

            _templateStudyManager = studyFactory.CreateStudyManager(_chartSpecification, defaultSymbol, studyEngineObjectObserverRegister);
            // Entity studies added later are tagged with their OrderEntityType value, while the
            // root gets this string tag.
            _templateStudyManager.RootStudy.Tag = "ROOT_STUDY";

            _studyManagers = new Dictionary<UniqueOrderId, IDelayedSynchronizationStudyManager>();
            // The queue holds managers that still need synchronization; HasOperationsInProgress
            // reads its emptiness.
            _synchronizationQueue = new StudyManagerSynchronizationQueue(STUDY_MANAGERS_SYNCHRONIZATION_TIMEOUT, _delayedSynchronizationStudyManagerFactory);
            _orderIdToOrderStateMap = new Dictionary<UniqueOrderId, IOrderState>();
        }

        #endregion

        #region Interface

        /// <summary>
        /// Adds one TCA study for the entity type under the template root and propagates it to
        /// every existing order. Any failure, including a failed Verify, is rethrown through
        /// ExceptionUtility.Create.
        /// </summary>
        public void AddOrderEntity(OrderEntityType orderEntityType)
        {
            try
            {
                Guid studyTypeId;
                // Only entity types listed in _orderEntityTypeToStudyTypeId are accepted.
                ExceptionUtility.Verify(_orderEntityTypeToStudyTypeId.TryGetValue(orderEntityType, out studyTypeId), "Order entity type {0} doesn't correspond to any TCA study.", orderEntityType);
                // Studies are later found only by tag, so a second study with the same tag would
                // make GetStudyByTag ambiguous for every manager.
                ExceptionUtility.Verify(_templateStudyManager.GetStudyByTag(orderEntityType) == null, "Study of type (tag) {0} has already been added." +
                                                                                                      "Skipping another addition since it will cause unpredicted behavior during delayed synchronization.", orderEntityType);
                var study = _templateStudyManager.AddStudy(_templateStudyManager.RootStudy, studyTypeId);
                study.Tag = orderEntityType;

                // This must run before the loop, because the loop looks up the newly added study
                // by tag in each per-order manager.
                StudyManagersEqualizer.EqualizeStructureOnAdding(_templateStudyManager, _studyManagers.Values.Cast<IStudyManager>());

                foreach (var kvp in _studyManagers)
                {
                    var orderId = kvp.Key;
                    var studyManager = kvp.Value;
                    // Relies on both dictionaries holding the same keys, which AddOrder and
                    // RemoveOrder maintain together; a missing key throws here.
                    var orderState = _orderIdToOrderStateMap[orderId];

                    // Applying parameters for added study
                    setStudyParameters(studyManager.GetStudyByTag(orderEntityType), orderState);

                    _synchronizationQueue.Add(studyManager);
                }
            }
            catch (Exception ex)
            {
                throw ExceptionUtility.Create(ex);
            }
        }
        /// <summary>
        /// Removes the entity type's study from the template and from every per-order manager, then
        /// queues each manager.
        /// </summary>
        public void RemoveOrderEntity(OrderEntityType orderEntityType)
        {
            try
            {
                var study = _templateStudyManager.GetStudyByTag(orderEntityType);
                if (study == null)
                {
                    // A missing template study is only logged, and equalization below still runs
                    // with the tag.
                    Log.Error("[TcaManager.RemoveOrderEntity] No study in template. It is ok only in case of enablement update processing. orderEntityType: {0}.", orderEntityType);
                }
                else
                {
                    _templateStudyManager.RemoveStudy(study);
                }

                // The tag is passed so that the per-order managers drop the study carrying it,
                // whether or not the template had one.
                StudyManagersEqualizer.EqualizeStructureOnRemoving(_studyManagers.Values.Cast<IStudyManager>(), _templateStudyManager, new object[] { orderEntityType });
                foreach (var studyManager in _studyManagers.Values)
                {
                    _synchronizationQueue.Add(studyManager);
                }
            }
            catch (Exception ex)
            {
                throw ExceptionUtility.Create(ex);
            }
        }

        /// <summary>
        /// Registers a new order, with every study currently under the template root parameterized
        /// for it.
        /// </summary>
        public void AddOrder(IOrderState orderState)
        {
            try
            {
                // createStudyManager already places the new manager in the synchronization queue.
                var studyManager = createStudyManager(orderState.Symbol);
                foreach (var study in studyManager.RootStudy.DerivedStudies)
                {
                    setStudyParameters(study, orderState);
                }
                _synchronizationQueue.Add(studyManager);

                // A duplicate order id makes Dictionary.Add throw, and the exception is wrapped by
                // the catch below.
                _studyManagers.Add(orderState.Id, studyManager);
                _orderIdToOrderStateMap.Add(orderState.Id, orderState);
            }
            catch (Exception ex)
            {
                throw ExceptionUtility.Create(ex);
            }
        }
        /// <summary>
        /// Has no try/catch, so an unknown order id surfaces as the dictionary's
        /// KeyNotFoundException.
        /// </summary>
        public void RemoveOrder(UniqueOrderId orderId)
        {
            var studyManager = _studyManagers[orderId];
            _studyManagers.Remove(orderId);
            // The manager leaves the queue before it is disposed, so the queue no longer holds it
            // when Dispose runs.
            _synchronizationQueue.Remove(studyManager);
            studyManager.Dispose();
            _orderIdToOrderStateMap.Remove(orderId);
        }

        /// <summary>
        /// An unknown order id throws (wrapped). An entity type with no study in that order's
        /// manager yields null through getStudyOutput.
        /// </summary>
        public IStudyOutput GetStudyOutput(IOrderState orderState, OrderEntityType orderEntityType)
        {
            try
            {
                return getStudyOutput(_studyManagers[orderState.Id].GetStudyByTag(orderEntityType));
            }
            catch (Exception ex)
            {
                throw ExceptionUtility.Create(ex);
            }
        }

        public bool HasOperationsInProgress
        {
            get { return !_synchronizationQueue.IsEmpty; }
        }

        /// <summary>
        /// Use this before GetTcaStudyTypeId, which throws for entity types that are not in the
        /// map.
        /// </summary>
        public bool IsTcaOrderEntityType(OrderEntityType orderEntityType)
        {
            return _orderEntityTypeToStudyTypeId.ContainsKey(orderEntityType);
        }
        public Guid GetTcaStudyTypeId(OrderEntityType orderEntityType)
        {
            return _orderEntityTypeToStudyTypeId[orderEntityType];
        }

        #endregion

        #region Internals

        /// <summary>
        /// The factory copies the template's study structure and uses the shared chart
        /// specification with the order's symbol. The result is cast to the delayed-synchronization
        /// interface and queued at once.
        /// </summary>
        private IDelayedSynchronizationStudyManager createStudyManager(string symbol)
        {
            var studyManager = (IDelayedSynchronizationStudyManager)_delayedSynchronizationStudyManagerFactory.CreateStudyManager(_templateStudyManager, _chartSpecification, symbol);
            _synchronizationQueue.Add(studyManager);
            return studyManager;
        }

        /// <summary>
        /// Works on a parameters snapshot and applies it back in one call, so the study sees all
        /// changes together. Every study gets the order's client order id, the gateway account id
        /// as a string, and DropOnCompletion "0". The parameter names used here must exist for each
        /// study type.
        /// </summary>
        private static void setStudyParameters(IStudy study, IOrderState orderState)
        {
            var studyParameters = study.GetParametersSnapshot();
            studyParameters["PlaceOrderGuid"].Value = orderState.Id.ClientOrderId;
            studyParameters["GWAccountId"].Value = orderState.AccountId.GatewayAccountId.ToString();
            studyParameters["DropOnCompletion"].Value = "0";

            // Fills studies work in "accumulate fills" mode
            if (study.TypeId == StudyTypeId.OrderFillsStudyTypeId ||
                study.TypeId == StudyTypeId.OrderFillQtyStudyTypeId ||
                study.TypeId == StudyTypeId.AggressiveFillQtyStudyTypeId ||
                study.TypeId == StudyTypeId.PassiveFillQtyStudyTypeId ||
                study.TypeId == StudyTypeId.OrderAverageFillPriceStudyTypeId)
            {
                // Only the five fill-based study types get AccumulateFills set to "1"; others keep
                // their snapshot value.
                studyParameters["AccumulateFills"].Value = "1";
            }

            study.ApplyParameters(studyParameters);
        }
        /// <summary>
        /// The mapped name serves as both the curve tag and the output name. For example, a
        /// TcaSpreadBps study resolves to the curve tagged "SpdBps" and its output "SpdBps". A
        /// study type missing from the map throws.
        /// </summary>
        private static IStudyOutput getStudyOutput(IStudy study)
        {
            if (study == null)
            {
                return null;
            }

            var outputName = _studyTypeIdToCurveOutputName[study.TypeId];
            return study.Curves.GetCurveByTag(outputName).StudyOutputs.Find(outputName);
        }

        private readonly IDelayedSynchronizationStudyManagerFactory _delayedSynchronizationStudyManagerFactory;
        private readonly IChartSpecification _chartSpecification;
        private readonly IStudyManager _templateStudyManager;
        /// <summary>
        /// Per-order managers; the keys must match _orderIdToOrderStateMap so AddOrderEntity can
        /// find each order's state.
        /// </summary>
        private readonly IDictionary<UniqueOrderId, IDelayedSynchronizationStudyManager> _studyManagers;
        private readonly StudyManagerSynchronizationQueue _synchronizationQueue;
        private readonly IDictionary<UniqueOrderId, IOrderState> _orderIdToOrderStateMap;

        #endregion

        #region Mappings

        /// <summary>
        /// Gives, for each TCA study type, the name used by getStudyOutput for both the curve tag
        /// and the output lookup.
        /// </summary>
        private static readonly IDictionary<Guid, string> _studyTypeIdToCurveOutputName = new Dictionary<Guid, string>
        {
            { StudyTypeId.OrderFillsStudyTypeId, "Fills" },
            { StudyTypeId.OrderFillQtyStudyTypeId, "FillQty" },
            { StudyTypeId.AggressiveFillQtyStudyTypeId, "AggrFillQty" },
            { StudyTypeId.PassiveFillQtyStudyTypeId, "PassFillQty" },
            { StudyTypeId.OrderAverageFillPriceStudyTypeId, "AvgFillPrice" },
            { StudyTypeId.OrderFracOfDailyVolumeStudyTypeId, "FracDV" },
            { StudyTypeId.TcaArrivalAskPxStudyTypeId, "ArrivalAskPx" },
            { StudyTypeId.TcaArrivalBidPxStudyTypeId, "ArrivalBidPx" },
            { StudyTypeId.TcaArrivalMidPxStudyTypeId, "ArrivalMidPx" },
            { StudyTypeId.TcaTerminalAskPxStudyTypeId, "TerminalAskPx" },
            { StudyTypeId.TcaTerminalBidPxStudyTypeId, "TerminalBidPx" },
            { StudyTypeId.TcaTerminalMidPxStudyTypeId, "TerminalMidPx" },
            { StudyTypeId.TcaMidRetBpsStudyTypeId, "MidRetBps" },
            { StudyTypeId.TcaSpreadBpsStudyTypeId, "SpdBps" },
            { StudyTypeId.TcaSpreadCurrStudyTypeId, "SpdCurr" },
            { StudyTypeId.TcaIntervalVolStudyTypeId, "IntVlm" },
            { StudyTypeId.TcaIntervalVwapStudyTypeId, "IntVWAP" },
            { StudyTypeId.TcaIntervalVolInLimitStudyTypeId, "IntVlmInLimit" },
            { StudyTypeId.TcaIntervalVwapInLimitStudyTypeId, "IntVWAPInLimit" },
            { StudyTypeId.TcaIntervalTwapStudyTypeId, "IntTWAP" },
            { StudyTypeId.TcaParticipationRateStudyTypeId, "PcpRate" },
            { StudyTypeId.TcaArrivalMidSlipBpsStudyTypeId, "ArrivalMidSlipBps" },
            { StudyTypeId.TcaVwapSlipBpsStudyTypeId, "VWAPMidSlipBps" },
        };

        /// <summary>
        /// Defines which entity types count as TCA. Every study type listed here also needs an
        /// entry in _studyTypeIdToCurveOutputName, or getStudyOutput fails for it.
        /// </summary>
        private static readonly IDictionary<OrderEntityType, Guid> _orderEntityTypeToStudyTypeId = new Dictionary<OrderEntityType, Guid>
        {
            { OrderEntityType.OrderFills, StudyTypeId.OrderFillsStudyTypeId },
            { OrderEntityType.OrderFillQty, StudyTypeId.OrderFillQtyStudyTypeId },
            { OrderEntityType.AggressiveFillQty, StudyTypeId.AggressiveFillQtyStudyTypeId },
            { OrderEntityType.PassiveFillQty, StudyTypeId.PassiveFillQtyStudyTypeId },
            { OrderEntityType.OrderAverageFillPrice, StudyTypeId.OrderAverageFillPriceStudyTypeId },
            { OrderEntityType.OrderFracOfDailyVolume, StudyTypeId.OrderFracOfDailyVolumeStudyTypeId },
            { OrderEntityType.TcaArrivalAskPx, StudyTypeId.TcaArrivalAskPxStudyTypeId },
            { OrderEntityType.TcaArrivalBidPx, StudyTypeId.TcaArrivalBidPxStudyTypeId },
            { OrderEntityType.TcaArrivalMidPx, StudyTypeId.TcaArrivalMidPxStudyTypeId },
            { OrderEntityType.TcaTerminalAskPx, StudyTypeId.TcaTerminalAskPxStudyTypeId },
            { OrderEntityType.TcaTerminalBidPx, StudyTypeId.TcaTerminalBidPxStudyTypeId },
            { OrderEntityType.TcaTerminalMidPx, StudyTypeId.TcaTerminalMidPxStudyTypeId },
            { OrderEntityType.TcaMidRetBps, StudyTypeId.TcaMidRetBpsStudyTypeId },
            { OrderEntityType.TcaSpreadBps, StudyTypeId.TcaSpreadBpsStudyTypeId },
            { OrderEntityType.TcaSpreadCurr, StudyTypeId.TcaSpreadCurrStudyTypeId },
            { OrderEntityType.TcaIntervalVol, StudyTypeId.TcaIntervalVolStudyTypeId },
            { OrderEntityType.TcaIntervalVwap, StudyTypeId.TcaIntervalVwapStudyTypeId },
            { OrderEntityType.TcaIntervalVolInLimit, StudyTypeId.TcaIntervalVolInLimitStudyTypeId },
            { OrderEntityType.TcaIntervalVwapInLimit, StudyTypeId.TcaIntervalVwapInLimitStudyTypeId },
            { OrderEntityType.TcaIntervalTwap, StudyTypeId.TcaIntervalTwapStudyTypeId },
            { OrderEntityType.TcaParticipationRate, StudyTypeId.TcaParticipationRateStudyTypeId },
            { OrderEntityType.TcaArrivalMidSlipBps, StudyTypeId.TcaArrivalMidSlipBpsStudyTypeId },
            { OrderEntityType.TcaVwapSlipBps, StudyTypeId.TcaVwapSlipBpsStudyTypeId },
        };

        #endregion
    }
}
