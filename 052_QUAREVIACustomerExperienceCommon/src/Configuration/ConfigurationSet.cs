using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.CustomerExperience.Common.Instructions;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    #region ConfigurationSet class
    /// <summary>
    /// Filter configuration and aggregation configuration.
    /// </summary>
    [Serializable]
    public class ConfigurationSet : ConfigurationSetData
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the ConfigurationSet class.
        /// </summary>
        /// <remarks>
        /// Required for serialization
        /// </remarks>
        public ConfigurationSet()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConfigurationSet class.
        /// </summary>
        /// <param name="data">Configuration set data</param>
        public ConfigurationSet(ConfigurationSetData data)
            : base(QUAREVIAUtils.EnsureArgumentNotNull(data).ID, data.Name, data.OperationMode, data.Schedule, data.BinaryDataUploadMode, data.MaxBinaryDataUploadSpeedKBps, data.UseSpecifiedUploadModeOnly)
        {
        }

        #endregion

        /// <summary>
        /// Set filter and aggregation configuration.
        /// </summary>
        /// <param name="filterConfigs">Filtering configurations</param>
        /// <param name="aggregationConfigs">Aggregation configurations</param>
        /// <remarks>
        /// Contains only generic code - no reference to uControl.Customer, neither UI, no DataModelField...
        /// </remarks>
        public void SetFilterAndAggregationConfiguration(IEnumerable<FilterConfigurationBase> filterConfigs, IEnumerable<AggregationConfiguration> aggregationConfigs)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(filterConfigs, "filterConfigs");
            QUAREVIAUtils.VerifyArgumentNotNull(aggregationConfigs, "aggregationConfigs");

            // Calling this again replaces all filter instructions; the cached validation result is
            // not reset here, so a result computed earlier keeps being returned by
            // ValidationResult.
            _filterInstructions.Clear();
            foreach (FilterConfigurationBase filterConfig in filterConfigs)
            {
                _filterInstructions.Add(InstructionFactory.CreateFilterInstruction(filterConfig));
            }

            // Aggregations are rebuilt independently of filters, so both input sequences must be
            // passed even when only one kind changes.
            _aggregationInstructions.Clear();
            foreach (AggregationConfiguration aggregationConfig in aggregationConfigs)
            {
                _aggregationInstructions.Add(InstructionFactory.CreateAggregationInstruction(aggregationConfig));
            }
        }

        /// <summary>
        /// Sets the action configuration instructions.
        /// </summary>
        /// <param name="actionConfigurationRawEnumerable">Action configuration enumerable.</param>
        public void SetActionConfiguration(IEnumerable<ActionConfigurationRaw> actionConfigurationRawEnumerable)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(actionConfigurationRawEnumerable, "actionConfigurationRawEnumerable");

            // Replaces every previous action instruction; an empty sequence leaves the set without
            // actions.
            _actionInstructions.Clear();
            foreach (ActionConfigurationRaw actionConfigurationRaw in actionConfigurationRawEnumerable)
            {
                _actionInstructions.Add(new ActionInstruction(actionConfigurationRaw));
            }
        }

        /// <summary>
        /// Sets the Agent plug-in configuration instructions.
        /// </summary>
        /// <param name="configs">Agent plug-in configurations.</param>
        public void SetAgentPluginConfiguration(IEnumerable<AgentPluginConfigurationRaw> configs)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(configs, "configs");
            
            // The same list is later pruned in place by Validate, so settings that fail to
            // configure disappear from AgentPluginSettings after validation.
            _agentPluginSettings.Clear();
            _agentPluginSettings.AddRange(configs);
        }
        
        /// <summary>
        /// Gets the list of filter and aggregation instructions.
        /// </summary>
        public IEnumerable<BaseFilterOrAggregationInstruction> FilterAndAggregationInstructions
        {
            get
            {
                // A fresh list is built on every access, with filters first and aggregations
                // after, so callers can keep or modify it without affecting this set.
                var combinedList = new List<BaseFilterOrAggregationInstruction>();
                foreach (FilterInstruction fi in _filterInstructions)
                {
                    combinedList.Add(fi);
                }
                foreach (BaseAggregationInstruction ai in _aggregationInstructions)
                {
                    combinedList.Add(ai);
                }
                return combinedList;
            }
        }

        /// <summary>
        /// Gets the list of action instructions.
        /// </summary>
        public IEnumerable<ActionInstruction> ActionInstructions
        {
            get { return _actionInstructions; }
        }

        /// <summary>
        /// Gets the plug-in configurations list.
        /// </summary>
        public IEnumerable<AgentPluginConfigurationRaw> AgentPluginSettings
        {
            get { return _agentPluginSettings; }
        }

        /// <summary>
        /// Gets whether Agent can process this configuration or not. Agent is not able to process configurations with unknown operation modes.
        /// </summary>
        public bool AgentCanProcess
        {
            get { return ValidationResult.AgentCanProcess; }
        }

        /// <summary>
        /// Gets whether the configuration set is valid or not.
        /// </summary>
        public bool Valid
        {
            get { return ValidationResult.Valid; }
        }

        /// <summary>
        /// Gets detailed information about configuration validity.
        /// </summary>
        public ConfigurationSetValidationResult ValidationResult
        {
            get
            {
                // Validation runs lazily once; after that the stored result is reused until
                // Validate is called explicitly again.
                if (_validationResult == null)
                {
                    Validate();
                }

                return _validationResult;
            }
        }

        /// <summary>
        /// Validates the configuration set and verifies its usability for agent
        /// </summary>
        public void Validate()
        {
            // Invalid plug-in settings are removed before any coherence items are built, so their
            // data elements neither satisfy nor conflict with other steps' inputs.
            DetectMissingVerifyAndRemoveInvalidPluginConfigurations(_agentPluginSettings);

            // create coherence items from plug-in configuration (plug-ins can be placed in the middle)
            List<CoherenceItem> pluginsCoherenceItemCollection = new List<CoherenceItem>();
            // Duplicate outputs are checked among plug-ins, aggregations and filters only; actions
            // have no output name and would otherwise all collide on null.
            pluginsCoherenceItemCollection.AddRange(createCoherenceItems(_agentPluginSettings));
            pluginsCoherenceItemCollection.AddRange(createCoherenceItems(_aggregationInstructions));
            pluginsCoherenceItemCollection.AddRange(createCoherenceItems(_filterInstructions));
            IEnumerable<Pair<CoherenceItem>> ambiguousInputOutputList = DetectAmbiguousInputOutput(pluginsCoherenceItemCollection);

            // create coherence items from action configuration (action can be placed only at the end)
            List<CoherenceItem> actionsCoherenceItemCollection = new List<CoherenceItem>();
            actionsCoherenceItemCollection.AddRange(createCoherenceItems(_agentPluginSettings));
            actionsCoherenceItemCollection.AddRange(createCoherenceItems(_aggregationInstructions));
            actionsCoherenceItemCollection.AddRange(createCoherenceItems(_filterInstructions));
            // Actions are included only for linkage checks: their inputs must be produced by some
            // plug-in, aggregation or filter.
            actionsCoherenceItemCollection.AddRange(createCoherenceItems(_actionInstructions));
            IEnumerable<CoherenceItem> incompleteChains = DetectInputOutputInconsistency(actionsCoherenceItemCollection);

            // create coherence items from aggregation and filter configuration (loops are searched among them only)
            List<CoherenceItem> aggregationsCoherenceItemCollection = new List<CoherenceItem>();
            // Plug-ins have no input, so they can never take part in a loop and are left out of
            // loop detection.
            aggregationsCoherenceItemCollection.AddRange(createCoherenceItems(_aggregationInstructions));
            aggregationsCoherenceItemCollection.AddRange(createCoherenceItems(_filterInstructions));
            IEnumerable<IEnumerable<CoherenceItem>> loops = DetectInputOutputLoops(aggregationsCoherenceItemCollection);

            _validationResult = new ConfigurationSetValidationResult(incompleteChains, ambiguousInputOutputList, loops);
        }

        /// <summary>
        /// Detects missing Verify of Plugin configuration and detects out-of-date configuration and removes them
        /// </summary>
        /// <param name="agentPluginConfigurations">Plugin configuration array.</param>
        internal static void DetectMissingVerifyAndRemoveInvalidPluginConfigurations(IList<AgentPluginConfigurationRaw> agentPluginConfigurations)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(agentPluginConfigurations, "agentPluginConfiguration");

            // Iterating backwards keeps the indexes of unvisited items valid while RemoveAt
            // shrinks the list.
            for (int i = agentPluginConfigurations.Count - 1; i >= 0; i--)
            {
                var agentPluginConfigurationRaw = agentPluginConfigurations[i];
                try
                {
                    IAgentPluginConfiguration agentPluginConfiguration = agentPluginConfigurationRaw.GetConfigurationInstance();
                    // A null instance or one reporting IsConfigured false is treated the same as a
                    // failure and dropped.
                    if (agentPluginConfiguration == null || !agentPluginConfiguration.IsConfigured)
                    {
                        Log.Warn("Failed to analyse configuration of '{0}'. Plugin will be disabled (removed from the agent plug-ins list).", agentPluginConfigurationRaw);
                        agentPluginConfigurations.RemoveAt(i);
                    }
                }
                catch (Exception e)
                {
                    Log.Warn(e, "Failed to analyse configuration of '{0}'. Plugin will be disabled (removed from the agent plug-ins list).", agentPluginConfigurationRaw);
                    agentPluginConfigurations.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Detects the input and output inconsistency.
        /// </summary>
        /// <param name="operationElementCollection">The operation element collection.</param>
        /// <returns>
        /// list of items whose input or output is not properly linked.
        /// </returns>
        internal static IEnumerable<CoherenceItem> DetectInputOutputInconsistency(IEnumerable<CoherenceItem> operationElementCollection)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(operationElementCollection, "operationElementCollection");

            List<CoherenceItem> unlinkedCoherenceItems = new List<CoherenceItem>();
            var coherenceItemList = new List<CoherenceItem>(operationElementCollection);

            foreach (CoherenceItem operationElement in operationElementCollection)
            {
                // An item with an empty input counts as referenced, which is how plug-ins (input
                // null) pass this check.
                bool isItemReferenced = coherenceItemList.Exists(
                    operationElementFromCollection => string.Equals(operationElementFromCollection.OutputName, operationElement.InputName, StringComparison.InvariantCultureIgnoreCase) ||
                                                      string.IsNullOrEmpty(operationElement.InputName));
                // Despite its name, this flags filters or aggregations missing an input or an
                // output, which makes them unlinked too.
                bool isItemValid = (operationElement.ItemType is FilterConfigurationBase || operationElement.ItemType is AggregationConfiguration) && (string.IsNullOrEmpty(operationElement.InputName) || string.IsNullOrEmpty(operationElement.OutputName));

                if (!isItemReferenced || isItemValid)
                {
                    unlinkedCoherenceItems.Add(operationElement);
                }
            }

            return unlinkedCoherenceItems;
        }

        /// <summary>
        /// Detects inputs and outputs loops.
        /// </summary>
        /// <param name="operationElementCollection">The operation element collection.</param>
        /// <returns>
        /// list of item chains that represents all loops.
        /// </returns>
        internal static IEnumerable<IEnumerable<CoherenceItem>> DetectInputOutputLoops(IEnumerable<CoherenceItem> operationElementCollection)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(operationElementCollection, "filtrAggregationElements");

            var allLoops = new List<IEnumerable<CoherenceItem>>();
            var coherenceItemList = new List<CoherenceItem>(operationElementCollection);

            // mark as loop nodes with mutual result and input (i.e. Input X -> Output X)
            foreach (CoherenceItem item in coherenceItemList)
            {
                // An item whose input equals its own output (case-insensitive) is a one-node loop,
                // recorded as [item, item].
                if (String.Equals(item.InputName, item.OutputName, StringComparison.InvariantCultureIgnoreCase))
                {
                    var operationElements = new List<CoherenceItem>();
                    operationElements.Add(item);
                    operationElements.Add(item);

                    allLoops.Add(new List<CoherenceItem>(operationElements));
                }
            }

            // prevent detected nodes to be in the next search
            if (!CollectionsUtil.IsEmpty(coherenceItemList) && !CollectionsUtil.IsEmpty(allLoops))
            {
                foreach (List<CoherenceItem> sameResultInputItem in allLoops)
                {
                    // Self-loops are removed so the chain walk below does not revisit them and
                    // report them a second time.
                    coherenceItemList.Remove(sameResultInputItem[0]);
                }
            }

            // mark as loop nodes those nodes that are in the circle
            while (coherenceItemList.Count > 0)
            {
                var loopsBridges = new List<CoherenceItem>();
                // Each pass follows one chain backwards from an arbitrary item through the
                // producer of its input until the chain ends or repeats.
                CoherenceItem currentCoherenceItem = coherenceItemList[0];
                loopsBridges.Add(currentCoherenceItem);
                while (!string.IsNullOrEmpty(currentCoherenceItem.InputName) && (getElementByOutputName(coherenceItemList, currentCoherenceItem.InputName) != null))
                {
                    currentCoherenceItem = getElementByOutputName(coherenceItemList, currentCoherenceItem.InputName);
                    // The index is looked up before the item is appended, so a hit means the chain
                    // has returned to an earlier node; e.g. A<-B<-C<-A gives [A,B,C,A] from index
                    // 0.
                    int index = getIndex(loopsBridges, currentCoherenceItem);
                    loopsBridges.Add(currentCoherenceItem);

                    if (index >= 0)
                    {
                        int length = loopsBridges.Count - index;
                        allLoops.Add(new List<CoherenceItem>(loopsBridges.GetRange(index, length)));
                        break;
                    }
                }

                foreach (CoherenceItem i in loopsBridges)
                {
                    // Every node visited in this walk is removed, so the outer loop always
                    // terminates and each node is walked at most once.
                    coherenceItemList.Remove(i);
                }
            }

            return allLoops;
        }

        /// <summary>
        /// Detect the fact that for one input is more than one output
        /// </summary>
        /// <param name="operationElementCollection">The operation element collection.</param>
        /// <returns>
        /// list of pairs that represents all ambiguous input - output values pairs
        /// </returns>
        internal static IEnumerable<Pair<CoherenceItem>> DetectAmbiguousInputOutput(IEnumerable<CoherenceItem> operationElementCollection)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(operationElementCollection, "operationElementCollection");

            var ambiguousInputOutputList = new List<Pair<CoherenceItem>>();
            var coherenceItemList = new List<CoherenceItem>(operationElementCollection);

            // Every unordered pair is compared once; three items with the same output produce
            // three pairs.
            for (int i = 0; i < coherenceItemList.Count - 1; i++)
            {
                for (int j = i + 1; j < coherenceItemList.Count; j++)
                {
                    // Null outputs also compare equal here, so two items without an output name
                    // are reported as a pair.
                    if (string.Equals(coherenceItemList[i].OutputName, coherenceItemList[j].OutputName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ambiguousInputOutputList.Add(new Pair<CoherenceItem>(coherenceItemList[i], coherenceItemList[j]));
                    }
                }
            }

            return ambiguousInputOutputList;
        }

        /// <summary>
        /// Detect the first common node of loop.
        /// </summary>
        /// <param name="firstCollection">The first collection.</param>
        /// <param name="secondStr">The item to look for (by output name).</param>
        /// <returns>
        ///  A common node index in the first list
        /// </returns>
        private static int getIndex(List<CoherenceItem> firstCollection, CoherenceItem secondStr)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(firstCollection, "firstCollection");
            QUAREVIAUtils.VerifyArgumentNotNull(secondStr, "secondStr");

            // Items are matched by output name, not by reference; -1 means the name is not yet in
            // the chain.
            return firstCollection.FindIndex(
                firstStr => string.Equals(firstStr.OutputName, secondStr.OutputName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Gets the CoherenceItem by OutputName property
        /// </summary>
        /// <param name="collection">The CoherenceItem collection.</param>
        /// <param name="outputName">The output name.</param>
        /// <returns>
        /// The CoherenceItem by OutputName property in sending collection
        /// </returns>
        private static CoherenceItem getElementByOutputName(List<CoherenceItem> collection, string outputName)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(collection, "collection");
            // Callers must only pass a non-empty input name, which is why the loop walk checks
            // IsNullOrEmpty first.
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(outputName, "outputName");

            return collection.Find(
                operationElementFromCollection => string.Equals(operationElementFromCollection.OutputName, outputName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Creates the coherence items from action instructions.
        /// </summary>
        /// <param name="actionInstructions">Action Instructions.</param>
        /// <returns>
        /// List of <see cref="CoherenceItem"/> objects that represents the relationship between all plug-ins.
        /// </returns>
        private static List<CoherenceItem> createCoherenceItems(IEnumerable<ActionInstruction> actionInstructions)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(actionInstructions, "actionInstructions");

            List<CoherenceItem> coherenceItems = new List<CoherenceItem>();
            foreach (ActionInstruction agentPluginPluginConfigurationBase in actionInstructions)
            {
                try
                {
                    foreach (string dataElement in agentPluginPluginConfigurationBase.DataElements)
                    {
                        // Action items have an input but no output, so nothing can be chained
                        // after an action.
                        coherenceItems.Add(new CoherenceItem(dataElement, null, String.Format("{0}.{1}", agentPluginPluginConfigurationBase.Name, dataElement), agentPluginPluginConfigurationBase));
                    }
                }
                catch (Exception e)
                {
                    // A failing action is logged and contributes no items, so it is silently
                    // absent from the linkage check.
                    Log.Error(e, "Failed to create coherence items for action instruction '{0}'.", agentPluginPluginConfigurationBase.Name);
                }
            }

            return coherenceItems;
        }

        /// <summary>
        /// Creates the coherence items from filter instructions.
        /// </summary>
        /// <param name="filterInstructions">Filter Instructions.</param>
        /// <returns>
        /// List of <see cref="CoherenceItem"/> objects that represents the relationship between all plug-ins.
        /// </returns>
        private static List<CoherenceItem> createCoherenceItems(IEnumerable<FilterInstruction> filterInstructions)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(filterInstructions, "filterInstructions");

            List<CoherenceItem> coherenceItems = new List<CoherenceItem>();
            foreach (FilterInstruction baseFilter in filterInstructions)
            {
                // Filters use their name as both output and identifier, so two filters with the
                // same name show up as ambiguous outputs.
                coherenceItems.Add(new CoherenceItem(baseFilter.Input, baseFilter.Name, baseFilter.Name, baseFilter));
            }

            return coherenceItems;
        }

        /// <summary>
        /// Creates the coherence items from aggregation configurations.
        /// </summary>
        /// <param name="aggregationInstructions">Aggregation Instructions.</param>
        /// <returns>
        /// List of <see cref="CoherenceItem"/> objects that represents the relationship between all plug-ins.
        /// </returns>
        private static List<CoherenceItem> createCoherenceItems(IEnumerable<BaseAggregationInstruction> aggregationInstructions)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(aggregationInstructions, "aggregationInstructions");

            List<CoherenceItem> coherenceItems = new List<CoherenceItem>();
            foreach (BaseAggregationInstruction baseAggregation in aggregationInstructions)
            {
                coherenceItems.Add(new CoherenceItem(baseAggregation.Input, baseAggregation.Name, baseAggregation.Name, baseAggregation));
            }

            return coherenceItems;
        }

        /// <summary>
        /// Creates the coherence items.
        /// </summary>
        /// <param name="agentPluginConfigurations">The agent plug-in configurations.</param>
        /// <returns>
        /// List of <see cref="CoherenceItem"/> objects that represents the relationship between all plug-ins.
        /// </returns>
        private static List<CoherenceItem> createCoherenceItems(IEnumerable<AgentPluginConfigurationRaw> agentPluginConfigurations)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(agentPluginConfigurations, "agentPluginConfigurations");

            List<CoherenceItem> coherenceItems = new List<CoherenceItem>();
            foreach (AgentPluginConfigurationRaw agentPluginConfiguration in agentPluginConfigurations)
            {
                try
                {
                    IAgentPluginConfiguration instance = agentPluginConfiguration.GetConfigurationInstance();
                    if (instance != null)
                    {
                        foreach (string dataElement in instance.DataElements)
                        {
                            // Plug-ins are sources only: no input, and each data element becomes a
                            // separate output.
                            coherenceItems.Add(new CoherenceItem(null, dataElement, dataElement, instance));
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Failed to create coherence items for plug-in with ID={0} .", agentPluginConfiguration.PluginID);
                }
            }

            return coherenceItems;
        }
        
        public override bool Equals(object obj)
        {
            var right = obj as ConfigurationSet;
            if (right == null)
            {
                return false;
            }

            return 
                base.Equals(right) &&
                CollectionsUtil.Equals(_filterInstructions, right._filterInstructions) && 
                CollectionsUtil.Equals(_aggregationInstructions, right._aggregationInstructions) &&
                CollectionsUtil.Equals(_actionInstructions, right._actionInstructions) &&
                CollectionsUtil.Equals(_agentPluginSettings, right._agentPluginSettings);
        }

        public override int GetHashCode()
        {
            // A constant hash keeps the hash-equality contract with the collection-based Equals,
            // at the cost of all instances sharing one bucket.
            return 16;
        }

        #region fields

        private ConfigurationSetValidationResult _validationResult;

        private readonly List<FilterInstruction> _filterInstructions = new List<FilterInstruction>();
        private readonly List<BaseAggregationInstruction> _aggregationInstructions = new List<BaseAggregationInstruction>();
        private readonly List<ActionInstruction> _actionInstructions = new List<ActionInstruction>();
        private readonly List<AgentPluginConfigurationRaw> _agentPluginSettings = new List<AgentPluginConfigurationRaw>();

        #endregion
    }
    #endregion
}
