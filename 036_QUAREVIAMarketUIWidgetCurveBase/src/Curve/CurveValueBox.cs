/*
 * Draws a draggable box in the chart area that shows the active contract's display name and one
 * labelled value row from the chart type policy. The active contract comes from the current
 * vertical cursor, else the cached selected contract, else the first contract. Handlers on the
 * data manager, cursor and curve-type services update that cache and call RedrawValueBox.
 * RedrawValueBox first pulls the stored position back inside Extents through AdjustRenderRect,
 * then UpdateLayers measures and paints the box on its own layer. OnInit must fetch the services
 * before any redraw, because sizing reads the data manager and the chart type policy.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Curve
{
   using System;
   using System.Collections.Generic;
   using System.Drawing;
   using System.Windows.Forms;
   using QUAREVIA.Framework.UI.Charting;
   using QUAREVIA.Framework.UI.Charting.Services;
   using QUAREVIA.Framework.UI.Charting.Utility;
   using QUAREVIA.Framework.UI.Rendering;
   using QUAREVIA.Framework.Core.Utility;
   using QUAREVIA.Market.UI.Widget.CurveBase.Cursor;
   using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
   using QUAREVIA.Market.UI.Widget.CurveBase.Scales;
   using Color = QUAREVIA.Framework.UI.Rendering.Color;

   public class CurveValueBox : ChartElement
   {
      /// <summary>
      /// Added on both sides of the widest text when the box width is computed.
      /// </summary>
      private const double BOX_PADDING = 2;
      /// <summary>
      /// Extra vertical gap added to each value row on top of the letter height.
      /// </summary>
      private const double LINE_MARGIN = 0;

      /// <summary>
      /// Bottom-left corner of the box; null means the default corner at Extents' bottom-left, so
      /// the box follows the area when Extents changes.
      /// </summary>
      private Point? _basePosition;
      private SizeD? _letterSize;
      private IDataManager _dataManager;
      private ICurveTypeService _curveTypeService;
      private ICurrentCursorService _cursorService;
      private FontDescription _font;
      /// <summary>
      /// Cached selected contract; handlers clear or replace it, and LastSelectedContract fills it
      /// lazily.
      /// </summary>
      private ContractData _lastSelectedContract;
      private ChartTypePolicy.IProvider _chartTypeProvider;
      
      public CurveValueBox()
      {
      }

      protected ContractData LastSelectedContract
      {
         get
         {
            // Looks only when nothing is cached and the data manager reports a selection; the
            // first selected contract in list order wins.
            if (_lastSelectedContract == null && _dataManager.GetSelectedCount() > 0)
            {
               _lastSelectedContract = findSelectedContract(_dataManager.Contracts);
            }
            
            return _lastSelectedContract;
         }
      }

      protected ContractData ActiveCursorContract
      {
         get
         {
            // With no current vertical cursor, the first vertical cursor's contract is used; with
            // no cursors at all, the loop exits and null is returned.
            if (_cursorService.CurrentVerticalCursor == null)
            {
               foreach (var cursor in _cursorService.VerticalCursor)
               {
                  return cursor.ContractData;
               }
            }

            return _cursorService.CurrentVerticalCursor == null ? null : _cursorService.CurrentVerticalCursor.ContractData;
         }
      }

      protected ContractData ActiveContract
      {
         get
         {
            // Priority is cursor contract, then selected contract, then the first contract; the
            // result is null only when the data manager holds no contracts.
            var contractData = ActiveCursorContract ?? LastSelectedContract;
            if (contractData == null && _dataManager.Contracts.Count > 0)
            {
               return _dataManager.Contracts[0];
            }
            else
            {
               return contractData;
            }
         }
      }

      protected int GetContractIndex()
      {
         var contractData = ActiveContract;
         // Falls back to index 0 when there is no active contract or it is no longer in the list;
         // GetRenderRect then catches an empty list because 0 >= 0.
         return contractData != null && _dataManager.Contracts.Contains(contractData) ? _dataManager.GetContractIndex(contractData.Name) : 0;
      }

      public Point? ValueBoxPosition
      {
         get
         {
            return _basePosition;
         }
         set
         {
            // Storing the default corner as null keeps the box anchored to Extents' bottom-left
            // when Extents later moves.
            _basePosition = value == new Point(Extents.Left, Extents.Bottom) ? null : value;
         }
      }

      protected Point BasePosition
      {
         get
         {
            return ValueBoxPosition ?? new Point(Extents.Left, Extents.Bottom);
         }
         set
         {
            // Every assignment, including each drag step, re-clamps and repaints through
            // RedrawValueBox.
            ValueBoxPosition = value;
            RedrawValueBox();
         }
      }

      protected FontDescription Font
      {
         get
         {
            if (_font == null)
            {
               var defaultRenderProperties = DefaultRenderProperties;
               // The casts assume these render properties hold a string, a float and a FontStyle;
               // a different type throws InvalidCastException.
               var fontFamily = (string) defaultRenderProperties[RenderProperty.FontFamilyOfValuesAndLines];
               var fontSize = (float)defaultRenderProperties[RenderProperty.PointSizeOfValuesAndLines];
               var fontStyle = (FontDescription.FontStyle)defaultRenderProperties[RenderProperty.FontStyleOfValuesAndLines];
               _font = new FontDescription(fontFamily, fontSize, fontStyle);
            }
            
            return _font;
         }
      }

      protected SizeD LetterSize
      {
         get
         {
            // Measures "X" once and caches it as the row height and the gap after the label
            // column; ResetMetrics clears the cache.
            return (_letterSize ?? (_letterSize = Font.MeasureString("X"))).Value;
         }
      }

      protected void ResetMetrics()
      {
         _font = null;
         _letterSize = null;
      }
      
      protected RectangleD GetRenderRect()
      {
         var contractIndex = GetContractIndex();
         // An index outside the list, including 0 with no contracts, yields an empty rectangle,
         // which callers treat as no box.
         if (contractIndex >= _dataManager.Contracts.Count)
         {
            return RectangleD.Empty;
         }

         var height = LetterSize.Height;
         var width = Font.MeasureString(_dataManager.Contracts[contractIndex].DisplayName).Width;
         var labelWidth = 0.0;
         // labelWidth is a running maximum, so values start after the widest label. Example:
         // letter 8x12, name 50 wide, rows with label/value widths 30/20 and 40/25 give width
         // max(50, 38+20, 48+25) = 73, height 12+12+12 = 36, box 77x36.
         foreach (var valueBoxLine in _chartTypeProvider.GetPolicy().GetValueBoxData(GetContractIndex()))
         {
            labelWidth = Math.Max(labelWidth, Font.MeasureString(valueBoxLine.Label).Width + LetterSize.Width);
            width = Math.Max(width, labelWidth + Font.MeasureString(valueBoxLine.Value).Width);
            height += LetterSize.Height + LINE_MARGIN;
         }

         var point = BasePosition;
         double boxWidth = BOX_PADDING*2.0 + width;
         double boxHeight = height;
         // The base point is the bottom-left corner, so the box extends upward from it.
         double y = point.Y - boxHeight;
         return new RectangleD(point.X, y, boxWidth, boxHeight);
      }

      protected void AdjustRenderRect()
      {
         var renderRect = GetRenderRect();
         // No box and the default position leave nothing to clamp.
         if (renderRect.IsEmpty && !_basePosition.HasValue)
         {
            return;
         }

         var tolerance = 10;
         // A box that lies at or past the area's bottom-left, as judged by DoubleUtility.Compare
         // with tolerance 10, snaps back to the default corner (null).
         if (DoubleUtility.Compare(renderRect.Bottom, Extents.Bottom, tolerance) >= 0 && DoubleUtility.Compare(renderRect.Left, Extents.Left, tolerance) <= 0)
         {
            _basePosition = null;
         }
         else
         {
            // Each clamp reads BasePosition, which already holds the previous line's result, so
            // corrections accumulate. Right runs after left and top after bottom, so the later
            // clamp wins when the box is larger than the area. Example: Extents right 200, box
            // left 150 width 77 gives X = 200 - 77 = 123.
            _basePosition = renderRect.Left < Extents.Left ? new Point(Extents.Left, BasePosition.Y) : _basePosition;
            _basePosition = renderRect.Right > Extents.Right ? new Point(Convert.ToInt32(Extents.Right - renderRect.Width), BasePosition.Y) : _basePosition;
            _basePosition = renderRect.Bottom > Extents.Bottom ? new Point(BasePosition.X, Extents.Bottom) : _basePosition;
            // Because the box grows upward, setting the base Y to Top plus the box height puts the
            // box's top edge on the area's top.
            _basePosition = renderRect.Top < Extents.Top ? new Point(BasePosition.X, Convert.ToInt32(Extents.Top + renderRect.Height)) : _basePosition;
         }
      }

      protected override void OnInit(EventArgs e)
      {
         base.OnInit(e);
         // All handlers call RedrawValueBox, which reads these services, so every subscription and
         // the policy provider must be in place before the redraw at the end.
         _dataManager = GetService<IDataManager>();
         _dataManager.CurveAdded += handleValueBoxUpdate;
         _dataManager.CurveRemoved += handleValueBoxUpdate;
         _dataManager.CurveChanged += handleValueBoxUpdate;
         _dataManager.ContractChanged += handleContractSelection;
         _dataManager.ContractRemoved += handleContractRemove;
         _dataManager.ContractAdded += handleContractSelection;
         _dataManager.ContractResolved += handleContractSelection;
         _cursorService = GetService<ICurrentCursorService>();
         _cursorService.VerticalCursorsChanged += handleValueBoxUpdate;
         _cursorService.VerticalCurrentCursorChanged += handleValueBoxUpdate;
         _curveTypeService = GetService<ICurveTypeService>();
         _curveTypeService.CurveTypeChanged += handleValueBoxUpdate;

         _chartTypeProvider = GetService<ChartTypePolicy.IProvider>();

         updateCursor(CursorType.Default);
         RedrawValueBox();
      }

      protected override void OnUninit(EventArgs e)
      {
         _curveTypeService.CurveTypeChanged -= handleValueBoxUpdate;
         _dataManager.CurveAdded -= handleValueBoxUpdate;
         _dataManager.CurveRemoved -= handleValueBoxUpdate;
         _dataManager.CurveChanged -= handleValueBoxUpdate;
         _dataManager.ContractChanged -= handleContractSelection;
         _dataManager.ContractRemoved -= handleContractRemove;
         _dataManager.ContractAdded -= handleContractSelection;
         _dataManager.ContractResolved -= handleContractSelection;
         _cursorService.VerticalCursorsChanged -= handleValueBoxUpdate;
         _cursorService.VerticalCurrentCursorChanged -= handleValueBoxUpdate;
         // Clearing the services after unsubscribing means a later redraw on this instance would
         // fail on the data manager.
         _curveTypeService = null;
         _dataManager = null;
         _cursorService = null;
         base.OnUninit(e);
      }

      public override Rectangle Extents
      {
         get
         {
            return base.Extents;
         }
         set
         {
            // Redraws only on a real change; the redraw also re-clamps the stored position to the
            // new area.
            if (base.Extents != value)
            {
               base.Extents = value;
               RedrawValueBox();
            }
         }
      }

      protected override void OnMouseDown(object sender, UserInputEventArgs e)
      {
         base.OnMouseDown(sender, e);

         // Ignores events that another element already handled or that belong to a different
         // z-order level.
         if (e.HandledBy != null || e.Level != ZOrderLevel.ValueBox)
         {
            return;
         }

         // Assumes every ValueBox-level event reaching here carries MouseEventArgs; another
         // argument type would throw InvalidCastException.
         var mouseArgs = (UserInputEventArgs<MouseEventArgs>) e;
         // Only a press inside the current box rectangle starts a drag.
         if (!GetRenderRect().Contains(mouseArgs.OriginalArgs.X, mouseArgs.OriginalArgs.Y))
         {
            return;
         }

         var service = GetService<IInteractionProvider>();
         if (service != null)
         {
            // The drag operation receives later mouse events until capture is released; HandledBy
            // stops other elements from reacting to this press.
            service.Capture(new ValueBoxDragOperation(this));
            e.HandledBy = this;
         }
      }

      protected void RedrawValueBox()
      {
         // Position is clamped before the repaint, so the box is never drawn outside Extents.
         AdjustRenderRect();
         RedrawAll();
      }

      protected override bool UpdateLayers()
      {
         var updated = true;
         if (Visible)
         {
            // Font and letter size are measured again on each layer update, so changed render
            // properties take effect.
            ResetMetrics();
            var defaultRenderProperties = DefaultRenderProperties;
            var foregroundColor = PropertiesUtils.GetProperty<Color>(defaultRenderProperties, RenderProperty.ValueBoxForegroundColor);
            var backgroundColor = PropertiesUtils.GetProperty<Color>(defaultRenderProperties, RenderProperty.ValueBoxBackgroundColor);
            var borderColor = PropertiesUtils.GetProperty<Color>(defaultRenderProperties, RenderProperty.ValueBoxBorderColor);
            var layer = DefaultCanvas.GetOrCreateLayer(ID, GetType().Name, ZOrderLevel.ValueBox);
            layer.RenderingPriority = RenderingPriority.ChartElementUpperLayer;
            // Painting happens only into an empty layer; a layer that already has content is left
            // as it is.
            if (layer.IsEmpty)
            {
               layer.Font(Font);
               var renderRect = GetRenderRect();
               if (!renderRect.IsEmpty)
               {
                  layer.FillColor(backgroundColor);
                  layer.LineColor(borderColor);
                  layer.FillRectangle(renderRect);
                  layer.DrawRectangle(renderRect);
                  layer.FontColor(foregroundColor);
                  // Text is inset 4 from the left edge, and values are right-aligned 2 from the
                  // right edge, inside the 2-unit padding on each side.
                  var left = renderRect.Left + 4.0;
                  var top = renderRect.Top;
                  var x = renderRect.Right - 2.0;

                  // The first row is the contract name; the value rows below step down by one
                  // letter height plus LINE_MARGIN, matching GetRenderRect.
                  layer.DrawString(ActiveContract.DisplayName, left, top);

                  var chartTypePolicy = _chartTypeProvider.GetPolicy();
                  foreach (var valueBoxLine in chartTypePolicy.GetValueBoxData(GetContractIndex()))
                  {
                     top += LINE_MARGIN + LetterSize.Height;
                     layer.FontColor(valueBoxLine.Color);
                     layer.DrawString(valueBoxLine.Label, left, top);
                     layer.FontHorizontalAlignment(FontAlignment.Far);
                     layer.DrawString(valueBoxLine.Value, x, top);
                     // Alignment returns to Near after each value so the next label is drawn
                     // left-aligned.
                     layer.FontHorizontalAlignment(FontAlignment.Near);
                  }
               }

               updated = true;
            }
         }

         return updated;
      }

      private void handleContractRemove(object sender, GenericEventArgs<ContractData> e)
      {
         // Only when the removed contracts include the one shown is the cache refreshed from the
         // remaining contracts; the box is repainted either way.
         if (e.Collection.Contains(ActiveContract))
         {
            _lastSelectedContract = findSelectedContract(_dataManager.Contracts);
         }
         RedrawValueBox();
      }

      private void handleContractSelection(object sender, GenericEventArgs<ContractData> e)
      {
         // Prefers a selected contract from the event's collection, then any selected contract in
         // the data manager; the cache stays null if neither has one.
         _lastSelectedContract = findSelectedContract(e.Collection);
         if (_lastSelectedContract == null && _dataManager.GetSelectedCount() > 0)
         {
            _lastSelectedContract = findSelectedContract(_dataManager.Contracts);
         }

         RedrawValueBox();
      }

      private void handleValueBoxUpdate(object sender, EventArgs e)
      {
         // Drops a cached contract that the data manager no longer holds, so LastSelectedContract
         // looks it up again on the next read.
         if (_lastSelectedContract != null && !_dataManager.Contracts.Contains(_lastSelectedContract))
         {
            _lastSelectedContract = null;
         }
         RedrawValueBox();
      }

      /// <summary>
      /// Returns the first contract with Selected set, in enumeration order, or null for an empty
      /// or unselected collection.
      /// </summary>
      private static ContractData findSelectedContract(IEnumerable<ContractData> coll)
      {
         foreach (var contractData in coll)
         {
            if (contractData.Selected)
            {
               return contractData;
            }
         }
         
         return null;
      }

      private void updateCursor(CursorType cursor)
      {
         var cursorProvider = GetService<ICursorProvider>();

         if (cursorProvider != null)
         {
            cursorProvider.SetCursor(this, CursorType.ResizeEast);
         }
      }

      /// <summary>
      /// Drag handler captured on mouse-down; it keeps the mouse's offset to the box corner so the
      /// box moves without jumping to the pointer.
      /// </summary>
      private class ValueBoxDragOperation : IInteractionListener
      {
         private CurveValueBox _owner;
         private Point? _distanceToBase;

         public ValueBoxDragOperation(CurveValueBox owner)
         {
            _owner = owner;
         }

         public bool OnUserEvent(UserInputEventArgs e)
         {
            switch (e.InputType)
            {
               case UserInputType.MouseUp:
               case UserInputType.MouseLeave:
                  releaseCapture();
                  break;
               case UserInputType.MouseMove:
                  handleMouseMove(((UserInputEventArgs<MouseEventArgs>) e).OriginalArgs.Location);
                  break;
            }

            // Every event is reported as consumed, so nothing else sees input during the drag.
            return true;
         }

         public void OnCaptureChanged(EventArgs e)
         {
            _owner.updateCursor(CursorType.Default);
         }

         private void handleMouseMove(Point mouseLocation)
         {
            // The first move only records the offset. Example: base (10,300) and mouse (15,290)
            // give offset (-5,10); a later move to (65,240) sets the base to (60,250).
            if (!_distanceToBase.HasValue)
            {
               var position = _owner.BasePosition;
               _distanceToBase = new Point(position.X - mouseLocation.X, position.Y - mouseLocation.Y);
               _owner.updateCursor(CursorType.ResizeEast);
            }
            else
            {
               _owner.BasePosition = new Point(_distanceToBase.Value.X + mouseLocation.X, _distanceToBase.Value.Y + mouseLocation.Y);
            }
         }

         private void releaseCapture()
         {
            var service = _owner.GetService<IInteractionProvider>();
            if (service != null)
            {
               service.ReleaseCapture();
            }
         }
      }
   }
}
