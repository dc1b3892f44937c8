using DevExpress.XtraGrid.Registrator;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid
{
    /// <summary>
    /// The client's grid control: a DevExpress grid that also knows the themed banded view, so a
    /// <see cref="ThemedBandedGridView"/> placed in it gets its themed layout, painter and handler
    /// (those of <see cref="CreateViewInfoRegistrator"/>).
    /// </summary>
    public class GridControl : DevExpress.XtraGrid.GridControl
    {
        /// <summary>Registers the standard views and the themed banded view.</summary>
        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);
            collection.Add(CreateViewInfoRegistrator());
        }

        /// <summary>Makes the registrator of the themed view's parts; a derived grid gives its own parts.</summary>
        protected virtual ThemedBandedGridViewInfoRegistrator CreateViewInfoRegistrator()
        {
            return new ThemedBandedGridViewInfoRegistrator();
        }
    }
}
