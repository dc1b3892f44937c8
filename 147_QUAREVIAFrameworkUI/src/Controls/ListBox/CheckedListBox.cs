using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ListBox
{
    /// <summary>
    /// Windows Forms checked list box with the framework look (flat single border, no
    /// integral height) whose <see cref="ItemCheck"/> event is a generic
    /// <see cref="EventHandler{TEventArgs}"/>. As in the base control, the event fires before
    /// the check state changes and carries the new value in <c>e.NewValue</c>.
    /// </summary>
    public class CheckedListBox : System.Windows.Forms.CheckedListBox
    {
        public CheckedListBox()
        {
            BorderStyle = BorderStyle.FixedSingle;
            IntegralHeight = false;
        }

        /// <summary>Raised before an item's check state changes.</summary>
        public new event EventHandler<ItemCheckEventArgs> ItemCheck;

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            EventHandler<ItemCheckEventArgs> handler = ItemCheck;
            if (handler != null)
                handler(this, ice);
        }
    }
}
