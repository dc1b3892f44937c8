/*
 * Wraps BeginUpdate and EndUpdate in a disposable, so a using block batches grid view changes into
 * one repaint.
 */
using System;
using DevExpress.XtraGrid.Views.Grid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    internal sealed class ScopedGridViewUpdater : IDisposable
    {
        private readonly GridView _view;

        public ScopedGridViewUpdater(GridView view)
        {
            _view = view;
            _view.BeginUpdate();
        }

        public void Dispose()
        {
            _view.EndUpdate();
        }
    }
}
