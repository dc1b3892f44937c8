using System;
using System.Collections.Generic;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Service.OptionPricingContextHolderManager.Contract;

using WhatIfParameterData = QUAREVIA.Options.OptionWindow.Controller.Contract.WhatIfParameterData;
using PricingWhatIfParameterData = QUAREVIA.Options.OptionWindow.Service.OptionPricingContextHolderManager.Contract.WhatIfParameterData;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.OptionPricingContextHolderManager
{
    /// <summary>
    /// Manages associations between <see cref="OptionValueCalculationContextId"/>s and context ids.
    /// </summary>
    internal sealed class OptionValueCalculationContextManager : IOptionValueCalculationContextManager, IReleasable
    {
        /// <summary>
        /// Creates a new option value calculation context manager.
        /// </summary>
        /// <param name="optionPricingContextHolderManager">The option pricing context holder manager.</param>
        /// <param name="groupId">The group id.</param>
        public static OptionValueCalculationContextManager Create(IOptionPricingContextHolderManager optionPricingContextHolderManager, Guid groupId)
        {
            // Construction and initialisation are split so that event subscription and loading
            // existing holders happen once the object is fully built.
            var ret = new OptionValueCalculationContextManager(optionPricingContextHolderManager, groupId);
            ret.initialize();
            return ret;
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="optionPricingContextHolderManager">The option pricing context holder manager.</param>
        /// <param name="groupId">The group id.</param>
        private OptionValueCalculationContextManager(IOptionPricingContextHolderManager optionPricingContextHolderManager, Guid groupId)
        {
            _optionPricingContextHolderManager = optionPricingContextHolderManager;
            _groupId = groupId;
            _contextIdToGuidMap = new DualMap<OptionValueCalculationContextId, Guid>();
            _whatIfParameterDataMap = new Dictionary<Guid, WhatIfParameterData>();
        }

        /// <summary>
        /// Merges the option value calculation context identifiers.
        /// </summary>
        /// <param name="optionValueCalculationContextIds">The option value calculation context identifiers.</param>
        public void MergeOptionValueCalculationContextIds(IEnumerable<OptionValueCalculationContextId> optionValueCalculationContextIds)
        {
            // Ids to remove are captured before any adds, so holders created in this pass are
            // never removed in the same pass.
            var removalIds = (from contextId in _contextIdToGuidMap.Keys.Except(optionValueCalculationContextIds)
                              select contextId).ToList();

            // ToList fixes the set of new ids before the loop changes the map, which Except would
            // otherwise read lazily.
            foreach (var optionValueCalculationContextId in optionValueCalculationContextIds.Except(_contextIdToGuidMap.Keys).ToList())
            {
                // A holder is created in the host for each context id that is not yet mapped; the
                // returned guid becomes its key.
                var contextHolderId = _optionPricingContextHolderManager.CreateOptionPricingContextHolder(_groupId, optionValueCalculationContextId.YearCode,
                    optionValueCalculationContextId.MonthCode, optionValueCalculationContextId.OptionType);
                _contextIdToGuidMap.Add(optionValueCalculationContextId, contextHolderId);
            }

            // Removal goes through the host first and then drops the map entry.
            foreach (var contextId in removalIds)
            {
                var guid = _contextIdToGuidMap[contextId];
                removeOptionValueCalculationContext(guid);
            }

            // The what-if map is refreshed after the merge so that newly created holders pick up
            // their parameters.
            var whatIfParameterDataCollection = _optionPricingContextHolderManager.GetWhatIfParameters(_groupId);
            createWhatIfParameterDataMap(whatIfParameterDataCollection);
        }

        /// <summary>
        /// Removes the option value calculation contexts.
        /// </summary>
        public void RemoveOptionValueCalculationContexts()
        {
            // The values are copied first because each removal changes the map being enumerated.
            foreach (var optionValueCalculationContextId in new List<Guid>(_contextIdToGuidMap.Values))
            {
                removeOptionValueCalculationContext(optionValueCalculationContextId);
            }
        }

        /// <summary>
        /// Gets the option value calculation context id.
        /// </summary>
        /// <param name="optionValueCalculationContextId">The option value calculation context id.</param>
        /// <returns>The context id.</returns>
        public Guid GetOptionValueCalculationContextId(OptionValueCalculationContextId optionValueCalculationContextId)
        {
            // The indexer is used directly, so an id that was never merged is not handled here.
            return _contextIdToGuidMap[optionValueCalculationContextId];
        }

        /// <summary>
        /// Gets the what if parameter data from option pricing context holder id.
        /// </summary>
        /// <param name="optionPricingContextHolderId">The option pricing context holder id.</param>
        /// <returns>The what if parameter data.</returns>
        public WhatIfParameterData GetWhatIfParameterData(Guid optionPricingContextHolderId)
        {
            WhatIfParameterData ret;
            if (!_whatIfParameterDataMap.TryGetValue(optionPricingContextHolderId, out ret))
            {
                // A holder with no parameters yet returns the Empty instance instead of null.
                return WhatIfParameterData.Empty;
            }
            return ret;
        }

        /// <summary>
        /// Releases the instance.
        /// </summary>
        public void Release()
        {
            // Release unsubscribes both handlers so the host no longer holds a reference to this
            // manager.
            _optionPricingContextHolderManager.WhatIfParametersChanged -= onWhatIfParametersChanged;
            _optionPricingContextHolderManager.WhatIfParametersReset -= onWhatIfParametersReset;
        }

        /// <summary>
        /// Initializes options editor data.
        /// </summary>
        private void initialize()
        {
            // Handlers are attached before existing holders load, so updates that arrive during
            // loading are not missed.
            _optionPricingContextHolderManager.WhatIfParametersChanged += onWhatIfParametersChanged;
            _optionPricingContextHolderManager.WhatIfParametersReset += onWhatIfParametersReset;

            var idDataCollection = _optionPricingContextHolderManager.GetOptionPricingContextHolderIds(_groupId);
            foreach (var idData in idDataCollection)
            {
                // Holders that already exist in the group are mapped back by year code, month code
                // and option type, so a reopened view reuses them.
                var optionValueCalculationContextId = new OptionValueCalculationContextId(idData.YearCode, idData.MonthCode, idData.OptionType);
                _contextIdToGuidMap.Add(optionValueCalculationContextId, idData.Id);
            }
        }

        /// <summary>
        /// Removes an option value calculation context.
        /// </summary>
        /// <param name="optionValueCalculationContextId">The context id.</param>
        private void removeOptionValueCalculationContext(Guid optionValueCalculationContextId)
        {
            // The host removal is requested even when the guid is not in the map; a missing entry
            // is only logged.
            _optionPricingContextHolderManager.RemoveOptionPricingContextHolder(optionValueCalculationContextId);
            OptionValueCalculationContextId contextId;
            if (_contextIdToGuidMap.TryGetKey(optionValueCalculationContextId, out contextId))
            {
                _contextIdToGuidMap.Remove(contextId);
            }
            else
            {
                Log.Error("[OptionValueCalculationContextManager.removeOptionValueCalculationContexts] Failed to find context identifier {0}.", optionValueCalculationContextId);
            }
        }

        /// <summary>
        /// Handles what if parameters changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void onWhatIfParametersChanged(object sender, DataEventArgs<IEnumerable<PricingWhatIfParameterData>> e)
        {
            createWhatIfParameterDataMap(e.Data);
        }

        /// <summary>
        /// Creates a map from context id to what if parameter data.
        /// </summary>
        /// <param name="whatIfParameterDataCollection">The what if parameter data collection.</param>
        private void createWhatIfParameterDataMap(IEnumerable<PricingWhatIfParameterData> whatIfParameterDataCollection)
        {
            OptionValueCalculationContextId optionValueCalculationContextId;
            Guid contextId;
            foreach (var whatIfParameterData in whatIfParameterDataCollection)
            {
                if (whatIfParameterData.GroupId != _groupId)
                {
                    // Ignore what if parameter data for option pricing context holders belonging to other groups.
                    continue;
                }
                // Incoming data names its holder by year code, month code and option type, not by
                // guid, so the guid is looked up through the map.
                optionValueCalculationContextId = new OptionValueCalculationContextId(whatIfParameterData.YearCode, whatIfParameterData.MonthCode, whatIfParameterData.OptionType);
                if (!_contextIdToGuidMap.TryGetValue(optionValueCalculationContextId, out contextId))
                {
                    Log.Error("[OptionValueCalculationContextManager.createWhatIfParameterDataMap] Failed to find context id for creation parameters {0}, {1}, {2}.",
                        whatIfParameterData.YearCode, whatIfParameterData.MonthCode, whatIfParameterData.OptionType);
                    continue;
                }
                var forViewWhatIfParameterData = new WhatIfParameterData(whatIfParameterData.FormattedUnderlyingPrice,
                    whatIfParameterData.FormattedVolatility, whatIfParameterData.FormattedImpliedVolatilityShift,
                    whatIfParameterData.FormattedInterestRate, whatIfParameterData.FormattedDaysToExpiration);
                // Entries are overwritten, never cleared, so parameters from earlier batches
                // remain until a reset.
                _whatIfParameterDataMap[contextId] = forViewWhatIfParameterData;
            }
        }

        /// <summary>
        /// Handles what if parameters reset.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void onWhatIfParametersReset(object sender, DataEventArgs<Guid> e)
        {
            // A reset for another group leaves this map untouched.
            if (e.Data != _groupId)
            {
                return;
            }
            _whatIfParameterDataMap.Clear();
        }

        private readonly IOptionPricingContextHolderManager _optionPricingContextHolderManager;
        private readonly Guid _groupId;
        private readonly DualMap<OptionValueCalculationContextId, Guid> _contextIdToGuidMap;
        private readonly IDictionary<Guid, WhatIfParameterData> _whatIfParameterDataMap;
    }
}
