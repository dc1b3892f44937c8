namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>What a <see cref="ThemedBandedGridViewInfo"/> loaded of the rows.</summary>
    public class ThemedBandedGridRowsLoadInfo
    {
        /// <summary>Creates the information for <paramref name="visibleRowCount"/> rows shown.</summary>
        public ThemedBandedGridRowsLoadInfo(int visibleRowCount)
        {
            VisibleRowCount = visibleRowCount;
        }

        /// <summary>The number of rows shown.</summary>
        public int VisibleRowCount { get; }
    }
}
