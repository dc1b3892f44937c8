/*
 * Keeps the outputs of a study curve as a collection keyed by output name, with one output built
 * per curve output index. An output is built either from the curve's per-index GUID, name, title,
 * color and visibility plus the cached definition's CanBeVisible, or, when a template collection
 * supplies an output with the same name, from that template's identity and display settings. In
 * both cases offset, expression identifier and price formatting come from the curve. Merge
 * reconciles the collection with a new curve: outputs whose names survive are updated in place,
 * new names get fresh outputs, and outputs that vanished have their calculation disabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Market.Service.StudyEngine.Expression;
using QUAREVIA.Market.Service.StudyEngineContract;
using ColorConverter = QUAREVIA.Framework.Core.Utility.ColorConverter;

namespace QUAREVIA.Market.Service.StudyEngine
{
    /// <summary>
    /// GetKeyForItem makes the output name the key, so Contains in Merge checks names.
    /// </summary>
    internal sealed class StudyOutputs : MarketIndicators<IStudyOutput>
    {
        private readonly IPriceFormatter _priceFormatter;
        private readonly IScaleProvider _scaleProvider;
        private readonly IExpressionProvider _expressionProvider;
        private readonly IStudyOutputDefinitionCache _studyOutputDefinitionCache;

        /// <summary>
        /// Builds every output from the curve alone; the definition cache must not be null, while
        /// the other services are stored as given and passed on to each output.
        /// </summary>
        public StudyOutputs(IScaleProvider scaleProvider, IExpressionProvider expressionProvider,
            TimeSeriesSpecification timeSeriesSpecification, ICQGCurve quareviaCurve, IStudyOutputDefinitionCache studyOutputDefinitionCache,
            IPriceFormatter priceFormatter)
        {
            _studyOutputDefinitionCache = studyOutputDefinitionCache.EnsureArgumentNotNull("studyOutputDefinitionCache");
            _scaleProvider = scaleProvider;
            _expressionProvider = expressionProvider;
            _priceFormatter = priceFormatter;
            initializeCollection(quareviaCurve, timeSeriesSpecification);
        }

        /// <summary>
        /// Like the first constructor, but an output whose name is found in templateStudyOutputs
        /// copies that template's id, title, color and visibility flags instead of reading them
        /// from the curve.
        /// </summary>
        public StudyOutputs(IMarketIndicators<IStudyOutput> templateStudyOutputs,
            IScaleProvider scaleProvider, IExpressionProvider expressionProvider,
            TimeSeriesSpecification timeSeriesSpecification, ICQGCurve quareviaCurve, IStudyOutputDefinitionCache studyOutputDefinitionCache,
            IPriceFormatter priceFormatter)
        {
            _studyOutputDefinitionCache = studyOutputDefinitionCache.EnsureArgumentNotNull("studyOutputDefinitionCache");
            _scaleProvider = scaleProvider;
            _expressionProvider = expressionProvider;
            _priceFormatter = priceFormatter;
            initializeCollection(templateStudyOutputs, quareviaCurve, timeSeriesSpecification);
        }

        public void Merge(ICQGCurve newQuareviaCurve, TimeSeriesSpecification timeSeriesSpecification)
        {
            int newOutputCount = newQuareviaCurve.OutputCount;
            // Snapshot the current outputs before Clear so they can be matched by name and reused;
            // whatever remains in this list after the loop is the set of outputs that vanished.
            List<IStudyOutput> removedOutputList = new List<IStudyOutput>(this);
            Clear();
            Guid studyTypeId = getStudyTypeId(newQuareviaCurve);
            for (int newOutputIndex = 0; newOutputIndex < newOutputCount; newOutputIndex++)
            {
                string newOutputName = newQuareviaCurve.OutputName[newOutputIndex];
                // Example: old outputs A and B with new curve outputs B and C leave B updated and
                // moved to index 0, C newly created, and A disabled.
                IStudyOutput studyOutput = removedOutputList.Find(output => output.Name == newOutputName);
                if (studyOutput == null)
                {
                    studyOutput = createStudyOutput(newQuareviaCurve, newOutputIndex, timeSeriesSpecification, studyTypeId);
                }
                else
                {
                    updateOutput(studyOutput, newQuareviaCurve, newOutputIndex, timeSeriesSpecification, studyTypeId);
                    // Removing the match keeps a reused output from being disabled at the end.
                    removedOutputList.Remove(studyOutput);
                }
                // If the curve lists a name twice, the second occurrence is built as a fresh
                // output, then logged and discarded, so the first one stays.
                if (Contains(newOutputName))
                {
                    Log.Warn("[StudyOutputs.Merge] Output has been already added. OutputName: {0}.", newOutputName);
                }
                else
                {
                    Add(studyOutput);
                }
            }

            // Outputs matched by no new name are already out of the collection; here their
            // calculation is also switched off.
            DisableOutputsCalculation(removedOutputList);
        }

        public void DisableOutputsCalculation(IEnumerable<IStudyOutput> studyOutputs)
        {
            // The foreach casts each item to StudyOutput, so an element of any other IStudyOutput
            // type raises InvalidCastException.
            foreach (StudyOutput studyOutput in studyOutputs)
            {
                studyOutput.DisableCalculation();
            }
        }

        protected override string GetKeyForItem(IStudyOutput item)
        {
            return item.Name;
        }

        private void initializeCollection(ICQGCurve quareviaCurve, TimeSeriesSpecification timeSeriesSpecification)
        {
            // A null template sends every output down the curve-based path.
            initializeCollection(null, quareviaCurve, timeSeriesSpecification);
        }

        private void initializeCollection(IMarketIndicators<IStudyOutput> templateStudyOutputs, ICQGCurve quareviaCurve,
            TimeSeriesSpecification timeSeriesSpecification)
        {
            // Resolved once per curve and reused for every output's definition lookup.
            Guid studyTypeId = getStudyTypeId(quareviaCurve);
            int outputCount = quareviaCurve.OutputCount;
            for (int outputIndex = 0; outputIndex < outputCount; outputIndex++)
            {
                // Templates are matched by the curve's output name at this index, not by position.
                IStudyOutput templateOutput = templateStudyOutputs != null ? templateStudyOutputs.Find(quareviaCurve.OutputName[outputIndex]) :null;
                IStudyOutput studyOutput;
                if (templateOutput != null)
                {
                    studyOutput = createStudyOutput(templateOutput, quareviaCurve, outputIndex, timeSeriesSpecification);
                }
                else
                {
                    studyOutput = createStudyOutput(quareviaCurve, outputIndex, timeSeriesSpecification, studyTypeId);
                }
                Add(studyOutput);
            }
        }

        private IStudyOutput createStudyOutput(ICQGCurve quareviaCurve, int outputIndex, TimeSeriesSpecification timeSeriesSpecification,
            Guid studyTypeId)
        {
            Guid outputId = new Guid(quareviaCurve.OutputGUID[outputIndex]);
            string outputName = quareviaCurve.OutputName[outputIndex];
            string outputTitle = quareviaCurve.OutputTitle[outputIndex];
            int offset = quareviaCurve.Offset;
            // HasColors applies to the whole curve; when it is false every output gets Color.Empty
            // instead of its per-index color.
            Color color = Convert.ToBoolean(quareviaCurve.HasColors) ? ColorConverter.ConvertToColor(quareviaCurve.OutputColor[outputIndex]) : Color.Empty;
            // The definition contributes only CanBeVisible; the current visibility itself comes
            // from the curve.
            var studyOutputDefinition = _studyOutputDefinitionCache.GetStudyOutputDefinition(studyTypeId, outputName);
            bool visibility = Convert.ToBoolean(quareviaCurve.OutputVisible[outputIndex]);

            // Both objects are bound to this curve and index, which is why updateOutput rebuilds
            // them whenever an output is reused at a new curve or position.
            OutputExpressionIdentifier quareviaOutputExpressionIdentifier = new OutputExpressionIdentifier(quareviaCurve, outputIndex);
            PriceDisplaySpecificationModifier priceDisplaySpecificationModifier = new PriceDisplaySpecificationModifier(_priceFormatter, quareviaCurve, outputIndex);
            return new StudyOutput(outputId, outputName, outputTitle, color, outputIndex, visibility,
                studyOutputDefinition.CanBeVisible, priceDisplaySpecificationModifier,
                _scaleProvider, _expressionProvider, timeSeriesSpecification, quareviaOutputExpressionIdentifier, offset, _priceFormatter);
        }

        private IStudyOutput createStudyOutput(IStudyOutput templateStudyOutput,
            ICQGCurve quareviaCurve, int outputIndex, TimeSeriesSpecification timeSeriesSpecification)
        {
            // Identity, title, color and both visibility flags come from the template; offset,
            // expression identifier and price formatting still come from the curve at this index.
            Guid outputId = templateStudyOutput.TypeId;
            string outputName = templateStudyOutput.Name;
            string outputTitle = templateStudyOutput.Title;
            Color color = templateStudyOutput.Color;
            bool visibility = templateStudyOutput.IsVisible;
            bool canBeVisible = templateStudyOutput.CanBeVisible;
            int offset = quareviaCurve.Offset;

            OutputExpressionIdentifier quareviaOutputExpressionIdentifier = new OutputExpressionIdentifier(quareviaCurve, outputIndex);
            PriceDisplaySpecificationModifier priceDisplaySpecificationModifier = new PriceDisplaySpecificationModifier(_priceFormatter, quareviaCurve, outputIndex);
            return new StudyOutput(outputId, outputName, outputTitle, color, outputIndex, visibility, canBeVisible, priceDisplaySpecificationModifier,
                _scaleProvider, _expressionProvider, timeSeriesSpecification, quareviaOutputExpressionIdentifier, offset, _priceFormatter);
        }

        private void updateOutput(IStudyOutput studyOutput, ICQGCurve newQuareviaCurve, int outputIndex, TimeSeriesSpecification timeSeriesSpecification,
            Guid studyTypeId)
        {
            // The cast reaches the concrete class's setters; outputs in this collection are
            // created as StudyOutput.
            StudyOutput studyOutputToUpdate = (StudyOutput)studyOutput;
            studyOutputToUpdate.Title = newQuareviaCurve.OutputTitle[outputIndex];
            // Looked up by the existing output's name, which equals the new curve's name at
            // outputIndex because Merge matched on it.
            var studyOutputDefinition = _studyOutputDefinitionCache.GetStudyOutputDefinition(studyTypeId, studyOutputToUpdate.Name);
            studyOutputToUpdate.CanBeVisible = studyOutputDefinition.CanBeVisible;
            studyOutputToUpdate.IsVisible = Convert.ToBoolean(newQuareviaCurve.OutputVisible[outputIndex]);
            bool hasColors = Convert.ToBoolean(newQuareviaCurve.HasColors);
            studyOutputToUpdate.Color = hasColors ? ColorConverter.ConvertToColor(newQuareviaCurve.OutputColor[outputIndex]) : Color.Empty;
            // The output may sit at another position in the new curve, so its index, offset,
            // expression identifier and price formatting modifier are all refreshed from the new
            // curve.
            studyOutputToUpdate.Index = outputIndex;
            studyOutputToUpdate.SetOffset(newQuareviaCurve.Offset);
            OutputExpressionIdentifier quareviaOutputExpressionIdentifier = new OutputExpressionIdentifier(newQuareviaCurve, outputIndex);
            studyOutputToUpdate.ReplaceExpression(quareviaOutputExpressionIdentifier, timeSeriesSpecification);
            PriceDisplaySpecificationModifier priceDisplaySpecificationModifier = new PriceDisplaySpecificationModifier(_priceFormatter, newQuareviaCurve, outputIndex);
            studyOutputToUpdate.ReplacePriceDisplaySpecificationModifier(priceDisplaySpecificationModifier);
        }

        private static Guid getStudyTypeId(ICQGCurve quareviaCurve)
        {
            // The study type id is taken from the study that owns the curve.
            return AOUtils.GetStudyTypeId((ICQGStudy)quareviaCurve.GetStudy());
        }
    }
}
