/*
 * Keeps the visual parameters (histogram, heatmap, conditional coloring, market depth coloring) of
 * a monitor's columns, rows and cells in step with what the cells display. Parameter changes
 * arrive through Apply, which routes them to the matching providers from the data source;
 * refreshProvider then recolours their cells through refreshProviderData. It also keeps a map of
 * child parameters saved per parent context so they can be restored later, and raises
 * SelectedContextChanged when the control's selection or the model changes. Serialize writes a
 * version byte followed by two counted byte blocks: the applied contexts and the saved child map.
 * Deserialize reads them back and re-applies each context through Apply.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    internal sealed class VisualParametersContextHolder : IMonitorVisualParametersContextHolder, IVisualParametersContextHolder, IArchiveSerializable, IDisposable
    {
        /// <summary>
        /// Written as the first byte by Serialize; Deserialize also accepts version 0, which has
        /// only the body block.
        /// </summary>
        const byte SERIALIZATION_VERSION = 1;

        readonly IMetadataProvider _metadataProvider;
        /// <summary>
        /// Parent context mapped to the saved child contexts whose parameters had at least one
        /// group applied; filled by SaveHiddenContexts and deserialization, emptied per parent by
        /// RestoreHiddenContexts and resetChildContexts.
        /// </summary>
        readonly Dictionary<IVisualParametersContext, IList<IMonitorVisualParametersContext>> _hiddenContexts =
            new Dictionary<IVisualParametersContext, IList<IMonitorVisualParametersContext>>();

        /// <summary>
        /// Control and data source must not be null; the metadata provider is stored unchecked and
        /// only passed on when building the selected mixed context.
        /// </summary>
        public VisualParametersContextHolder(IMonitorControl control, IMonitorDataSource dataSource, IMetadataProvider metadataProvider)
        {
            _control = control.EnsureArgumentNotNull("control");
            _dataSource = dataSource.EnsureArgumentNotNull("dataSource");
            _metadataProvider = metadataProvider;

            // Remains subscribed until Dispose, which removes this handler.
            _control.SelectedContextChanged += onControlSelectedContextChanged;
        }

        public void RefreshModelStructure()
        {
            // The keys are copied first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            foreach (IVisualParametersContext context in new List<IVisualParametersContext>(_hiddenContexts.Keys))
            {
                // A parent whose row no longer exists in the data source loses its saved children.
                if (_dataSource.GetRow(context) == null)
                    _hiddenContexts.Remove(context);
            }

            // Raised even when nothing was removed, so listeners re-read the selection after every
            // structure refresh.
            raiseSelectedContextChanged();
        }

        /// <summary>
        /// Columns are recoloured before rows; neither pass clears cells without applied groups or
        /// marks cells dirty.
        /// </summary>
        public void RefreshData()
        {
            refreshProvidersData(_dataSource.GetColumns());
            refreshProvidersData(_dataSource.GetRows());
        }

        public void SaveHiddenContexts(IVisualParametersContext parentContext, IEnumerable<IMonitorVisualParametersContext> childContexts)
        {
            parentContext.VerifyArgumentNotNull("parentContext");
            childContexts.VerifyArgumentNotNull("childContexts");

            // Only children with an applied group are kept, which also guarantees that each
            // counted child produces a serialized context.
            List<IMonitorVisualParametersContext> children = new List<IMonitorVisualParametersContext>();
            foreach (IMonitorVisualParametersContext child in childContexts)
            {
                if (VisualParameters.IsAnyGroupApplied(child.Parameters))
                    children.Add(child);
            }
            // When no child qualifies, any entry already saved for this parent is left in place
            // rather than replaced.
            if (children.Count != 0)
                _hiddenContexts[parentContext] = children;
        }

        public void RestoreHiddenContexts(IVisualParametersContext parentContext, IEnumerable<IMonitorVisualParametersContext> childContexts)
        {
            parentContext.VerifyArgumentNotNull("parentContext");
            childContexts.VerifyArgumentNotNull("childContexts");

            // Nothing is applied when no children were saved for this parent.
            if (!_hiddenContexts.ContainsKey(parentContext))
                return;

            IList<IMonitorVisualParametersContext> storedChildren = _hiddenContexts[parentContext];
            foreach (IMonitorVisualParametersContext child in childContexts)
            {
                // Matching relies on the equality of the context objects, so only children equal
                // to a stored one get parameters back.
                int index = storedChildren.IndexOf(child);
                if (index != -1)
                {
                    IMonitorVisualParametersContext storedChild = storedChildren[index];
                    // Applied outside preview mode, so the restored parameters take effect as
                    // final values.
                    child.Apply(storedChild.Parameters, false);
                }
            }
            // The entry is dropped after restoring, so each save can be restored only once.
            _hiddenContexts.Remove(parentContext);
        }

        public void RefreshContextInDialog()
        {
            raiseSelectedContextChanged();
        }

        public event EventHandler<EventArgs> SelectedContextChanged;

        IVisualParametersContext IVisualParametersContextHolder.GetSelectedContext()
        {
            return GetSelectedMonitorContext();
        }

        public void Apply(IVisualParametersContext context, VisualParameters parameters, bool isPreviewMode)
        {
            // A mixed context spans several selected providers; it applies the parameters itself
            // and returns the providers that need a refresh.
            MixedVisualParametersContext mixedContext = context as MixedVisualParametersContext;
            if (mixedContext != null)
            {
                IEnumerable<IVisualParametersContextProvider> staleProviders = mixedContext.Apply(_dataSource, parameters, isPreviewMode);
                staleProviders.ForEach(refreshProvider);
            }
            else
            {
                // For a plain context the single column, row or cell provider is looked up in the
                // data source.
                IVisualParametersContextProvider provider = MixedVisualParametersContext.GetContextProvider(_dataSource, context);
                if (provider == null)
                {
                    // Logged and ignored, leaving display and state unchanged.
                    Log.Error("[VisualParametersContextHolder.Apply] Provided context {0} is not associated with neither column nor row nor cell.",
                        context.LongCaption);
                    return;
                }

                provider.Context.Apply(parameters, isPreviewMode);
                // Refreshes formatting, recolours cells and pushes data to the control.
                refreshProvider(provider);
            }
        }

        void IMonitorVisualParametersContextHolder.UpdateDataType(IVisualParametersContext context, VisualParameters parameters)
        {
            updateDataType(context, parameters);
        }

        public IMonitorVisualParametersContext GetSelectedMonitorContext()
        {
            // Built from the control's current selection, so the result can combine several
            // providers.
            return MixedVisualParametersContext.GetContext(_control.GetSelectedContexts(), _metadataProvider);
        }

        bool IMonitorVisualParametersContextHolder.SelectContext(IVisualParametersContext context)
        {
            context.VerifyArgumentNotNull("context");

            List<IVisualParametersContextProvider> contextProviders = MixedVisualParametersContext.GetAssociatedContextProviders(_dataSource, context);
            // Returns false without touching the selection when the context maps to no provider.
            return (contextProviders.Count > 0) ? _control.SelectContexts(contextProviders) : false;
        }

        #region IDisposable

        public void Dispose()
        {
            // After Dispose the control and data source are null, so any further refresh, apply or
            // serialize call fails with NullReferenceException.
            _control.SelectedContextChanged -= onControlSelectedContextChanged;

            _control = null;
            _dataSource = null;
        }

        #endregion

        #region IArchiveSerializable

        public void Serialize(IBitWriter archive)
        {
            archive.VerifyArgumentNotNull("archive");

            serializeRecentVersion(archive);
        }

        public void Deserialize(IBitReader archive)
        {
            archive.VerifyArgumentNotNull("archive");

            // The first byte chooses the layout; it must match the byte written by
            // serializeRecentVersion.
            byte version = archive.ReadByte();
            switch (version)
            {
                case 0:
                    // Version 0 has only the body block, so the saved child map is left as it is.
                    deserializeVersion0(archive);
                    break;
                case SERIALIZATION_VERSION:
                    // Version 1 reads the body and then replaces the saved child map.
                    deserializeVersion1(archive);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, typeof(VisualParametersContextHolder));
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Fills in the conditional coloring data type from the data source only while it is
        /// Undefined; an explicitly set type is kept. Modifies the passed parameters in place.
        /// </summary>
        void updateDataType(IVisualParametersContext context, VisualParameters parameters)
        {
            if (parameters.ConditionalColoring != null && parameters.ConditionalColoring.DataType == Market.Service.VisualParametersContract.DataType.Undefined)
                parameters.ConditionalColoring.DataType = _dataSource.GetDataType(context);
        }

        void onControlSelectedContextChanged(object sender, EventArgs e)
        {
            raiseSelectedContextChanged();
        }

        void raiseSelectedContextChanged()
        {
            SelectedContextChanged.SafeInvoke(this, EventArgs.Empty);
        }

        void refreshProvidersData(IEnumerable<IVisualParametersContextProvider> providers)
        {
            foreach (IVisualParametersContextProvider provider in providers)
            {
                refreshProviderData(provider);
            }
        }

        void refreshProviderData(IVisualParametersContextProvider provider)
        {
            refreshProviderData(provider, false, false);
        }

        /// <summary>
        /// Recomputes histogram and heatmap values and the fore and back colours of every cell of a
        /// provider. toClearIfNotApplied wipes the cells when no group is applied; toForceDirty
        /// marks every processed cell dirty. Min and max over all numeric cells of the provider are
        /// computed once, then each cell group is walked in order, and the cell's index in its
        /// group drives market depth colouring.
        /// </summary>
        void refreshProviderData(IVisualParametersContextProvider provider, bool toClearIfNotApplied, bool toForceDirty)
        {
            // Providers without a context have nothing to visualise and are skipped.
            if (provider.Context == null)
                return;

            VisualParameters parameters = provider.Context.Parameters;
            bool isHistogramApplied = VisualParameters.IsGroupApplied(parameters.Histogram);
            bool isHeatmapApplied = VisualParameters.IsGroupApplied(parameters.Heatmap);
            bool isConditionalColoringApplied = VisualParameters.IsGroupApplied(parameters.ConditionalColoring);
            bool isMarketDepthColoringApplied = VisualParameters.IsGroupApplied(parameters.MarketDepthColoring);

            bool isAllGroupsDisabled = !(isHistogramApplied || isHeatmapApplied || isConditionalColoringApplied || isMarketDepthColoringApplied);
            // Only refreshProvider asks for clearing, so the periodic data refresh leaves stale
            // colours on providers whose groups were all turned off.
            if (isAllGroupsDisabled && toClearIfNotApplied)
                _dataSource.GetCells(provider).ForEach(clearCellVisualization);
            if (isAllGroupsDisabled)
                return;

            double? minDoubleValue = null, maxDoubleValue = null;
            decimal? minDecimalValue = null, maxDecimalValue = null;
            // Min and max come from LINQ over nullable values, so they are null when the provider
            // has no numeric cells of that type or all values are null.
            if (isHistogramApplied || isHeatmapApplied)
            {
                calculateNumericMinMaxValues(provider, out minDoubleValue, out maxDoubleValue);
                calculateDecimalMinMaxValues(provider, out minDecimalValue, out maxDecimalValue);
            }

            HeatmapMatcher heatmapMatcher = isHeatmapApplied ? new HeatmapMatcher(parameters.Heatmap) : null;

            ConditionalColoringMatcher conditionalValuesMatcher =
                isConditionalColoringApplied ? new ConditionalColoringMatcher(parameters.ConditionalColoring) : null;

            IEnumerable<IList<IVisualParametersCell>> groups = _dataSource.GetCellGroups(provider);
            MarketDepthColoringGroup marketDepthParameters = parameters.MarketDepthColoring;

            // Used as the fore colour of every cell but the first in a group when no condition
            // supplies one; empty when market depth coloring is off or its fore colour is unused.
            Color defaultMdColor = isMarketDepthColoringApplied && marketDepthParameters.IsForeColorUsed ? marketDepthParameters.ForeColor : Color.Empty;
            // Becomes false when histogram or heatmap is applied but no numeric value exists,
            // which sends cells down the clearing branch below.
            bool isNumericGroupApplied = minDoubleValue != null || maxDoubleValue != null || minDecimalValue != null || maxDecimalValue != null;

            foreach (IList<IVisualParametersCell> cells in groups)
            {
                int numberOfCells = cells.Count;
                for (int i = 0; i < numberOfCells; i++)
                {
                    IVisualParametersCell cell = cells[i];

                    if (toForceDirty)
                        cell.IsDirty = true;

                    // With no usable group left, the cell is cleared instead of being coloured, so
                    // leftover colours do not stay.
                    if (!isNumericGroupApplied && !isConditionalColoringApplied && !isMarketDepthColoringApplied)
                    {
                        clearCellVisualization(cell);
                        continue;
                    }

                    Color heatmapColor = Color.Empty;
                    Color baseColor = Color.Empty;
                    Color baseMdColor = Color.Empty;

                    if (isConditionalColoringApplied)
                    {
                        // Only the first matching condition counts; its colours stay empty when
                        // the condition does not use them.
                        SimpleCondition condition = conditionalValuesMatcher.MatchFirst(cell.MatchableValue);
                        if (condition != null)
                        {
                            baseMdColor = condition.IsForeColorUsed ? condition.ForeColor : Color.Empty;
                            baseColor = condition.IsBackColorUsed ? condition.BackColor : Color.Empty;
                        }
                    }

                    HeatmapThreshold threshold = null;
                    // A cell is treated as double first, then as decimal; non-numeric cells get no
                    // histogram, heatmap value or heatmap threshold.
                    INumericCell<double> doubleCell = cell as INumericCell<double>;
                    if (doubleCell != null)
                    {
                        processDoubleCell(doubleCell, minDoubleValue, maxDoubleValue, isHistogramApplied, isHeatmapApplied);
                        threshold = heatmapMatcher?.Match(doubleCell.HeatmapValue);
                    }
                    else
                    {
                        INumericCell<decimal> decimalCell = cell as INumericCell<decimal>;
                        if (decimalCell != null)
                        {
                            processDecimalCell(decimalCell, minDecimalValue, maxDecimalValue, isHistogramApplied, isHeatmapApplied);
                            threshold = heatmapMatcher?.Match(decimalCell.HeatmapValue);
                        }
                    }

                    if (threshold != null)
                        heatmapColor = threshold.Color;

                    // Precedence for the back colour: condition back colour, then heatmap
                    // threshold colour, then market depth gradient. Example: a cell with no
                    // matching condition and no threshold, with market depth on, gets the gradient
                    // colour for its index.
                    Color backColor = baseColor.IsEmpty ? heatmapColor : baseColor;
                    if (isMarketDepthColoringApplied && backColor.IsEmpty)
                        backColor = calculateMarketDepthColor(parameters.MarketDepthColoring, numberOfCells, i);

                    Color foreColor = baseMdColor;
                    // The first cell of a group (index 0) never receives the default market depth
                    // fore colour, which mirrors calculateMarketDepthColor returning Empty for
                    // index 0.
                    if (baseMdColor.IsEmpty && i != 0)
                        foreColor = defaultMdColor;

                    cell.SetVisualizationColors(foreColor, backColor);
                }
            }
        }

        /// <summary>
        /// Values are set to null for groups that are not applied, so turning off histogram or
        /// heatmap drops the old value.
        /// </summary>
        static void processDoubleCell(INumericCell<double> doubleCell, double? min, double? max, bool isHistogramApplied, bool isHeatmapApplied)
        {
            // ReSharper disable PossibleInvalidOperationException
            doubleCell.HistogramValue = isHistogramApplied ? HistogramGroup.CalculateHistogramValue(doubleCell.Value, min, max) : null;
            // Heatmap thresholds are later matched against this normalised value, not against the
            // raw cell value.
            doubleCell.HeatmapValue = isHeatmapApplied ? HeatmapMatcher.CalculateHeatmapValue(doubleCell.Value, min, max) : null;
            // ReSharper restore PossibleInvalidOperationException
        }

        static void processDecimalCell(INumericCell<decimal> decimalCell, decimal? min, decimal? max, bool isHistogramApplied, bool isHeatmapApplied)
        {
            // ReSharper disable PossibleInvalidOperationException
            decimalCell.HistogramValue = isHistogramApplied ? HistogramGroup.CalculateHistogramValue(decimalCell.Value, min, max) : null;
            decimalCell.HeatmapValue = isHeatmapApplied ? HeatmapMatcher.CalculateHeatmapValue(decimalCell.Value, min, max) : null;
            // ReSharper restore PossibleInvalidOperationException
        }

        /// <summary>
        /// Applies a changed context to the display: columns get basic formatting, rows reset their
        /// children's basic formatting, then the provider's cells are recoloured with clearing and
        /// forced dirty flags and the control pulls new data. A null provider is ignored.
        /// </summary>
        void refreshProvider(IVisualParametersContextProvider contextProvider)
        {
            if (contextProvider == null)
                return;

            if (contextProvider is IPortfolioMonitorColumn)
            {
                _control.ApplyBasicFormattingToColumn(contextProvider);
            }
            else if (contextProvider is IPortfolioMonitorRow)
            {
                // Child rows of a row whose parameters changed lose their basic formatting and
                // their saved entry in the hidden map.
                IEnumerable<IVisualParametersContextProvider> childProviders = _dataSource.GetChildRows(contextProvider.Context);
                resetChildContexts(contextProvider.Context, childProviders);

                _control.RefreshAppearance();
            }
            else
            {
                _control.RefreshAppearance();
            }

            // Must run after the formatting step so cleared and recomputed colours reflect the
            // newly applied parameters.
            refreshProviderData(contextProvider, true, true);
            _control.UpdateData();
        }

        #region Color calculation

        /// <summary>
        /// Interpolates linearly from StartColor to EndColor over indexes 1 to numberOfCells-1;
        /// index 0 gets Empty. Example: numberOfCells 5, so cells is 4 and the divisor is 3; index
        /// 1 gives 0 (StartColor), index 2 gives 1/3, index 4 gives 1 (EndColor). With a red
        /// channel from 0 to 255, index 2 gives 0 + (int)(255 * 0.333) = 85.
        /// </summary>
        static Color calculateMarketDepthColor(MarketDepthColoringGroup marketDepthGroup, int numberOfCells, int distance)
        {
            if (distance == 0) return Color.Empty;

            Color color1 = marketDepthGroup.StartColor;
            Color color2 = marketDepthGroup.EndColor;

            int value = distance - 1;
            int cells = numberOfCells - 1;
            // With two cells only index 1 is coloured, and cells equals 1 would make the divisor
            // zero, so the percentage is fixed at 0 and StartColor is used.
            double percentage = cells == 1 ? 0 : (double)value / (cells - 1);

            // The cast to int truncates toward zero, so intermediate channels round toward the
            // start colour.
            int red = color1.R + (int)((color2.R - color1.R) * percentage);
            int green = color1.G + (int)((color2.G - color1.G) * percentage);
            int blue = color1.B + (int)((color2.B - color1.B) * percentage);

            // The three-argument FromArgb produces an opaque colour.
            return Color.FromArgb(Math.Abs(red), Math.Abs(green), Math.Abs(blue));
        }

        /// <summary>
        /// Resets histogram and heatmap values on numeric cells of either type and empties both
        /// colours, so the cell shows no visualisation.
        /// </summary>
        static void clearCellVisualization(IVisualParametersCell cell)
        {
            INumericCell<double> doubleCell = cell as INumericCell<double>;
            if (doubleCell != null)
            {
                doubleCell.HistogramValue = null;
                doubleCell.HeatmapValue = null;
            }

            INumericCell<decimal> decimalCell = cell as INumericCell<decimal>;
            {
                if (decimalCell != null)
                {
                    decimalCell.HistogramValue = null;
                    decimalCell.HeatmapValue = null;
                }
            }

            cell.SetVisualizationColors(Color.Empty, Color.Empty);
        }

        #endregion

        void calculateNumericMinMaxValues(IVisualParametersContextProvider provider, out double? minValue, out double? maxValue)
        {
            // Covers every double cell of the provider, not just one group, so the histogram and
            // heatmap scale is shared across all groups.
            IEnumerable<double?> allValues = _dataSource.GetNumericCells<double>(provider).Select(cell => cell.Value);

            minValue = allValues.Min();
            maxValue = allValues.Max();
        }

        void calculateDecimalMinMaxValues(IVisualParametersContextProvider provider, out decimal? minValue, out decimal? maxValue)
        {
            IEnumerable<decimal?> allValues = _dataSource.GetNumericCells<decimal>(provider).Select(cell => cell.Value);

            minValue = allValues.Min();
            maxValue = allValues.Max();
        }

        /// <summary>
        /// Removes the parent's saved children before resetting the basic formatting of each child
        /// that has a context.
        /// </summary>
        void resetChildContexts(IVisualParametersContext parentContext, IEnumerable<IVisualParametersContextProvider> childContexts)
        {
            _hiddenContexts.Remove(parentContext);

            foreach (IVisualParametersContextProvider child in childContexts)
            {
                if (child.Context != null)
                    VisualParameters.ResetGroup(child.Context.Parameters.BasicFormatting);
            }
        }

        #region Serialization and deserialization

        /// <summary>
        /// Written in provider order; providers with no context or no applied group add no context
        /// bytes but still align the writer.
        /// </summary>
        static void serializeProviders(IBitWriter archive, IEnumerable<IVisualParametersContextProvider> providers)
        {
            foreach (IVisualParametersContextProvider provider in providers)
            {
                serializeVisualParametersContext(provider.Context, archive);
            }
        }

        /// <summary>
        /// Contexts with no applied group are skipped, so the reader never sees them. Any context
        /// written must be a VisualParametersContext, because of the cast.
        /// </summary>
        static void serializeContext(IVisualParametersContext context, IBitWriter archive)
        {
            if (context == null || !VisualParameters.IsAnyGroupApplied(context.Parameters))
            {
                return;
            }

            ((VisualParametersContext)context).Serialize(archive);
        }

        /// <summary>
        /// Layout: version byte, counted body block (column, then row, then cell contexts), counted
        /// hidden block (entry count, then for each entry the parent context, its child count and
        /// the children). Each context ends on a byte boundary.
        /// </summary>
        void serializeRecentVersion(IBitWriter archive)
        {
            archive.WriteByte(SERIALIZATION_VERSION);

            // The body goes through a separate writer so it can be stored as a counted byte array,
            // which lets the reader bound its loop by the block size.
            IBitWriter bodyWriter = new BitWriter();
            serializeProviders(bodyWriter, _dataSource.GetColumns());
            serializeProviders(bodyWriter, _dataSource.GetRows());
            serializeProviders(bodyWriter, _dataSource.GetCells());
            archive.WriteCountedByteArray(bodyWriter.Bytes);

            IBitWriter hiddenContextWriter = new BitWriter();
            // The count lets the reader know how many entries to read, unlike the body block,
            // which is read until its bits run out.
            ArchiveUtils.WriteInt32(hiddenContextWriter, _hiddenContexts.Count);
            foreach (KeyValuePair<IVisualParametersContext, IList<IMonitorVisualParametersContext>> hiddenPair in _hiddenContexts)
            {
                ((VisualParametersContext)hiddenPair.Key).Serialize(hiddenContextWriter);

                // Keeps the following Int32 on a byte boundary, matching the Align in
                // deserializeVisualParametersContext.
                hiddenContextWriter.Align();

                ArchiveUtils.WriteInt32(hiddenContextWriter, hiddenPair.Value.Count);
                foreach (IMonitorVisualParametersContext value in hiddenPair.Value)
                {
                    serializeVisualParametersContext(value, hiddenContextWriter);
                }
            }

            archive.WriteCountedByteArray(hiddenContextWriter.Bytes);
        }

        /// <summary>
        /// Reads contexts until the body block has no bits left and applies each one outside
        /// preview mode, so the data source must already contain the matching columns, rows and
        /// cells.
        /// </summary>
        void deserializeVersion0(IBitReader archive)
        {
            IBitReader bodyReader = new BitReader(archive.ReadCountedByteArray());
            while (bodyReader.AvailableBits != 0)
            {
                VisualParametersContext context = deserializeVisualParametersContext(bodyReader);
                Apply(context, context.Parameters, false);
            }
        }

        void deserializeVersion1(IBitReader archive)
        {
            // The body block comes first in both versions, so version 1 reuses the version 0
            // reader before reading the hidden block.
            deserializeVersion0(archive);
            // Cleared after the body is applied, so saved children from before deserialization are
            // discarded rather than merged.
            _hiddenContexts.Clear();

            IBitReader hiddenContextReader = new BitReader(archive.ReadCountedByteArray());
            int hiddenContextCount = ArchiveUtils.ReadInt32(hiddenContextReader);
            for (int i = 0; i < hiddenContextCount; ++i)
            {
                VisualParametersContext key = deserializeVisualParametersContext(hiddenContextReader);
                int valueCount = ArchiveUtils.ReadInt32(hiddenContextReader);
                List<IMonitorVisualParametersContext> value = new List<IMonitorVisualParametersContext>();
                for (int j = 0; j < valueCount; ++j)
                {
                    VisualParametersContext context = deserializeVisualParametersContext(hiddenContextReader);
                    value.Add(context);
                }

                // Add throws ArgumentException if the same key appears twice in the archive.
                _hiddenContexts.Add(key, value);
            }
        }

        /// <summary>
        /// Each context is followed by alignment to the next byte, the counterpart of
        /// serializeVisualParametersContext.
        /// </summary>
        VisualParametersContext deserializeVisualParametersContext(IBitReader reader)
        {
            VisualParametersContext context = new VisualParametersContext();
            context.Deserialize(reader);

            reader.Align();

            // Contexts read back with an Undefined conditional coloring data type get it from the
            // current data source.
            updateDataType(context, context.Parameters);
            return context;
        }

        static void serializeVisualParametersContext(IVisualParametersContext context, IBitWriter writer)
        {
            // Alignment happens even when serializeContext wrote nothing, keeping writer and
            // reader boundaries in step.
            serializeContext(context, writer);
            writer.Align();
        }

        #endregion

        /// <summary>
        /// Not readonly because Dispose sets both fields to null.
        /// </summary>
        IMonitorControl _control;
        IMonitorDataSource _dataSource;
    }
}
