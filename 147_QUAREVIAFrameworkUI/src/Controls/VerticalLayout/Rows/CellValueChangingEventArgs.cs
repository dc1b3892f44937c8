using System;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// Data of <see cref="Row.CellValueChanging"/>, raised while the user edits a cell and before
    /// the edit is committed (e.g. on each key typed into a text cell).
    /// </summary>
    public sealed class CellValueChangingEventArgs : EventArgs
    {
        internal CellValueChangingEventArgs()
        {
        }
    }
}
