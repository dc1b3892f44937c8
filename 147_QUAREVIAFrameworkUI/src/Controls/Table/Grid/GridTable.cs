using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid
{
    /// <summary>
    /// A table: the grid control that shows a <see cref="ThemedView.ThemedBandedGridView"/>. The view
    /// is attached by setting its <c>GridControl</c> to the table, or by making it the
    /// <see cref="MainView"/>. With <see cref="UseDisabledStatePainter"/> a disabled table is painted dimmed.
    /// </summary>
    public class GridTable : GridControl
    {
        private bool _useDisabledStatePainter;

        /// <summary>The view the table shows.</summary>
        public new ThemedBandedGridView MainView
        {
            get { return base.MainView as ThemedBandedGridView; }
            set { base.MainView = value; }
        }

        /// <summary>The view the table shows (<see cref="MainView"/>).</summary>
        public ThemedBandedGridView View
        {
            get { return MainView; }
        }

        /// <summary>Whether the table is painted dimmed while it is disabled.</summary>
        public bool UseDisabledStatePainter
        {
            get { return _useDisabledStatePainter; }
            set
            {
                _useDisabledStatePainter = value;
                Invalidate();
            }
        }

        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_useDisabledStatePainter && !Enabled)
            {
                TablePaint.DrawDisabledVeil(e.Graphics, ClientRectangle);
            }
        }

        /// <inheritdoc/>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }
    }
}
