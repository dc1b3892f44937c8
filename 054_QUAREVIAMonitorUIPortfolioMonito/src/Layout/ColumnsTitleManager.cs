/*
 * Keeps band header captions of the portfolio grid in step with column state and with per-column
 * counts of rows whose conditions are active, and supplies the header text at draw time.
 * UpdateVisibleCaptions first refreshes the counts, then works out new captions for visible bound
 * columns and their parent bands, and writes only the ones that differ inside a single view update
 * batch. The CustomCaptionRequest handler replaces the default header text: bands with several
 * children get one fitted caption per child group, and other bands get a single fitted caption.
 * Two pieces of state are shared. _conditionsCountMap is filled by the count refresh and read by
 * the caption builders. GridControl.ColumnToParentBandNameMap is written while drawing and read by
 * calculateParentCaption. The handler is subscribed in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    internal sealed class ColumnsTitleManager : GridControlExtension, IDisposable
    {
        #region DELEGATES

        /// <summary>
        /// Shared signature of calculateCaption and calculateParentCaption, so calculateCaptions
        /// can run either one over the columns; a true result means the computed caption differs
        /// from the current one.
        /// </summary>
        private delegate bool CalculateCaptionDelegate(BandedGridColumn gridColumn, out string caption);

        #endregion DELEGATES

        /// <summary>
        /// Last known number of rows with active conditions for each condition column.
        /// updateActiveConditionsCount writes it and the caption builders index into it, so that
        /// refresh must have run for a column before its caption is built.
        /// </summary>
        private readonly IDictionary<IPortfolioMonitorColumn, int> _conditionsCountMap;

        public ColumnsTitleManager(Grid.GridControl gridControl) : base(gridControl)
        {
            _conditionsCountMap = new Dictionary<IPortfolioMonitorColumn, int>();

            GridView.CustomCaptionRequest += onGridViewCustomCaptionDraw;
        }

        public void Dispose()
        {
            GridView.CustomCaptionRequest -= onGridViewCustomCaptionDraw;
        }

        /// <summary>
        /// Returns true when anything that affects captions changed. With allowUpdateCaptions
        /// false, a change only invalidates the band headers so the draw handler repaints them;
        /// with true, the differing captions are also stored.
        /// </summary>
        public bool UpdateVisibleCaptions(bool allowUpdateCaptions)
        {
            // Called first and on every call, so the counts map is refreshed even when another
            // change is already known.
            var hasChanges = updateActiveConditionsCount();
            hasChanges = hasChanges || GridControl.VisualColumnNotificationsManager.HasRunningNotifications;

            if (allowUpdateCaptions)
            {
                // Both lists hold only columns whose caption differs, so two empty lists mean
                // nothing is written unless counts or running notifications changed.
                var columnToCaptions = calculateCaptions(calculateCaption);
                var columnToParentCaptions = calculateCaptions(calculateParentCaption);
                hasChanges = hasChanges || (columnToCaptions.Count > 0) || (columnToParentCaptions.Count > 0);

                if (hasChanges)
                {
                    updateCaptions(columnToCaptions, columnToParentCaptions);
                }
            }
            else if (hasChanges)
            {
                // No single band is named, so the headers are repainted and the custom caption
                // handler runs again with the new counts, without any stored caption being
                // touched.
                GridView.InvalidateBandHeader(null);
            }

            return hasChanges;
        }

        private void updateCaptions(IEnumerable<TypedPair<BandedGridColumn, string>> modifiedCaptions,
                                      IEnumerable<TypedPair<BandedGridColumn, string>> modifiedParentCaptions)
        {
            // All caption writes share one BeginUpdate/EndUpdate pair, so the view redraws once
            // after both loops instead of after every assignment.
            using (new ScopedGridViewUpdater(GridView))
            {
                foreach (var modifiedCaption in modifiedCaptions)
                {
                    var column = modifiedCaption.First;
                    // The owner band and the column get the same text; calculateCaption later
                    // compares against the owner band's caption.
                    column.OwnerBand.Caption = modifiedCaption.Second;
                    column.Caption = modifiedCaption.Second;
                }

                foreach (var modifiedParentCaption in modifiedParentCaptions)
                {
                    // Parent captions are stored on the parent of the column's owner band.
                    modifiedParentCaption.First.OwnerBand.ParentBand.Caption = modifiedParentCaption.Second;
                }
            }
        }

        /// <summary>
        /// Runs the given calculator over every visible bound column and keeps only the (column,
        /// caption) pairs it reports as changed.
        /// </summary>
        private ICollection<TypedPair<BandedGridColumn, string>> calculateCaptions(CalculateCaptionDelegate calculateCaptionMethod)
        {
            var result = new List<TypedPair<BandedGridColumn, string>>();

            foreach (var column in GridControl.GetVisibleBoundColumns())
            {
                string caption;
                if (calculateCaptionMethod(column, out caption))
                {
                    result.Add(new TypedPair<BandedGridColumn, string>(column, caption));
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses a single band's caption at draw time. It builds candidate texts from both
        /// caption variants plus the condition count, then picks the one that best fits the bounds
        /// with the given appearance. A band with no data-source column gets an empty caption.
        /// </summary>
        private string getBandCaption(GridBand band, DevExpress.Utils.AppearanceObject appearance,
                                        Graphics graphics, Rectangle bounds)
        {
            var column = GridControl.GetDataSourceColumn(band);
            if (column == null)
            {
                return string.Empty;
            }

            // Only condition columns under a parent band show a count; every other column passes
            // 0.
            var hasConditions = column.Match(ColumnTypeFilter.ConditionColumnFilter) &&
                                  (band.ParentBand != null);
            var conditionsCount = hasConditions ? _conditionsCountMap[column] : 0;
            var availableCaptions = HeaderCaptionUtility.GetAvailableCaptions(
                getCaption(column, band, true), getCaption(column, band, false), hasConditions, conditionsCount);

            return HeaderCaptionUtility.SelectBestFitCaption(graphics, appearance, bounds, availableCaptions);
        }

        /// <summary>
        /// For indicator columns the text depends on the band: a chart header band uses the column
        /// caption and any other band uses the indicator caption. Non-indicator columns always use
        /// their own caption. The flag picks the variant.
        /// </summary>
        private string getCaption(IPortfolioMonitorColumn column, GridBand band, bool shortCaption)
        {
            if (column.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                var isChartHeader = GridControl.IsChartHeader(band);
                var indicatorColumn = (IPortfolioMonitorIndicatorColumn)column;

                return isChartHeader ? indicatorColumn.GetCaption(shortCaption) : indicatorColumn.GetIndicatorCaption(shortCaption);
            }

            return column.GetCaption(shortCaption);
        }

        /// <summary>
        /// Builds the stored caption text: the variant requested with true, combined with the
        /// active-condition count when the column is a condition column under a parent band.
        /// </summary>
        private string constructCaption(IPortfolioMonitorColumn column, GridBand band)
        {
            string fullCaption = getCaption(column, band, true);
            var hasConditions = column.Match(ColumnTypeFilter.ConditionColumnFilter) && band.ParentBand != null;
            var conditionsCount = hasConditions ? _conditionsCountMap[column] : 0;

            return HeaderCaptionUtility.ConstructCaptionWithConditions(fullCaption, hasConditions, conditionsCount);
        }

        /// <summary>
        /// The new text is returned through caption either way; the result is true only when it
        /// differs from the owner band's current caption.
        /// </summary>
        private bool calculateCaption(BandedGridColumn gridColumn, out string caption)
        {
            var column = GridControl.GetDataSourceColumn(gridColumn);
            caption = constructCaption(column, gridColumn.OwnerBand);

            return !Equals(gridColumn.OwnerBand.Caption, caption);
        }

        /// <summary>
        /// Only indicator columns get a parent caption. All other columns return false with an
        /// empty caption, so they never enter the parent list.
        /// </summary>
        private bool calculateParentCaption(BandedGridColumn gridColumn, out string caption)
        {
            var column = GridControl.GetDataSourceColumn(gridColumn);
            var result = false;
            caption = string.Empty;

            if (column.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                var parentBand = gridColumn.OwnerBand.ParentBand;
                caption = constructCaption(column, parentBand);

                string parentBandCurrentCaption;
                // The name recorded for this column during drawing takes precedence over the
                // parent band's stored caption, because the draw handlers put the displayed group
                // text there.
                if (!GridControl.ColumnToParentBandNameMap.TryGetValue(column, out parentBandCurrentCaption))
                {
                    parentBandCurrentCaption = parentBand.Caption;
                }
                result = !Equals(parentBandCurrentCaption, caption);
            }

            return result;
        }

        /// <summary>
        /// For each condition column, counts the rows with active conditions and stores the count.
        /// It returns true if any count differs from the stored one or a column is seen for the
        /// first time. Example: stored 3 and now 5 is a change; stored 3 and now 3 is not.
        /// </summary>
        private bool updateActiveConditionsCount()
        {
            var hasActiveConditionsCountChanges = false;

            foreach (var column in DataSource.Columns)
            {
                if (column.Match(ColumnTypeFilter.ConditionColumnFilter))
                {
                    int currentCount;
                    var actualCount = DataSource.CollectRowsWithActiveConditions(
                        true, column).Count;

                    if (_conditionsCountMap.TryGetValue(column, out currentCount))
                    {
                        // The |= keeps a change found in an earlier column from being cleared by a
                        // later column that is unchanged.
                        hasActiveConditionsCountChanges |= (actualCount != currentCount);
                    }
                    else
                    {
                        hasActiveConditionsCountChanges = true;
                    }

                    _conditionsCountMap[column] = actualCount;
                }
            }

            return hasActiveConditionsCountChanges;
        }

        private void onGridViewCustomCaptionDraw(object sender, Framework.UI.Controls.Table.Grid.ThemedView.CustomCaptionRequestEventArgs e)
        {
            if (e.Band == null)
            {
                return;
            }

            if (e.Band.Children.Count > 1)
            {
                createCustomMultiCaption(e);
                return;
            }

            createCustomSingleCaption(e);
        }

        private void createCustomMultiCaption(Framework.UI.Controls.Table.Grid.ThemedView.CustomCaptionRequestEventArgs e)
        {
            // Nothing is split when no child band is visible or no default caption area was
            // supplied. Handled stays false in that case, so the view's own drawing is kept.
            if (e.Band.Children.VisibleBandCount == 0 || e.Captions.Count == 0)
            {
                return;
            }

            // Child band layout info gives the on-screen bounds that each group caption must span.
            var bandInfoCollection = ((BandedGridViewInfo)GridControl.View.GetViewInfo()).BandsInfo[e.Band].Children;
            var childBandGroups = GridControl.DivideToChildBandGroups(e.Band, bandInfoCollection);

            // The first default caption's rectangle supplies the vertical position and height for
            // every group caption.
            var bounds = e.Captions[0].Value;
            e.Captions.Clear();

            foreach (var childBandGroup in childBandGroups)
            {
                var leftChildBand = childBandGroup[0];
                var rightChildBand = childBandGroup[childBandGroup.Count - 1];
                var leftChildBandInfo = bandInfoCollection[leftChildBand];
                var rightChildBandInfo = bandInfoCollection[rightChildBand];
                var captionBounds = createCaptionBoundsForGroup(leftChildBandInfo, rightChildBandInfo, bounds);
                // The group text comes from the leftmost child band's column and is fitted to the
                // group's width.
                var caption = createCaptionForGroup(GridControl.GetDataSourceColumn(leftChildBand),
                    e.GraphicsCache.Graphics, e.Appearance, captionBounds);

                e.Captions.Add(new KeyValuePair<string, Rectangle>(caption, captionBounds));

                foreach (var childBand in childBandGroup)
                {
                    var dataSourceColumn = GridControl.GetDataSourceColumn(childBand);
                    // Every child column records its parent band's caption here;
                    // calculateParentCaption compares against this entry.
                    GridControl.ColumnToParentBandNameMap[dataSourceColumn] = getCaption(dataSourceColumn, childBand.ParentBand, true);
                }
            }

           // Handled makes the view draw the captions set here instead of its own.
           e.Handled = true;
        }

        private void createCustomSingleCaption(Framework.UI.Controls.Table.Grid.ThemedView.CustomCaptionRequestEventArgs e)
        {
            // Reads e.Captions[0], so the view is expected to supply at least one default caption
            // rectangle.
            var dataSourceColumn = GridControl.GetDataSourceColumn(e.Band);
            var bounds = e.Captions[0].Value;
            e.Captions.Clear();
            e.Captions.Add(new KeyValuePair<string, Rectangle>(
                getBandCaption(e.Band, e.Appearance, e.GraphicsCache.Graphics, bounds), bounds));

            if ((dataSourceColumn != null) && dataSourceColumn.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                // The indicator color is applied when studies are colored and both sides agree:
                // either the Single style with a band under a parent, or any other style with a
                // top-level band. Example: Single with ParentBand set gives true ^ true = false,
                // which negates to true, so the color is applied.
                if (GridControl.GridStyle.AreStudiesColored &&
                    !((GridControl.GroupStyle == ColumnGroupStyle.Single) ^ (e.Band.ParentBand != null)))
                {
                    e.Appearance.ForeColor = ((IPortfolioMonitorIndicatorColumn)dataSourceColumn).IndicatorColor;
                }

                // Only top-level indicator bands record their caption here; bands under a parent
                // with several children are recorded by createCustomMultiCaption.
                if(e.Band.ParentBand == null)
                {
                    GridControl.ColumnToParentBandNameMap[dataSourceColumn] = getCaption(dataSourceColumn, e.Band, true);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Stretches the default caption rectangle horizontally from the left child's left edge to
        /// the right child's right edge, keeping Y and Height. Example: left child Left 40 and
        /// right child Right 160 give X 40 and Width 120. Rectangle is a struct, so the caller's
        /// bounds stay unchanged.
        /// </summary>
        private static Rectangle createCaptionBoundsForGroup(HeaderObjectInfoArgs leftBandInfo,
                                                               HeaderObjectInfoArgs rightBandInfo, Rectangle bounds)
        {
            bounds.X = leftBandInfo.Bounds.Left;
            bounds.Width = rightBandInfo.Bounds.Right - bounds.X;

            return bounds;
        }

        /// <summary>
        /// Offers the true and false variants of either the indicator caption (for an indicator
        /// column with the Multiple group style) or the column caption, and returns whichever fits
        /// the bounds best.
        /// </summary>
        private string createCaptionForGroup(IPortfolioMonitorColumn columnFromGroup, Graphics graphics,
                                               DevExpress.Utils.AppearanceObject appearance, Rectangle bounds)
        {
            var captions = new List<string>();

            if (columnFromGroup.Match(ColumnTypeFilter.IndicatorColumnFilter) &&
                (GridControl.GroupStyle == ColumnGroupStyle.Multiple))
            {
                var indicatorColumn = (IPortfolioMonitorIndicatorColumn)columnFromGroup;
                captions.Add(indicatorColumn.GetIndicatorCaption(true));
                captions.Add(indicatorColumn.GetIndicatorCaption(false));
            }
            else
            {
                captions.Add(columnFromGroup.GetCaption(true));
                captions.Add(columnFromGroup.GetCaption(false));
            }

            return HeaderCaptionUtility.SelectBestFitCaption(graphics, appearance, bounds, captions);
        }
    }
}
