using System;
using DevExpress.XtraEditors.Controls;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.RowIndicator
{
    /// <summary>Asks whether a right click on <see cref="Button"/> presses it like a left click.</summary>
    public class ButtonRightClickSupportEventArgs : EventArgs
    {
        /// <summary>Creates the question for <paramref name="button"/>; right clicks are not supported until a handler says so.</summary>
        public ButtonRightClickSupportEventArgs(EditorButton button)
        {
            Button = button;
        }

        /// <summary>The button clicked.</summary>
        public EditorButton Button { get; }

        /// <summary>Whether the right click presses the button.</summary>
        public bool IsRightClickSupported { get; set; }
    }
}
