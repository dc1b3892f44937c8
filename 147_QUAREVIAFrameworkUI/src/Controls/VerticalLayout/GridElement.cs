using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// Something painted by a <see cref="VerticalGridControl"/> that is not a window of its own: a
    /// row, a cell or a button inside them. It has a back colour, a tooltip shown when the mouse
    /// rests on it, and can be hidden.
    /// </summary>
    public abstract class GridElement
    {
        private Color _backColor = Color.Empty;
        private string _tooltip;
        private bool _visible = true;

        /// <summary>The grid the element is shown in, or null while it is not in a grid.</summary>
        public abstract VerticalGridControl Grid { get; }

        /// <summary>
        /// Rectangle of the element in the grid's client coordinates (empty while not shown).
        /// </summary>
        public abstract Rectangle Bounds { get; }

        /// <summary>The area inside the element's grid lines, in the grid's client coordinates.</summary>
        public virtual Rectangle ClientRectangle
        {
            get { return Bounds; }
        }

        /// <summary>Own back colour; <see cref="Color.Empty"/> takes the colour of the container.</summary>
        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                if (_backColor == value)
                {
                    return;
                }
                _backColor = value;
                OnBackColorChanged();
                Invalidate();
            }
        }

        /// <summary>Tooltip text shown when the mouse rests on the element; null or empty shows none.</summary>
        public string Tooltip
        {
            get { return _tooltip; }
            set
            {
                if (_tooltip == value)
                {
                    return;
                }
                _tooltip = value;
                OnTooltipChanged();
            }
        }

        /// <summary>Whether the element is shown. A hidden row takes no space; a hidden cell leaves a blank.</summary>
        public virtual bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                {
                    return;
                }
                _visible = value;
                OnVisibleChanged();
            }
        }

        /// <summary>Drops the own back colour.</summary>
        public void ResetBackColor()
        {
            BackColor = Color.Empty;
        }

        /// <summary>Drops the tooltip.</summary>
        public void ResetTooltip()
        {
            Tooltip = null;
        }

        /// <summary>Repaints the element.</summary>
        public void Invalidate()
        {
            var grid = Grid;
            if (grid != null && !grid.IsDisposed)
            {
                var bounds = Bounds;
                if (!bounds.IsEmpty)
                {
                    grid.Invalidate(bounds);
                }
            }
        }

        internal virtual void OnBackColorChanged()
        {
        }

        internal virtual void OnTooltipChanged()
        {
        }

        internal virtual void OnVisibleChanged()
        {
            Grid?.PerformGridLayout();
        }
    }
}
