using System;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>Lets a handler draw over a row of a themed view once the view has painted it.</summary>
    public class CustomDrawRowEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for the row <paramref name="gridRowInfo"/> painted with <paramref name="gridViewDrawArgs"/>.</summary>
        public CustomDrawRowEventArgs(GridViewDrawArgs gridViewDrawArgs, GridRowInfo gridRowInfo)
        {
            GridViewDrawArgs = gridViewDrawArgs;
            GridRowInfo = gridRowInfo;
        }

        /// <summary>The painting of the view: graphics, cache and layout.</summary>
        public GridViewDrawArgs GridViewDrawArgs { get; }

        /// <summary>The row: its handle and bounds.</summary>
        public GridRowInfo GridRowInfo { get; }
    }
}
