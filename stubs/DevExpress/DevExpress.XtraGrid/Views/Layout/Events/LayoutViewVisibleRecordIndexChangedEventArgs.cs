// Stands in for the DevExpress grid: data of the event raised when a layout view scrolls to another first card.
using System;

namespace DevExpress.XtraGrid.Views.Layout.Events
{
    /// <summary>The first card shown changed.</summary>
    public class LayoutViewVisibleRecordIndexChangedEventArgs : EventArgs
    {
        /// <summary>Creates the data of a scroll.</summary>
        public LayoutViewVisibleRecordIndexChangedEventArgs(int visibleRecordIndex, int prevVisibleRecordIndex)
        {
            VisibleRecordIndex = visibleRecordIndex;
            PrevVisibleRecordIndex = prevVisibleRecordIndex;
        }

        /// <summary>The position of the first card shown now.</summary>
        public int VisibleRecordIndex { get; }

        /// <summary>The position of the first card shown before.</summary>
        public int PrevVisibleRecordIndex { get; }
    }

    /// <summary>Handles a change of the first card shown.</summary>
    public delegate void LayoutViewVisibleRecordIndexChangedEventHandler(object sender, LayoutViewVisibleRecordIndexChangedEventArgs e);
}
