using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// Suspends the layout of a grid for the life of a using block, so many row changes cause one
    /// layout at the end: <c>using (new GridLayoutSuspender(grid)) { ... }</c>.
    /// </summary>
    public sealed class GridLayoutSuspender : IDisposable
    {
        private VerticalGridControl _grid;

        /// <summary>Suspends the layout of <paramref name="grid"/>.</summary>
        public GridLayoutSuspender(VerticalGridControl grid)
        {
            _grid = grid.EnsureArgumentNotNull(nameof(grid));
            _grid.SuspendGridLayout();
        }

        /// <summary>Resumes the layout; a second call does nothing.</summary>
        public void Dispose()
        {
            var grid = _grid;
            _grid = null;
            grid?.ResumeGridLayout();
        }
    }
}
