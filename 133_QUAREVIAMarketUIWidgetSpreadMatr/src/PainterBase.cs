/*
 * Base for the painters that each draw one grid region of the spread matrix. It keeps the region's
 * client rectangle in control coordinates, the cell size and a scroll offset, and converts between
 * control and painter coordinates. Paint clips to the part of the invalid area inside the region,
 * moves the origin by location minus offset, and passes the clip rectangle in painter coordinates
 * to the subclass's PaintContent. Subclasses supply index mapping, nugget lookup and bounds. The
 * shared helpers use these to draw nuggets and to draw focus, selection and highlight frames with
 * the style's pens.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using QUAREVIA.Framework.Core.Utility;
using System.Windows.Forms;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
	internal abstract class PainterBase
	{
		internal delegate void PaintCustomizer(PaintEventArgs args, Rectangle cellRectangle);

		/// <summary>
		/// Shared style supplying the grid border width and the pens used by every frame helper.
		/// </summary>
		protected readonly SpreadMatrixStyle _style;
		/// <summary>
		/// Kept in control coordinates; the Location and Size setters clamp each component to zero
		/// or more.
		/// </summary>
		protected Rectangle _clientRectangle = Rectangle.Empty;
		private readonly NuggetRenderFlags _renderFlags = new NuggetRenderFlags();

		/// <summary>
		/// Cell content size without the grid line; the setter also refreshes the cell area size
		/// and the render flags.
		/// </summary>
		protected Size _cellSize = Size.Empty;
		/// <summary>
		/// Scroll offset in pixels of painter space; it is subtracted when drawing and added when
		/// mapping control points into painter space.
		/// </summary>
		protected Size _paintingOffset = Size.Empty;
		/// <summary>
		/// Cell pitch: cell size plus one grid border width, the divisor used by the row and column
		/// index arithmetic. A 60x20 cell with a border of 1 gives 61x21.
		/// </summary>
		private Size _cellAreaSize = Size.Empty;

		/// <summary>
		/// Sentinel index (-1, -1) for "no cell".
		/// </summary>
		public static readonly GridIndex InvalidIndex = new GridIndex(-1, -1);

		internal PainterBase(SpreadMatrixStyle style)
		{
			_style = style;
		}

		public Point Location
		{
			[DebuggerStepThrough]
			get { return _clientRectangle.Location; }

			[DebuggerStepThrough]
			set
			{
				_clientRectangle.X = Math.Max(value.X, 0);
				_clientRectangle.Y = Math.Max(value.Y, 0);
			}
		}

		public Size Size
		{
			[DebuggerStepThrough]
			get { return _clientRectangle.Size; }

			[DebuggerStepThrough]
			set
			{
				_clientRectangle.Width = Math.Max(value.Width, 0);
				_clientRectangle.Height = Math.Max(value.Height, 0);
			}
		}

		public Rectangle ClientRectangle
		{
			[DebuggerStepThrough]
			get { return _clientRectangle; }

			[DebuggerStepThrough]
			set
			{
				// Size is applied before Location, and each setter clamps negatives on its own, so
				// a rectangle at (-5, 10) becomes one at (0, 10) with the same size.
				Size = value.Size;
				Location = value.Location;
			}
		}

		public Size CellAreaSize
		{
			[DebuggerStepThrough]
			get { return _cellAreaSize; }
		}

		public Size CellSize
		{
			[DebuggerStepThrough]
			get { return _cellSize; }

			// After clamping, the cell pitch and the render flags' size are recomputed before
			// UpdateMembers runs. Subclass overrides therefore see consistent values.
			set
			{
				_cellSize.Width = Math.Max(value.Width, 0);
				_cellSize.Height = Math.Max(value.Height, 0);
				_cellAreaSize = new Size(_cellSize.Width + _style.GridBorderWidth,
					_cellSize.Height + _style.GridBorderWidth);
				_renderFlags.Size = _cellSize;

				UpdateMembers();
			}
		}

		public void Paint(PaintEventArgs args)
		{
			// Nothing is drawn until the subclass reports it is ready, or when the invalid area
			// misses this region.
			if (!IsAbleToPaint)
			{
				return;
			}

			Rectangle intersectionRect = Rectangle.Intersect(args.ClipRectangle, ClientRectangle);

			if (PaintingUtils.IsRectangleEmpty(intersectionRect))
			{
				return;
			}

			// The container restores the caller's clip and transform after drawing, so later
			// painters on the same Graphics start clean.
			GraphicsContainer container = args.Graphics.BeginContainer();

			args.Graphics.SetClip(intersectionRect);
			// Maps painter space onto the control. With client X = 100 and a horizontal offset of
			// 30, painter x = 30 lands at control x = 100.
			args.Graphics.TranslateTransform(
				ClientRectangle.X - _paintingOffset.Width,
				ClientRectangle.Y - _paintingOffset.Height);

			PaintContent(args.Graphics, RectangleToPainterCoord(intersectionRect));

			args.Graphics.EndContainer(container);
		}

		public virtual GridIndex MinimumIndex
		{
			[DebuggerStepThrough]
			get { return new GridIndex(0, 0); }
		}

		public abstract Size MaximumPaintingOffset { get; }
		public abstract bool TabStop { get; }
		public abstract GridIndex MaximumIndex { get; }
		public abstract Size PopulatedAreaSize { get; }

		protected abstract void PaintContent(Graphics graphics, Rectangle clipRectangle);
		protected abstract bool IsAbleToPaint { get; }

		public virtual int GetYColumnShift(int firstColumn, int secondColumn)
		{
			return 0;
		}

		protected virtual void UpdateMembers()
		{
		}

		public abstract void PaintHighlighting(PaintEventArgs args, GridIndex index);

		/// <summary>
		/// Draws a nugget's view inside its bounds and marks it visible; the invalidater only
		/// repaints nuggets flagged this way. Null nuggets are ignored.
		/// </summary>
		protected void PaintNugget(Graphics graphics, INugget nugget, Rectangle nuggetBounds, bool toDrawBackground)
		{
			if (nugget == null)
			{
				return;
			}
			// A saved state, not a nested container, keeps the cell's clip inside the painter's:
			// libgdiplus moves the outer clip of nested containers a second time, clipping the
			// cells of the painter's first row and column away.
			GraphicsState state = graphics.Save();
			graphics.IntersectClip(nuggetBounds);
			graphics.TranslateTransform(nuggetBounds.X, nuggetBounds.Y);
			// The render flags object is one shared instance, so only the background choice
			// changes per call; its size follows CellSize.
			_renderFlags.DrawBackground = toDrawBackground;
			nugget.View.Paint(graphics, _renderFlags);
			nugget.Visible = true;
			graphics.Restore(state);

			// Outright entities get an extra frame after the state is restored. The bounds are
			// inflated by the border width so the frame sits over the surrounding grid lines.
			ISpreadNugget spreadNugget = nugget as ISpreadNugget;
			if (spreadNugget != null
				&& spreadNugget.TradingEntity.Type == TradingEntityType.Outright)
			{
				nuggetBounds.Inflate(_style.GridBorderWidth, _style.GridBorderWidth);
				PaintingUtils.HighlightRectangleBorder(graphics, nuggetBounds, _style.DrawingObjects.OutrightFramePen);
			}
		}

		/// <summary>
		/// Returns how far the cell sticks out of the visible width. The value is negative when its
		/// left edge is scrolled off: location 20 with offset 50 gives -30. It is positive when its
		/// right edge plus border passes the client width: location 200, pitch 61, border 1, offset
		/// 0 and width 240 give 22. Otherwise it returns zero.
		/// </summary>
		protected int GetHorizontalClippedOffset(int cellHorizontalLocation)
		{
			int horzOffset = Math.Min(cellHorizontalLocation - _paintingOffset.Width, 0);
			if (horzOffset == 0)
			{
				horzOffset = Math.Max(cellHorizontalLocation + CellAreaSize.Width + _style.GridBorderWidth - _paintingOffset.Width - Size.Width, 0);
			}
			return horzOffset;
		}

		/// <summary>
		/// Same rule as the horizontal version, using cell heights, the vertical offset and the
		/// client height.
		/// </summary>
		protected int GetVerticalClipedOffset(int cellVerticalLocation)
		{
			int vertOffset = Math.Min(cellVerticalLocation - _paintingOffset.Height, 0);
			if (vertOffset == 0)
			{
				vertOffset = Math.Max(cellVerticalLocation + CellAreaSize.Height + _style.GridBorderWidth - _paintingOffset.Height - Size.Height, 0);
			}
			return vertOffset;
		}

		/// <summary>
		/// Frames a nugget with the dashed focus pen for its trading entity type. A nugget that is
		/// not a spread nugget falls back to the IntraStrategySpread pen. Nothing is drawn when its
		/// bounds miss both the invalid area and the client rectangle.
		/// </summary>
		protected void DrawFocusAroundNugget(PaintEventArgs args, GridIndex index)
		{
			Rectangle nuggetRect = GetNuggetBounds(index);

			// checking: is there marker in this cell or not
			Rectangle intersectionRect = Rectangle.Intersect(args.ClipRectangle, nuggetRect);
			intersectionRect = Rectangle.Intersect(intersectionRect, ClientRectangle);
			if (PaintingUtils.IsRectangleEmpty(intersectionRect))
			{
				return;
			}

			GraphicsContainer container = args.Graphics.BeginContainer();
			args.Graphics.SetClip(intersectionRect);

			ISpreadNugget nugget = GetNugget(index) as ISpreadNugget;
			TradingEntityType tradingEntityType = nugget == null ? TradingEntityType.IntraStrategySpread : nugget.TradingEntity.Type;
			PaintingUtils.HighlightRectangleBorder(args.Graphics, nuggetRect, _style.DrawingObjects.GetFocusPen(tradingEntityType));

			args.Graphics.EndContainer(container);
		}

		/// <summary>
		/// A zero cell width would divide by zero, so both columns become 0 instead. Otherwise the
		/// right edge prefers the left neighbour, so a rectangle ending exactly on a column
		/// boundary does not pull in the next column.
		/// </summary>
		protected void SetAffectedColumns(Rectangle rectangle, ref GridIndex startIndex, ref GridIndex endIndex)
		{
			if (CellAreaSize.Width == 0)
			{
				startIndex.Column = endIndex.Column = 0;
				return;
			}

			startIndex.Column = GetColumnIndex(rectangle.X, false);
			endIndex.Column = GetColumnIndex(rectangle.X + rectangle.Width, true);
		}

		public abstract GridIndex GetCell(Point pointInClientArea);

		public abstract GridIndex TranslateToPainterIndex(GridIndex storageIndex);

		public abstract GridIndex TranslateToCellStorageIndex(GridIndex painterIndex);

		internal int HorizontalOffset 
		{
			get { return _paintingOffset.Width; }
		}

		internal int VerticalOffset
		{
			get { return _paintingOffset.Height; }
		}

		protected Rectangle RectangleToPainterCoord(Rectangle rect)
		{
			// Shifts by minus the location and plus the offset: control point (110, 40) with
			// location (100, 20) and offset (30, 0) becomes (40, 20).
			rect.Offset(-Location.X + _paintingOffset.Width, -Location.Y + _paintingOffset.Height);
			return rect;
		}

		/// <summary>
		/// Floors offset / pitch. On an exact boundary an upward preference returns the row above.
		/// With pitch 21, offset 42 gives row 2, or 1 when up is preferred. Offset 50 gives row 2
		/// either way.
		/// </summary>
		protected int GetRowIndex(double verticalOffset, bool isUpPreferedDirection)
		{
			double rawRowIndex = verticalOffset / CellAreaSize.Height;
			int rowIndex = (int)Math.Floor(rawRowIndex);
			if (rawRowIndex == Math.Floor(rawRowIndex))
			{
				if (isUpPreferedDirection)
				{
					rowIndex--;
				}
			}
			return rowIndex;
		}

		/// <summary>
		/// Same rule for columns: with pitch 61, offset 122 gives column 2, or 1 when left is
		/// preferred.
		/// </summary>
		protected int GetColumnIndex(double horizontalOffset, bool isLeftPreferedDirection)
		{
			double rawColumnIndex = horizontalOffset / CellAreaSize.Width;
			int columnIndex = (int)Math.Floor(rawColumnIndex);
			if (rawColumnIndex == Math.Floor(rawColumnIndex))
			{
				if (isLeftPreferedDirection)
				{
					columnIndex--;
				}
			}
			return columnIndex;
		}
		protected void DrawHighlightingAroundCell(PaintEventArgs args, GridIndex index)
		{
			DrawHighlightingAroundCell(args, _style.DrawingObjects.HighlightingPen, index);
		}

		protected void DrawHighlightingAroundCell(PaintEventArgs args, Pen pen, GridIndex index)
		{
			// An empty customizer lets the full overload always invoke the delegate without a null
			// check.
			PaintCustomizer customPainter = delegate { };

			DrawHighlightingAroundCell(args, index, pen, customPainter);
		}

		protected void DrawHighlightingAroundCell(PaintEventArgs args, GridIndex index, PaintCustomizer paintAdditionalHighlighting)
		{
			DrawHighlightingAroundCell(args, index, _style.DrawingObjects.HighlightingPen, paintAdditionalHighlighting);
		}

		/// <summary>
		/// Draws the frame and then any extra highlighting inside the same clip, limited to the
		/// cell, the invalid area and the client rectangle.
		/// </summary>
		protected void DrawHighlightingAroundCell(PaintEventArgs args, GridIndex index, 
			Pen pen, PaintCustomizer paintAdditionalHighlighting)
		{
			Rectangle cellRect = GetCellBounds(index);

			// checking: is there Nugget in this cell or not
			Rectangle intersectionRect = Rectangle.Intersect(args.ClipRectangle, cellRect);
			intersectionRect = Rectangle.Intersect(intersectionRect, ClientRectangle);
			if (PaintingUtils.IsRectangleEmpty(intersectionRect))
			{
				return;
			}

			GraphicsContainer container = args.Graphics.BeginContainer();

			args.Graphics.SetClip(intersectionRect);

			PaintingUtils.HighlightRectangleBorder(args.Graphics, cellRect, pen);
			paintAdditionalHighlighting(args, cellRect);

			args.Graphics.EndContainer(container);
		}

		public abstract Rectangle GetCellBounds(GridIndex index);

		public abstract INugget GetNugget(GridIndex index);

		public abstract Rectangle GetNuggetBounds(GridIndex index);
		public abstract Size GetClippedBounds(GridIndex index);

		public abstract void ResetNuggetsVisibility();

		public abstract void PaintFocus(PaintEventArgs args, GridIndex index);

		/// <summary>
		/// The nugget bounds are inflated by the border width so the selection frame covers the
		/// grid lines around it. The pen depends on whether the control has focus.
		/// </summary>
		protected void DrawSelectionAroundNugget(PaintEventArgs args, GridIndex index, bool isFocused)
		{
			Rectangle nuggetRect = GetNuggetBounds(index);
			nuggetRect.Inflate(_style.GridBorderWidth, _style.GridBorderWidth);

			// checking: is there marker in this cell or not
			Rectangle intersectionRect = Rectangle.Intersect(args.ClipRectangle, nuggetRect);
			intersectionRect = Rectangle.Intersect(intersectionRect, ClientRectangle);
			if (PaintingUtils.IsRectangleEmpty(intersectionRect))
			{
				return;
			}

			GraphicsContainer container = args.Graphics.BeginContainer();

			args.Graphics.SetClip(intersectionRect);

			Pen pen = isFocused
				? _style.DrawingObjects.SelectionWithFocusPen
				: _style.DrawingObjects.SelectionWithoutFocusPen;

			PaintingUtils.HighlightRectangleBorder(args.Graphics, nuggetRect, pen);

			args.Graphics.EndContainer(container);
		}

		public abstract void PaintSelection(PaintEventArgs args, GridIndex index, bool isFocused);

		public abstract GridIndex GetNearestValidIndex(GridIndex index);

		public abstract bool IsIndexValid(GridIndex index);
	}
}
