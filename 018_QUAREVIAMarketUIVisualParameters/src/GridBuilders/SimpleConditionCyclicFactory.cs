/*
 * Hands out a new, active simple condition on each call, stepping cyclically through the operators
 * that the current data type supports. UpdateMetadata rebuilds the operator list and the cursor
 * into it only when the conditional-coloring data type changes. Otherwise the cursor is kept, so
 * successive GetNextCondition calls keep cycling.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
    using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;

    internal sealed class SimpleConditionCyclicFactory
    {
        public SimpleConditionCyclicFactory(ISimpleConditionMetadata metadata)
        {
            _metadata = metadata.EnsureArgumentNotNull("metadata");
            // _dataType still holds its default value here, so this is the list for that default
            // type until UpdateMetadata is called with another type.
            _operators = new List<ConditionOperator>(
                ConditionBase.GetSupportedOperators(_dataType, _metadata.ConditionOperatorCaptions.Values));
            // The cursor starts on the default operator, so the first GetNextCondition yields the
            // operator after it; if the default is not in the list, IndexOf gives -1 and the first
            // call yields index 0.
            _counter = _operators.IndexOf(
                FilteringGroupMetadata.GetDefaultConditionOperator(_dataType));
        }

        public void UpdateMetadata(VisualParameters visualParameters)
        {
            var dataType = visualParameters == null || visualParameters.ConditionalColoring == null
                ? DataType.None
                : visualParameters.ConditionalColoring.DataType;

            // The same type means the same operator list, so the cursor is kept and cycling
            // continues where it left off.
            if (_dataType == dataType)
            {
                return;
            }
            _operators = new List<ConditionOperator>(
                ConditionBase.GetSupportedOperators(dataType, _metadata.ConditionOperatorCaptions.Values));
            _counter = _operators.IndexOf(
                FilteringGroupMetadata.GetDefaultConditionOperator(dataType));
            _dataType = dataType;
        }

        public SimpleCondition GetNextCondition()
        {
            // Wraps around: with 3 operators and the cursor at 2, (2 + 1) % 3 gives 0. The list
            // must not be empty, or the modulo throws.
            _counter = (_counter + 1) % _operators.Count;
            var simpleCondition = new SimpleCondition();
            // Reset runs first so that the operator, flags and parameters set below override
            // whatever it assigns.
            _metadata.Reset(simpleCondition);
            simpleCondition.Operator = _operators[_counter];
            simpleCondition.IsActive = true;
            simpleCondition.IsInitialized = true;
            var defaultConditionParameter = FilteringGroupMetadata.GetDefaultParameter(_dataType);
            // Every parameter slot gets the same default value for the current data type.
            for (var i = 0; i < simpleCondition.Parameters.Length; i++)
            {
                simpleCondition.Parameters[i] = defaultConditionParameter;
            }
            return simpleCondition;
        }

        private List<ConditionOperator> _operators;
        private int _counter;
        private readonly ISimpleConditionMetadata _metadata;
        private DataType _dataType;
    }
}
