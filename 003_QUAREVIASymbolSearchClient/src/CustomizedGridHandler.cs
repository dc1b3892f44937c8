/*
 * Mouse handler for CustomizedGridView. After default mouse-down handling, a right-click on a cell
 * that is not selected replaces the selection with just that cell. A right-click inside an
 * existing selection leaves it intact.
 */
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;


namespace QUAREVIA.SymbolSearch.Client
{
    internal sealed class CustomizedGridHandler : GridHandler
    {
        private readonly CustomizedGridView _gridView;

        public CustomizedGridHandler(CustomizedGridView gridView) :
            base(gridView)
        {
            _gridView = gridView;
        }

        protected override bool OnMouseDown(MouseEventArgs ev)
        {
            // Default processing runs first, and its result is returned unchanged, so the
            // selection fix only adjusts what the base handler did.
            bool rslt = base.OnMouseDown(ev);
            fixSelection(ev);
            return rslt;
        }

        private void fixSelection(MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Right)
            {
                GridHitInfo hitInfo = _gridView.CalcHitInfo(e.Location);
                if(hitInfo.HitTest == GridHitTest.RowCell && !_gridView.IsCellSelected(hitInfo.RowHandle, hitInfo.Column))
                {
                    // The clear and select are batched between Begin and End. The finally block
                    // ensures EndSelection runs even if selecting throws.
                    _gridView.BeginSelection();
                    try
                    {
                        _gridView.ClearSelection();
                        _gridView.SelectCell(hitInfo.RowHandle, hitInfo.Column);
                    }
                    finally
                    {
                        _gridView.EndSelection();
                    }
                }
            }
        }
    }
}
