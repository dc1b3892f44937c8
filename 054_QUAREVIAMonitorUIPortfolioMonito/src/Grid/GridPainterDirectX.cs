/*
 * Paints the portfolio grid through a DirectX 2D renderer and switches to GDI+ for particular
 * cells and for band headers. The call order is Initialize, which registers the grid with the
 * engine, then ValidateDevice before each Draw, because a successful Draw clears the renderer.
 * Draw runs the base painting inside a renderer frame. It then overlays drag and sizer lines with
 * GDI on the back buffer and presents the frame. Most overrides wrap the base drawing in a z-order
 * setter, so fixed-band cells, borders and selection frames sit above scrolling cells. GDI draw
 * args are built lazily on first use, and clip regions requested before that are queued and
 * applied at that moment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    /// <summary>
    /// Disposal only unregisters the grid from the engine; the per-frame graphics cache is released
    /// by Draw itself.
    /// </summary>
    internal sealed class GridPainterDirectX : GridPainterMonitorBase, IDisposable {
        /// <summary>
        /// Obtained by ValidateDevice and set back to null after a successful Draw; every drawing
        /// override below dereferences it, so it must be valid for the whole frame.
        /// </summary>
        private ISimple2DRenderer _simple2DRenderer;
        /// <summary>
        /// Its SetClipAPI call in setGdiClipping is undone by RestoreClipAPI in ResetClipping.
        /// </summary>
        private readonly DevExpress.Utils.Paint.Clipping _clipping = new DevExpress.Utils.Paint.Clipping();
        /// <summary>
        /// Used only to paint band headers, which therefore always go through GDI.
        /// </summary>
        private readonly GridPainterDevExpress _gridPainterDevExpress;
        /// <summary>
        /// Stored per frame; IsNeedDrawRect tests against it and DrawArgs uses it to decide which
        /// areas GDI may paint.
        /// </summary>
        private Rectangle _invalidateRectangle;
        /// <summary>
        /// Created lazily by DrawArgs and reset in Draw's finally, so each frame gets fresh GDI
        /// graphics.
        /// </summary>
        private BandedGridViewDrawArgs _bandedGridViewDrawArgs;
        /// <summary>
        /// Owned here: created together with the draw args and disposed at the end of every Draw.
        /// </summary>
        private GraphicsCache _graphicsCache;

        // This information keep here because cliping for direct<d can be started before _bandedGridViewDrawArgs
        // object. It is necessary for correct DirectX.ZOrder start.
        private readonly List<TypedPair<object, Rectangle>> _pendingClipRectangles;
        /// <summary>
        /// Maps each token returned by SetClipping to the GDI state saved for it; the value stays
        /// null while the clip is still queued.
        /// </summary>
        private readonly Dictionary<object, GraphicsState> _graphicsStateMap;
        /// <summary>
        /// True only while DrawRowCell paints a working-order cell; ShallUseGdiDrawing reads it
        /// from the nested draw calls.
        /// </summary>
        private bool _isCurrentCellWorkingOrderCell;
        /// <summary>
        /// Set by Initialize and cleared by Dispose; with no engine, ValidateDevice reports false.
        /// </summary>
        private DirectXEngine _directXEngine;

        public GridPainterDirectX(GridControl gridControl, GridView view, GridPainterDevExpress gridPainterDevExpress)
            : base(gridControl, view)
        {
            _gridPainterDevExpress = gridPainterDevExpress.EnsureArgumentNotNull("gridPainterDevExpress");
            _pendingClipRectangles = new List<TypedPair<object, Rectangle>>();
            _graphicsStateMap = new Dictionary<object, GraphicsState>();
        }

        /// <summary>
        /// Returns false when Initialize was never called, when the grid was disposed, or when the
        /// engine gives no renderer; in those cases Draw must not be called.
        /// </summary>
        public bool ValidateDevice()
        {
            _simple2DRenderer = _directXEngine != null 
                ? _directXEngine.GetRenderer(GridControl) 
                : null;
            return _simple2DRenderer != null;
        }

        public void Dispose()
        {
            // A second Dispose finds the engine null and does nothing.
            if (_directXEngine != null)
            {
                _directXEngine.UnregisterControl(GridControl);
                _directXEngine = null;
            }
        }

        public void Draw(Rectangle invalidateRect)
        {
            // Stored before painting because IsNeedDrawRect and the lazy DrawArgs read it during
            // Draw().
            _invalidateRectangle = invalidateRect;
            try
            {
                // Any GDI graphics for this frame are requested from the renderer inside this
                // Begin/End pair, on the first DrawArgs access made by the base Draw.
                _simple2DRenderer.BeginDraw(GridControl, _invalidateRectangle);

                Draw();

                _simple2DRenderer.EndDraw();

                // Drag frames and sizer lines are drawn with GDI on the back buffer after the
                // DirectX content ends, so they lie above everything and are clipped to the
                // invalidated area.
                if (!ViewInfo.DragFrameRectangle.IsEmpty || !ViewInfo.SizerLineRectangle.IsEmpty)
                {
                    using (BackBufferContentProvider backBufferContentProvider = _simple2DRenderer.GetBackBuffer())
                    {
                        GdiDrawingHelper.SetClippingRectangle(backBufferContentProvider.DeviceContext, _invalidateRectangle);
                        DrawHighlightedElements(backBufferContentProvider.DeviceContext);
                    }
                }

                // Present comes after the GDI overlay so the overlay is part of the shown frame.
                _simple2DRenderer.Present();

                // Forces a fresh ValidateDevice before the next Draw; if an exception skips this
                // line, the renderer reference is kept.
                _simple2DRenderer = null;
            }
            finally
            {
                // Runs even on failure, so a frame never reuses another frame's draw args or
                // graphics cache.
                _bandedGridViewDrawArgs = null;
                DisposeUtility.Dispose(ref _graphicsCache);
            }
        }

        /// <summary>
        /// Must run before ValidateDevice can return true.
        /// </summary>
        public void Initialize(DirectXEngine directXEngine) {
            _directXEngine = directXEngine.EnsureArgumentNotNull("directXEngine");
            _directXEngine.RegisterControl(GridControl);
        }

        protected override void DrawAdditionalInfo()
        {
            using (_simple2DRenderer.GetZOrderSetter(ZOrderOffset.AdditionalContent))
            {
                base.DrawAdditionalInfo();
            }
        }

        /// <summary>
        /// On the GDI path, touching DrawArgs may create the GDI graphics for this frame.
        /// </summary>
        protected override void FillRectangle(Color color, Rectangle rect)
        {
            if(ShallUseGdiDrawing)
                DrawArgs.Cache.FillRectangle(color, rect);
            else
                _simple2DRenderer.FillRectangle(color, rect);
        }
        
        protected override void DrawCustomLineUnderCells(DrawRowCellArgs cellArgs, Rectangle lineRectangle)
        {
            // Cells of fixed bands use DropTarget so they cover scrolling content passing beneath
            // them.
            ZOrderOffset zOrderOffset = getZOrderOffset(cellArgs.Column);

            using (_simple2DRenderer.GetZOrderSetter(zOrderOffset))
            {
                base.DrawCustomLineUnderCells(cellArgs, lineRectangle);
            }
        }

        protected override void DrawRowCell(GridCellInfo cellInfo)
        {
            try
            {
                // Set before the base draw so nested FillRectangle, DrawImage and DrawText calls
                // see it through ShallUseGdiDrawing; the finally clears it even if painting
                // throws.
                _isCurrentCellWorkingOrderCell = cellInfo.CellValue is IWorkingOrderTradingCell;

                ZOrderOffset zOrderOffset = getZOrderOffset(cellInfo.Column);

                using (_simple2DRenderer.GetZOrderSetter(zOrderOffset))
                {
                    base.DrawRowCell(cellInfo);

                }
            }
            finally
            {
                _isCurrentCellWorkingOrderCell = false;
            }
        }

        protected override void DrawEmptyRowCell(GridColumnInfoArgs columnInfo, Rectangle cellBounds, AppearanceObject rowAppearance)
        {
            ZOrderOffset zOrderOffset = getZOrderOffset(columnInfo.Column);
            using (_simple2DRenderer.GetZOrderSetter(zOrderOffset))
            {
                base.DrawEmptyRowCell(columnInfo, cellBounds, rowAppearance);
            }
        }

        protected override void DrawCellLines(GridColumnInfoArgs columnInfo, Rectangle cellBounds, bool isRowHeader)
        {
            ZOrderOffset zOrderOffset = getZOrderOffset(columnInfo.Column);
            using (_simple2DRenderer.GetZOrderSetter(zOrderOffset))
            {
                base.DrawCellLines(columnInfo, cellBounds, isRowHeader);
            }
        }

        /// <summary>
        /// The scroll-bar corner is filled in the same top layer as the border.
        /// </summary>
        protected override void DrawGridBorder()
        {
            // Grid border shall be drawn always on top.
            using (_simple2DRenderer.GetZOrderSetter(ZOrderOffset.DropTarget))
            {
                base.DrawGridBorder();
                drawScrollIntersectionRectangle();
            }
        }

        protected override void DrawFixedLeftLine(Rectangle rowBounds)
        {
            // Left Fixed line shall be drawn always on top.
            using (_simple2DRenderer.GetZOrderSetter(ZOrderOffset.GridAdditionalLines))
            {
                base.DrawFixedLeftLine(rowBounds);
            }
        }

        protected override void DrawClippedSelectionFrame(Rectangle selectionRect, HeaderObjectInfoArgs infoToClip, int borderWidth, Color borderColor)
        {
            Rectangle clippingRectangle;

            var adjustRectangleByBorderWidth = ViewInfo.AdjustRectangleByBorderWidth(selectionRect, borderWidth, false);

            // ShouldDraw also yields the clip area; when it returns false, no frame is drawn.
            if (!ShouldDraw(infoToClip, adjustRectangleByBorderWidth, out clippingRectangle))
                return;

            var isFixedLine = false;

            // Band args are checked directly and column args through their owner band; any other
            // header type counts as scrolling.
            if(infoToClip is GridBandInfoArgs)
                isFixedLine = ((GridBandInfoArgs)infoToClip).Fixed != FixedStyle.None;
            else if (infoToClip is GridColumnInfoArgs)
                isFixedLine = ((BandedGridColumn) ((GridColumnInfoArgs) infoToClip).Column).OwnerBand.Fixed !=
                              FixedStyle.None;

            // There are three routes: fixed frames go to the top layer without renderer clipping,
            // scrolling frames with a non-empty clip use renderer clipping, and the rest use the
            // base implementation.
            if (isFixedLine)
            {
                // Selection frame for fixed columns shall be always above other scrolling cells.
                // Thats why we use ZOrderOffset.DropTarget - which is casual value.
                // Actually we didn't select this value but it is only available value which is less then AdditionalContent.
                drawFixedColumnClippedSelectionFrame(infoToClip, selectionRect, borderWidth, borderColor);
            }
            else
            if(!clippingRectangle.IsEmpty)
                drawDirectXClippedSelectionFrame(infoToClip, selectionRect, clippingRectangle, borderWidth, borderColor);
            else
                base.DrawClippedSelectionFrame(selectionRect, infoToClip, borderWidth, borderColor);
        }

        protected override void DrawSelectionFrame(Rectangle selectionRect, int borderWidth, Color borderColor)
        {
            // We want selection frame to always be drawn on top of grid content.
            using (_simple2DRenderer.GetZOrderSetter(ZOrderOffset.DropTarget))
            {
                base.DrawSelectionFrame(selectionRect, borderWidth, borderColor);
            }
        }

        /// <summary>
        /// Both paths draw the image at its natural size, so GDI and DirectX output match.
        /// </summary>
        protected override void DrawImage(Image icon, int x, int y)
        {
            if (ShallUseGdiDrawing)
                DrawArgs.Graphics.DrawImageUnscaled(icon, x, y);
            else
            _simple2DRenderer.DrawImage(icon, new Rectangle(x, y, icon.Width, icon.Height));
        }

        /// <summary>
        /// Measuring always goes through the renderer, even when the cell is drawn with GDI.
        /// </summary>
        protected override Size MeasureString(string text, AppearanceObject appearance)
        {
            return _simple2DRenderer.MeasureString(text, appearance.GetFont(), appearance.GetStringFormat());
        }

        protected override void DrawRectangle(Color color, Rectangle rect, int lineWidth = 1)
        {
            if (ShallUseGdiDrawing)
            {
                var pen = DrawArgs.Cache.GetPen(color, lineWidth);
                DrawArgs.Graphics.DrawRectangle(pen, rect);
            }
            else
                _simple2DRenderer.DrawRectangle(color, rect, lineWidth);
        }

        /// <summary>
        /// Always GDI; the first call in a frame creates the draw args.
        /// </summary>
        protected override void FillBandPanelBackground(Color backColor, Rectangle bandPanelRect)
        {
            DrawArgs.Graphics.FillRectangle(DrawArgs.Cache.GetSolidBrush(backColor), bandPanelRect);
        }

        /// <summary>
        /// Band headers are always painted by the DevExpress painter onto the shared GDI draw args.
        /// </summary>
        protected override void DrawBandCore(GridBandInfoArgs bandInfo)
        {
            _gridPainterDevExpress.DoDrawBandCore(DrawArgs, bandInfo);
        }

        /// <summary>
        /// Example: with the invalidated area (0,0,100,50), a rect (90,40,20,20) overlaps and is
        /// drawn, while (100,0,10,10) only touches the edge and is skipped.
        /// </summary>
        protected override bool IsNeedDrawRect(Rectangle rect)
        {
            if (_invalidateRectangle.IsEmpty || rect.IsEmpty)
                return false;

            return _invalidateRectangle.IntersectsWith(rect);
        }

        protected override void DrawText(string text, AppearanceObject appearance, Rectangle bounds) {
            if (ShallUseGdiDrawing)
                appearance.DrawString(DrawArgs.Cache, text, bounds);
            else
            _simple2DRenderer.DrawString(text, bounds, appearance.GetForeColor(), appearance.GetFont(), appearance.GetTextOptions().GetStringFormat());
        }

        /// <summary>
        /// Always uses the renderer, even when ShallUseGdiDrawing is true; a cell with no shape
        /// draws nothing.
        /// </summary>
        protected override void DrawShape(IPortfolioMonitorCell cell, Rectangle cellBounds, HorizontalAlignment alignment, Color shapeColor) {
            Image icon = cell.GetShape(cellBounds, alignment, shapeColor);
            if (icon == null) {
                return;
            }
            _simple2DRenderer.DrawImage(icon, cellBounds);
        }

        /// <summary>
        /// The line is first drawn across the whole row in the AdditionalContent layer; then each
        /// fixed-band cell gets its own segment redrawn in the higher DropTarget layer, so the
        /// separator stays visible over fixed columns.
        /// </summary>
        protected override void DrawSymbolsSeparatorLine(DrawCustomRowArgs e, Color lineColor, Rectangle lineRectangle)
        {
            //symbol separator that disappears for a second on repeating size column by mouse
            var zOrderer = _simple2DRenderer.GetZOrderSetter(ZOrderOffset.AdditionalContent);
            try
            {
                base.DrawSymbolsSeparatorLine(e, lineColor, lineRectangle);
            }
            finally
            {
                if (zOrderer != null)
                    zOrderer.Dispose();
            }

            //symbol separator for FixedLeft/FixedRight bands - always on top
            GridDataRowInfo gridDataRowInfo = ViewInfo.RowsInfo.GetInfoByHandle(e.RowHandle) as GridDataRowInfo;
            // Handles that are not data rows get no fixed-band redraw.
            if (gridDataRowInfo == null)
                return;

            foreach (GridCellInfo gridCellInfo in gridDataRowInfo.Cells)
            {
                if (((BandedGridColumn) gridCellInfo.Column).OwnerBand.Fixed != FixedStyle.None)
                {
                    Rectangle rectangle = gridCellInfo.ColumnInfo.Bounds;

                    // Example: a fixed column at X=0 with width 80 and a line at Y=200 with height
                    // 1 gives the segment (0,200,80,1).
                    var fixedLineRectangle = new Rectangle(rectangle.X,
                        lineRectangle.Y,
                        rectangle.Width,
                        lineRectangle.Height);

                    zOrderer = _simple2DRenderer.GetZOrderSetter(ZOrderOffset.DropTarget);
                    try
                    {
                        base.DrawSymbolsSeparatorLine(e, lineColor, fixedLineRectangle);
                    }
                    finally
                    {
                        if (zOrderer != null)
                            zOrderer.Dispose();
                    }
                }
            }
        }

        protected override void DrawDragRowInsertRectangle()
        {
            // We want DragFrame to be drawn on top of grid content,
            // but on down of functional GridView items like Sizer, etc.
            // Thats why we use ZOrderOffset.DropTarget - which is last next to ZOrderOffset.AdditionalContent value.
            using (_simple2DRenderer.GetZOrderSetter(ZOrderOffset.DropTarget))
            {
                base.DrawDragRowInsertRectangle();
            }
        }

        protected override void DrawDropTargetBorder(Rectangle borderRect)
        {
            // Drop target inside GridView shall be drawn at the top of the GridView.
            using (_simple2DRenderer.GetZOrderSetter(ZOrderOffset.GridAdditionalLines))
            {
                base.DrawDropTargetBorder(borderRect);
            }
        }

        /// <summary>
        /// Returns a new object token that the caller must pass back to ResetClipping; every token
        /// is distinct, so the map Add below cannot collide.
        /// </summary>
        protected internal override object SetClipping(Rectangle clipRect)
        {
            GraphicsState graphicsState = null;
            object identifier = new object();

            // DrawArgs.Graphics here could be null because start drawing by DirectX doesn't mean drawing start
            // for GDI. GDI part of drawings starting from "DrawArgs" property usage only.
            // So if clipping is needed at this stage we ged coordinates
            // but can't asign clipping to the graphics.
            // Thats why graphicsState mapping is not used here.
            // The actual operation with clipping will be invoked at nearest possible moment - in DrawArgs property.
            // When we have first access to the graphics here we apply clipping adding corresponding map element.
            if (_bandedGridViewDrawArgs == null)
                _pendingClipRectangles.Add(new TypedPair<object, Rectangle>(identifier, clipRect));
            else
            {
                // GDI graphics already exist here, so the clip is applied at once and its saved
                // state is recorded.
                graphicsState = setGdiClipping(clipRect);
            }

            _graphicsStateMap.Add(identifier, graphicsState);

            return identifier;
        }

        protected internal override void ResetClipping(object state)
        {
            // Fails when the token is null or was not produced by SetClipping (or was already
            // reset).
            QUAREVIAUtils.Verify(state != null && _graphicsStateMap.ContainsKey(state),
                "ResetClipping call doesn't match SetClipping call.");

            GraphicsState graphicsState = _graphicsStateMap[state];
            _graphicsStateMap.Remove(state);

            // A clip that is still queued is dropped by removing the last queued rectangle, which
            // relies on Set/Reset pairs being nested and reset in reverse order.
            if (_bandedGridViewDrawArgs == null || graphicsState == null)
            {
                _pendingClipRectangles.RemoveAt(_pendingClipRectangles.Count - 1);
            }
            else
            {
                // Undoes setGdiClipping in reverse: first the clip API, then the saved graphics
                // state.
                _clipping.RestoreClipAPI(DrawArgs.Graphics);
                DrawArgs.Graphics.Restore(graphicsState);
            }
        }

        /// <summary>
        /// The column must be a BandedGridColumn; fixed bands go to DropTarget and others keep the
        /// renderer's current layer.
        /// </summary>
        private ZOrderOffset getZOrderOffset(GridColumn column)
        {
            if (((BandedGridColumn)column).OwnerBand.Fixed != FixedStyle.None)
                return ZOrderOffset.DropTarget;

            return _simple2DRenderer.ZOrderOffset;
        }

        private void drawFixedColumnClippedSelectionFrame(HeaderObjectInfoArgs infoToClip,
            Rectangle selectionRect, int width, Color borderColor)
        {
            using (_simple2DRenderer.GetZOrderSetter(ZOrderOffset.DropTarget))
            {
                base.DrawClippedSelectionFrame(selectionRect, infoToClip, width, borderColor);
            }
        }

        /// <summary>
        /// The renderer clip is reset in the finally so a failure cannot leave later drawing
        /// clipped.
        /// </summary>
        private void drawDirectXClippedSelectionFrame(HeaderObjectInfoArgs infoToClip, Rectangle selectionRect,
            Rectangle clipRect, int width, Color borderColor)
        {
            try
            {
                _simple2DRenderer.SetClipping(clipRect);
                base.DrawClippedSelectionFrame(selectionRect, infoToClip, width, borderColor);
            }
            finally
            {
                _simple2DRenderer.ResetClipping();
            }
        }

        /// <summary>
        /// Fills the corner where the vertical and horizontal scroll bars meet. Example: client
        /// (0,0,300,200) and scroll area (0,0,317,217) give the corner (300,200,17,17).
        /// </summary>
        private void drawScrollIntersectionRectangle()
        {
            var clientRect = ViewInfo.ViewRects.Client;
            var scrollRect = ViewInfo.ViewRects.Scroll;

            var width = Math.Max(0, scrollRect.Width - clientRect.Width);
            var height = Math.Max(0, scrollRect.Height - clientRect.Height);

            var rect = new Rectangle(clientRect.Right, clientRect.Bottom, width, height);

            if (rect.IsEmpty)
                return;

            _simple2DRenderer.FillRectangle(GridControl.BackColor, rect);
        }

        /// <summary>
        /// The field is assigned before applyDelayedClipping because setGdiClipping reads DrawArgs
        /// again; the GDI graphics cover only the areas that GridViewInfoMonitor reports as
        /// GDI-drawn within the invalidated rect.
        /// </summary>
        private BandedGridViewDrawArgs DrawArgs
        {
            get
            {
                if(_bandedGridViewDrawArgs == null)
                {
                    var invalidateRects = GridViewInfoMonitor.GetRectaglesDrawnByGdi(_invalidateRectangle);

                    Graphics graphics = _simple2DRenderer.GetOrCreateGraphics(invalidateRects);
                    _graphicsCache = new GraphicsCache(graphics);
                    _bandedGridViewDrawArgs = new BandedGridViewDrawArgs(_graphicsCache, ViewInfo,
                                                                         _invalidateRectangle);
                    applyDelayedClipping();
                }
                return _bandedGridViewDrawArgs;
            }
        }

        /// <summary>
        /// GDI is used for cells with a rejected notification, and for working-order cells while a
        /// drop target is being drawn.
        /// </summary>
        private bool ShallUseGdiDrawing
        {
            get
            {
                return IsCurrentCellHasRejectedNotification ||
                       (IsDropTargetCellDrawing && _isCurrentCellWorkingOrderCell);
            }
        }

        /// <summary>
        /// Queued clips are applied in request order, replacing their null map entries with real
        /// saved states.
        /// </summary>
        private void applyDelayedClipping()
        {
            foreach (TypedPair<object, Rectangle> pendingClipRectangle in _pendingClipRectangles)
            {
                GraphicsState graphicsState = setGdiClipping(pendingClipRectangle.Second);
                _graphicsStateMap[pendingClipRectangle.First] = graphicsState;
            }
            _pendingClipRectangles.Clear();
        }

        private GraphicsState setGdiClipping(Rectangle clipRectangle)
        {
            // The state is saved before the clip changes so ResetClipping can restore it exactly.
            GraphicsState graphicsState = DrawArgs.Graphics.Save();
            DrawArgs.Graphics.Clip = new Region(clipRectangle);
            _clipping.SetClipAPI(DrawArgs, clipRectangle);
            return graphicsState;
        }
    }
}
