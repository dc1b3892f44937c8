/*
 * Base for table header painters that ties tab stops and the drawing of focus and selection to
 * whether outright cells are shown. Derived painters share the header size and the symbol painting
 * helper. They recompute their size whenever the visibility flag actually changes.
 */
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView
{
    internal abstract class HeaderPainter : TablePainterBase
    {
        internal const int DEFAULT_HEADER_TOP_PADDING = 4;
        internal const int DEFAULT_HEADER_BOTTOM_PADDING = 4;
        internal const int DEFAULT_HEADER_LEFT_PADDING = 4;
        internal const int DEFAULT_HEADER_RIGHT_PADDING = 4;
        internal const int DEFAULT_HEADER_VERTICAL_PADDING = 8;

        protected Size _headerSize;
        protected bool _areOutrightsVisible = true;
        protected SymbolPaintHelper _symbolPaintingHelper;

        protected HeaderPainter(SpreadMatrixStyle style, SymbolPaintHelper symbolPaintingHelper)
            : base(style)
        {
            _symbolPaintingHelper = symbolPaintingHelper;
        }

        internal bool AreOutrightsVisible
        {
            get
            {
                return _areOutrightsVisible;
            }

            set
            {
                // Only a real change triggers UpdatePainterSize, so assigning the current value
                // does no resize work.
                if (_areOutrightsVisible != value)
                {
                    _areOutrightsVisible = value;
                    UpdatePainterSize();
                }
            }
        }

        /// <summary>
        /// Derived painters recompute their size here; the AreOutrightsVisible setter calls it
        /// after the flag flips.
        /// </summary>
        internal abstract void UpdatePainterSize();

        #region INuggetPainter Members

        /// <summary>
        /// With outrights hidden the header is not a tab stop, and PaintFocus and PaintSelection
        /// draw nothing.
        /// </summary>
        public override bool TabStop { get { return _areOutrightsVisible; } }

        public override void PaintFocus(PaintEventArgs args, GridIndex index)
        {
            if (_areOutrightsVisible)
                DrawFocusAroundNugget(args, index);
        }

        public override void PaintSelection(PaintEventArgs args, GridIndex index, bool isFocused)
        {
            if (_areOutrightsVisible)
                DrawSelectionAroundNugget(args, index, isFocused);
        }

        #endregion
    }
}
