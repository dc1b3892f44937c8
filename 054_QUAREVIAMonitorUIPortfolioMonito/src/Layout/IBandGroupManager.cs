/*
 * Declares the band operations a layout component must provide: count, column type filter and key
 * order, adding a band after a keyed band, synchronizing, tagging and repositioning bands by
 * offset or key, difference tracking, ordering and clearing.
 */
using System.Collections.Generic;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    interface IBandGroupManager
    {
        int BandsCount { get; }

        ColumnTypeFilter ColumnTypeFilter { get; }

        IEnumerable<string> BandsOrder { get; }

        GridBand AddBand(string bandKey, string insertAfterBandKey);

        void SynchronizeBands();

        void AssignTagsToBands(int bandsOffset);

        void FindDifference(string bandKey);

        void ClearDifference();

        void UpdateBandPositions(int bandsOffset);

        bool UpdateBandPosition(string bandKey, int index);

        void Clear();

        void SetBandOrder(IList<string> bandsOrder);
    }
}
