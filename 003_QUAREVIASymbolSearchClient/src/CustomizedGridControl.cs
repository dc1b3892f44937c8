/*
 * Grid control that registers the customized view alongside the standard ones, so a view named
 * "CustomizedGridView" can be created.
 */
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using DevExpress.XtraGrid.Registrator;

namespace QUAREVIA.SymbolSearch.Client
{
    internal sealed class CustomizedGridControl : GridControl
    {
        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);
            collection.Add(new CustomizedGridInfoRegistrator());
        }
    }
}
