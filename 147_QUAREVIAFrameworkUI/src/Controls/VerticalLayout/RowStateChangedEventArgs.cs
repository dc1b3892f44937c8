using System;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>Data of <see cref="VerticalGridControl.RowStateChanged"/>.</summary>
    public sealed class RowStateChangedEventArgs : EventArgs
    {
        internal RowStateChangedEventArgs(RowBase row, bool isCollapsedChanged)
        {
            Row = row;
            IsCollapsedChanged = isCollapsedChanged;
        }

        /// <summary>The row whose state changed.</summary>
        public RowBase Row { get; }

        /// <summary>True when a group row was collapsed or expanded; false for a shown/hidden change.</summary>
        public bool IsCollapsedChanged { get; }
    }
}
