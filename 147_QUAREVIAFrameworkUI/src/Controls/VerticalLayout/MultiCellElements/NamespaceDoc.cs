namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.MultiCellElements
{
    // The files of the vertical grid import this namespace; in this build every element that
    // covers several cells is a spanned cell of Rows.Row, so the namespace holds no type.
}
