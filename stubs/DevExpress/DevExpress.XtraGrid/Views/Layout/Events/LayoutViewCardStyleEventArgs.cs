// Stands in for the DevExpress grid: data of the event that lets a handler change a card's appearance.
using System;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Layout.Events
{
    /// <summary>A card is about to be painted; a handler may change its appearance.</summary>
    public class LayoutViewCardStyleEventArgs : EventArgs
    {
        /// <summary>Creates the data for a card.</summary>
        public LayoutViewCardStyleEventArgs(int rowHandle, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Appearance = appearance;
        }

        /// <summary>The card's row handle.</summary>
        public int RowHandle { get; }

        /// <summary>The appearance the card is painted with.</summary>
        public AppearanceObject Appearance { get; }
    }

    /// <summary>Handles a card style request.</summary>
    public delegate void LayoutViewCardStyleEventHandler(object sender, LayoutViewCardStyleEventArgs e);
}
