// Stands in for the DevExpress grid: data of the event raised when the focused row changes.
using System;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>The focused row changed.</summary>
    public class FocusedRowChangedEventArgs : EventArgs
    {
        /// <summary>Creates the data of a focus move.</summary>
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        /// <summary>The row handle focused before.</summary>
        public int PrevFocusedRowHandle { get; }

        /// <summary>The row handle focused now.</summary>
        public int FocusedRowHandle { get; }
    }

    /// <summary>Handles a focused row change.</summary>
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
}
