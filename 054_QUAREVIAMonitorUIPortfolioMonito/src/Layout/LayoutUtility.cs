/*
 * Linear lookup helpers over column and band collections; each returns the first match, or null
 * when nothing matches.
 */
using System.Collections.Generic;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    internal static class LayoutUtility
    {
        public static IPortfolioMonitorColumn FindColumnByUniqueName(IEnumerable<IPortfolioMonitorColumn> columns,
                                                                       string uniqueName)
        {
            foreach (var column in columns)
            {
                if (column.UniqueName == uniqueName)
                {
                    return column;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks only the bands directly in the given collection and skips bands with a null tag.
        /// Matching uses the tag's Equals, so a boxed value tag matches an equal value.
        /// </summary>
        public static GridBand FindBandByTag<T>(GridBandCollection bandCollection, T value)
        {
            foreach (GridBand band in bandCollection)
            {
                if ((band.Tag != null) && band.Tag.Equals(value))
                {
                    return band;
                }
            }

            return null;
        }
    }
}
