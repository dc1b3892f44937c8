using System.Collections.Generic;
using DevExpress.XtraGrid.Views.BandedGrid;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    /// <summary>
    /// Keeps the order of the child bands that indicator columns get inside their top-level bands.
    /// Children of one top-level band stand in the order their keys have here.
    /// </summary>
    internal sealed class SecondLevelBandGroupManager : SingleLevelBandGroupManagerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecondLevelBandGroupManager"/> class.
        /// </summary>
        public SecondLevelBandGroupManager(GridBandCollection bandCollection, ColumnTypeFilter columnTypeFilter, bool isBandGroupFixed)
            : base(bandCollection, columnTypeFilter, isBandGroupFixed)
        {
        }

        /// <summary>
        /// Adds the key to the order and returns the child band of the top-level band with that key.
        /// </summary>
        public GridBand AddChildBand(string bandKey, GridBand topLevelBand)
        {
            BandCollectionUtil.AddIfNotExist(BandsOrderList, bandKey, string.Empty);
            var childBand = BandCollectionUtil.GetOrCreateChildBand(topLevelBand, bandKey);
            childBand.Caption = string.Empty;
            return childBand;
        }

        /// <summary>
        /// Tags the child bands, taken top-level band by top-level band, with the keys from the
        /// offset on.
        /// </summary>
        public override void AssignTagsToBands(int bandsOffset)
        {
            var index = bandsOffset;
            foreach (var childBand in getChildBands())
            {
                if (index >= BandsOrderList.Count)
                {
                    return;
                }
                childBand.Tag = BandsOrderList[index];
                index++;
            }
        }

        /// <summary>
        /// Orders the children of every top-level band as their keys are ordered; the offset is
        /// where the children start inside their parent.
        /// </summary>
        public override void UpdateBandPositions(int bandsOffset)
        {
            foreach (GridBand parentBand in BandCollection)
            {
                if (!parentBand.HasChildren)
                {
                    continue;
                }
                var position = bandsOffset;
                foreach (var bandKey in BandsOrderList)
                {
                    var childBand = LayoutUtility.FindBandByTag(parentBand.Children, bandKey);
                    if (childBand != null)
                    {
                        parentBand.Children.MoveTo(position, childBand);
                        position++;
                    }
                }
            }
        }

        private IEnumerable<GridBand> getChildBands()
        {
            foreach (GridBand parentBand in BandCollection)
            {
                foreach (GridBand childBand in parentBand.Children)
                {
                    yield return childBand;
                }
            }
        }
    }
}
