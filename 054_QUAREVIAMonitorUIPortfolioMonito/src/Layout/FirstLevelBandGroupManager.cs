using DevExpress.XtraGrid.Views.BandedGrid;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    /// <summary>
    /// Keeps the order of one group of top-level bands. The group's bands stand side by side in the
    /// view's band collection, starting at the offset that the groups before it take.
    /// </summary>
    internal sealed class FirstLevelBandGroupManager : SingleLevelBandGroupManagerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FirstLevelBandGroupManager"/> class.
        /// </summary>
        public FirstLevelBandGroupManager(GridBandCollection bandCollection, ColumnTypeFilter columnTypeFilter, bool isBandGroupFixed)
            : base(bandCollection, columnTypeFilter, isBandGroupFixed)
        {
        }

        /// <summary>
        /// Tags the bands standing from the offset on with the group's keys, in order.
        /// </summary>
        public override void AssignTagsToBands(int bandsOffset)
        {
            for (var i = 0; i < BandsOrderList.Count && bandsOffset + i < BandCollection.Count; i++)
            {
                BandCollection[bandsOffset + i].Tag = BandsOrderList[i];
            }
        }

        /// <summary>
        /// Moves the group's bands to stand from the offset on in the order of their keys.
        /// </summary>
        public override void UpdateBandPositions(int bandsOffset)
        {
            var position = bandsOffset;
            foreach (var bandKey in BandsOrderList)
            {
                var band = LayoutUtility.FindBandByTag(BandCollection, bandKey);
                if (band != null)
                {
                    BandCollection.MoveTo(position, band);
                    position++;
                }
            }
        }
    }
}
