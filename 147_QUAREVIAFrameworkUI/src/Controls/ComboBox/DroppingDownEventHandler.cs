namespace QUAREVIA.Framework.UI.Controls.ComboBox
{
    /// <summary>
    /// Handles <see cref="DropDownList.DroppingDown"/>.
    /// </summary>
    public delegate void DroppingDownEventHandler(DropDownList sender, DroppingDownEventArgs args);
}
