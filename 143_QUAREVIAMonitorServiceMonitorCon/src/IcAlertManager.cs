/*
 * Adds price, study and condition alerts through an IcAlertViewLauncher, up to the number the
 * launcher reports as available for each kind. Each public Add method checks its collection
 * argument for null and then delegates to a private worker. A worker reads the available count
 * once and decrements a local counter on each successful add. A failed add sends a failure message
 * and uses no slot. Each item past the limit sends AlertsCountExceeding, with the formatted
 * failure message as its owner text. Alerts are activated only when exactly one alert is
 * requested.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.UI.StudyEngineUtility;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.Resources;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    internal sealed class IcAlertManager
    {
        private readonly IAnalyticsController _analyticsController;
        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly ISystemMessageSender _systemMessageSender;
        private readonly IcAlertViewLauncher _alertViewLauncher;


        public IcAlertManager(IAoObjectsFactory aoFactory, IAnalyticsController analyticsController, ISymbolSupervisor symbolSupervisor, ISystemMessageSender systemMessageSender)
        {
            // The launcher is built from aoFactory; the other three dependencies are checked for
            // null and stored.
            _alertViewLauncher = new IcAlertViewLauncher(aoFactory);
            _analyticsController = QUAREVIAUtils.EnsureArgumentNotNull(analyticsController, "analyticsController");
            _symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
            _systemMessageSender = QUAREVIAUtils.EnsureArgumentNotNull(systemMessageSender, "systemMessageSender");
        }

        /// <summary>
        /// Read live from the launcher, so the value can fall as alerts are added.
        /// </summary>
        public int AvailablePriceAlertCount
        {
            get { return _alertViewLauncher.AvailablePriceAlertCount; }
        }
        public int AvailableStudyAlertCount
        {
            get { return _alertViewLauncher.AvailableStudyAlertCount; }
        }
        public int AvailableConditionsAlertCount
        {
            get { return _alertViewLauncher.AvailableConditionAlertCount; }
        }


        /// <summary>
        /// Only the list itself is checked for null; its elements are passed on as they are.
        /// </summary>
        public void AddDefaultPriceAlertsUpToLimit(IList<SymbolId> symbolIds)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbolIds, "symbolIds");
            addDefaultPriceAlertsUpToLimit(symbolIds);
        }
        public void AddPriceAlertsUpToLimit(IList<SymbolId> symbolIds, IList<ChartId> chartIds)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbolIds, "symbolIds");
            QUAREVIAUtils.VerifyArgumentNotNull(chartIds, "chartIds");
            addPriceAlertsUpToLimit(symbolIds, chartIds);
        }
        public void AddIndicatorAlertsUpToLimit(IDictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>> alertsData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(alertsData, "alertsData");
            addIndicatorAlertsUpToLimit(alertsData);
        }


        /// <summary>
        /// Example: with 1 slot available and three symbols, the first symbol's alert is added and
        /// the other two each produce an exceeding message. If the first add fails instead, the
        /// counter stays at 1 and the second symbol can still use the slot. The symbol
        /// specification is fetched even past the limit, because the message needs FullSymbol.
        /// </summary>
        private void addDefaultPriceAlertsUpToLimit(ICollection<SymbolId> symbolIds)
        {
            var priceAlertsToAdd = _alertViewLauncher.AvailablePriceAlertCount;
            // Activation is requested only for a single-symbol call, so at most one alert is ever
            // activated.
            var activateFirstAlert = symbolIds.Count == 1;
            foreach (var symbolId in symbolIds)
            {
                var symbolSpec = _symbolSupervisor.GetSymbolSpecification(symbolId);
                // The local counter, fixed when the method starts, decides the limit here; the
                // launcher is not queried again.
                if (priceAlertsToAdd != 0)
                {
                    if (!_alertViewLauncher.AddDefaultPriceAlert(symbolSpec.ProposedSymbol, activateFirstAlert))
                    {
                        _systemMessageSender.Send(Resource.FailedToAddDefaultPriceAlert, symbolSpec.FullSymbol);
                    }
                    else
                    {
                        priceAlertsToAdd--;
                    }
                }
                else
                {
                    // notify about the exceeded alerts count
                    string owner = string.Format(Resource.FailedToAddDefaultPriceAlert, symbolSpec.FullSymbol);
                    _systemMessageSender.Send(Resource.AlertsCountExceeding, owner, _alertViewLauncher.PriceAlertLimit);
                }
            }
        }
        /// <summary>
        /// Every chart/symbol pair is tried, with charts in the outer loop. A pair with no study
        /// manager is skipped silently: it sends no message and uses no slot.
        /// </summary>
        private void addPriceAlertsUpToLimit(ICollection<SymbolId> symbolIds, ICollection<ChartId> chartIds)
        {
            var priceAlertsToAdd = _alertViewLauncher.AvailablePriceAlertCount;
            // Activation is requested only when exactly one chart and one symbol are given, so
            // only one pair is possible.
            var activateFirstAlert = symbolIds.Count == 1 && chartIds.Count == 1;
            foreach (var chartId in chartIds)
            {
                foreach (var symbolId in symbolIds)
                {
                    var analyticsSm = _analyticsController.GetStudyManagerForIcViewsLaunching(chartId, symbolId);
                    if (analyticsSm == null)
                    {
                        continue;
                    }
                    // The caption is built before the limit check because both the failure message
                    // and the exceeding message use it.
                    var chartCaption = analyticsSm.BuildChartSpecification().GetLongCaption(true);
                    if (priceAlertsToAdd != 0)
                    {
                        // A price alert is attached to the chart's root study.
                        var mainStudy = analyticsSm.RootStudy;
                        if (!_alertViewLauncher.AddPriceAlert(mainStudy, activateFirstAlert))
                        {
                            _systemMessageSender.Send(Resource.FailedToAddPriceAlert, chartCaption, analyticsSm.Symbol);
                        }
                        else
                        {
                            priceAlertsToAdd--;
                        }
                    }
                    else
                    {
                        // notify about the exceeded alerts count
                        string owner = string.Format(Resource.FailedToAddPriceAlert, chartCaption, analyticsSm.Symbol);
                        _systemMessageSender.Send(Resource.AlertsCountExceeding, owner, _alertViewLauncher.PriceAlertLimit);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the dictionary has one key and that key's list has exactly one
        /// entry. {(s,c):[a]} gives true, {(s,c):[a,b]} gives false, two keys give false, and an
        /// empty dictionary gives false.
        /// </summary>
        private static bool needToActivateAlert(IDictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>> alertsData)
        {
            // we should prevent from activating of more than one alert
            if (alertsData.Count == 1)
            {
                foreach (var indaxAlert in alertsData.Values)
                {
                    if (indaxAlert.Count == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Study alerts and condition alerts draw on separate budgets. Each key pairs a symbol
        /// (First) with a chart (Second).
        /// </summary>
        private void addIndicatorAlertsUpToLimit(IDictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>> alertsData)
        {
            var studiesToAdd = _alertViewLauncher.AvailableStudyAlertCount;
            var conditionsToAdd = _alertViewLauncher.AvailableConditionAlertCount;
            var activateFirstAlert = needToActivateAlert(alertsData);
            foreach (var studyData in alertsData)
            {
                // The call takes the chart first, so the key's Second comes before its First.
                var analyticsSm = _analyticsController.GetStudyManagerForIcViewsLaunching(studyData.Key.Second, studyData.Key.First);
                if (analyticsSm == null)
                {
                    continue;
                }
                foreach (var indicatorData in studyData.Value)
                {
                    // The study and curve are looked up by tag in this chart's study manager. The
                    // alert therefore targets the manager's own objects, not the ones carried in
                    // indicatorData.
                    var curve = analyticsSm.GetStudyByTag(indicatorData.Study.Tag).Curves.GetCurveByTag(indicatorData.Curve.Tag);
                    var chartCaption = analyticsSm.BuildChartSpecification().GetLongCaption(true);
                    // IsCondition picks which budget is used. Example: with one condition slot and
                    // no study slots, the first condition is added, and every study output
                    // produces an exceeding message that cites StudyAlertLimit.
                    if (indicatorData.IsCondition)
                    {
                        // The condition is found on the curve by the name carried in
                        // indicatorData.
                        var condition = curve.Conditions.Find(indicatorData.Condition.Name);
                        if (conditionsToAdd != 0)
                        {
                            if (!_alertViewLauncher.AddConditionAlert(analyticsSm, condition, activateFirstAlert))
                            {
                                _systemMessageSender.Send(Resource.FailedToAddConditionAlert, condition.Title, chartCaption, analyticsSm.Symbol);
                            }
                            else
                            {
                                conditionsToAdd--;
                            }
                        }
                        else
                        {
                            // notify about the exceeded alerts count
                            string owner = string.Format(Resource.FailedToAddConditionAlert, condition.Title, chartCaption, analyticsSm.Symbol);
                            // The exceeding message for conditions reports ConditionAlertLimit,
                            // not the study limit.
                            _systemMessageSender.Send(Resource.AlertsCountExceeding, owner, _alertViewLauncher.ConditionAlertLimit);
                        }
                    }
                    else
                    {
                        // The study output is found on the curve by the name carried in
                        // indicatorData.
                        var studyOutput = curve.StudyOutputs.Find(indicatorData.Output.Name);
                        if (studiesToAdd != 0)
                        {
                            if (!_alertViewLauncher.AddStudyAlert(curve, studyOutput, activateFirstAlert))
                            {
                                _systemMessageSender.Send(Resource.FailedToAddStudyAlert, studyOutput.Title, chartCaption, analyticsSm.Symbol);
                            }
                            else
                            {
                                studiesToAdd--;
                            }
                        }
                        else
                        {
                            // notify about the exceeded alerts count
                            string owner = string.Format(Resource.FailedToAddStudyAlert, studyOutput.Title, chartCaption, analyticsSm.Symbol);
                            _systemMessageSender.Send(Resource.AlertsCountExceeding, owner, _alertViewLauncher.StudyAlertLimit);
                        }
                    }
                }
            }
        }
    }
}
