using System;

namespace QUAREVIA.Framework.UI.Controls.Table
{
    /// <summary>Asks which button the header of a row shows (<see cref="TableButton.None"/> unless a handler sets one).</summary>
    public class RowHeaderCustomButtonRequestEventArgs : EventArgs
    {
        /// <summary>Creates the request for the row <paramref name="rowHandle"/>.</summary>
        public RowHeaderCustomButtonRequestEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        /// <summary>The row whose header is drawn.</summary>
        public int RowHandle { get; }

        /// <summary>The button to draw.</summary>
        public TableButton Button { get; set; }
    }
}
