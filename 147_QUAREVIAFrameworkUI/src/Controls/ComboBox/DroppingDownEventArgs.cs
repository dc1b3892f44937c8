using System;

namespace QUAREVIA.Framework.UI.Controls.ComboBox
{
    /// <summary>
    /// Arguments of <see cref="DropDownList.DroppingDown"/>, raised before the list opens so that
    /// its items can be filled.
    /// </summary>
    public class DroppingDownEventArgs : EventArgs
    {
    }
}
