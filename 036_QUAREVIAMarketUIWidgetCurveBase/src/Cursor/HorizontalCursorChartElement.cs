/*
 * Manages horizontal cursor lines on a curve chart and keeps them in a list, each positioned by a
 * scale value rather than by points. The user can add, select, move, park and delete cursors with
 * mouse clicks, the wheel, and the arrow, Space and Delete keys. Each cursor is drawn as a
 * labelled band in this element's strip plus a line across the curve area. At most one cursor is
 * current: it follows the mouse, moves in steps that depend on the curve type, and is drawn last
 * in a highlight colour. A step past the curve area pans the vertical scale, and moveMouse sets
 * the shared reposition flag so the next mouse move does not re-derive the value.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.UI.Widget.CurveBase.Curve;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Cursor
{
    public class HorizontalCursorChartElement : ChartElement
    {
        public const string LAYER_HORIZONTAL_CURSORS = "HorizontalCursors";
        /// <summary>
        /// Height in points of each cursor's label band. Half of it (10, by integer division) is
        /// the hit range above and below a line in getHorizontalCursors and drawCursor.
        /// </summary>
        public const int HORIZONTAL_CURSOR_HEIGHT = 20;
        public const int HORIZONTAL_LINE_WIDTH = 1;
        /// <summary>
        /// Maximum distance in points between a click in the curve area and a cursor line for that
        /// cursor to be picked. The comparison is strict, so 4 points away selects and 5 does not.
        /// </summary>
        public const int HORIZONTAL_CURSOR_DRAG_TRESHOLD = 5;
        /// <summary>
        /// Step per multiplier unit for NCPercent curves in getChangedCursorValue.
        /// </summary>
        public const double NC_CURSOR_STEP = 0.0001;
        public const int MOUSE_WHEEL_STEP = 120;

        /// <summary>
        /// Cursor list in z-order. MoveOnTop puts a parked cursor at index 0, and UpdateLayers
        /// draws from the end, so index 0 lands on top of the other non-current cursors.
        /// </summary>
        private readonly List<HorizontalCursor> _cursors;
        private readonly VerticalScaleCurveChartElement _verticalScale;
        private readonly CurveChartElement _curves;
        /// <summary>
        /// The selected cursor, also a member of _cursors, or null when none is selected. This is
        /// the cursor that follows the mouse and the arrow keys.
        /// </summary>
        private HorizontalCursor _currentCursor;

        /// <summary>
        /// Step per multiplier unit for Yield curves. Unlike the other steps it is a public field,
        /// so it can be changed at run time.
        /// </summary>
        public double YIELD_CURSOR_STEP = 0.001;
        /// <summary>
        /// Grows by one on each Up/Down key press while the key is held and resets to 1 on key up,
        /// so repeated presses move 1, 2, 3... steps. The wheel reads it without changing it.
        /// </summary>
        private int _stepMultiplier = 1;

        public HorizontalCursorChartElement(VerticalScaleCurveChartElement verticalScaleChartElement,
            CurveChartElement curves)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(verticalScaleChartElement, "verticalScaleChartElement");
            QUAREVIAUtils.VerifyArgumentNotNull(curves, "curves");
            _cursors = new List<HorizontalCursor>();
            _verticalScale = verticalScaleChartElement;
            _curves = curves;
        }

        public event EventHandler ListChanged;

        public HorizontalCursor CurrentCursor { get { return _currentCursor; } }

        /// <summary>
        /// Read-only wrapper over the live list: callers see later changes but cannot add or remove
        /// cursors.
        /// </summary>
        internal IList<HorizontalCursor> Cursors { get { return _cursors.AsReadOnly(); } }

        /// <summary>
        /// Makes the new cursor current and appends it at the end of the list; it moves to the top
        /// only when parked.
        /// </summary>
        public void AddCursor(double value)
        {
            _currentCursor = new HorizontalCursor(value);
            _cursors.Add(_currentCursor);
            RedrawCursors();
        }

        /// <summary>
        /// Deselects the current cursor, then merges it with any cursors of equal value. Clearing
        /// the selection first means the cursor is no longer current while the list is reordered
        /// and ListChanged fires.
        /// </summary>
        public void ParkCurrent()
        {
            if (_currentCursor != null)
            {
                HorizontalCursor oldCursor = _currentCursor;
                _currentCursor = null;
                RemoveDuplicateCursors(oldCursor);
            }
        }

        public void RemoveAllCursors()
        {
            _cursors.Clear();
            _currentCursor = null;
            OnListChanged();
            RedrawAll();
        }

        public void RedrawCursors()
        {
            RedrawAll();
        }

        /// <summary>
        /// Keeps the given cursor and removes every other cursor whose value compares equal through
        /// DoubleUtility.Compare. It then moves the kept cursor to index 0, raises ListChanged and
        /// redraws.
        /// </summary>
        public void RemoveDuplicateCursors(HorizontalCursor cursor)
        {
            _cursors.RemoveAll(delegate(HorizontalCursor duplicate)
            {
                return cursor != duplicate &&
                    DoubleUtility.Compare(cursor.Value, duplicate.Value) == 0;
            });
            MoveOnTop(cursor);
            OnListChanged();
            RedrawCursors();
        }

        protected void MoveOnTop(HorizontalCursor cursor)
        {
            if (cursor != null)
            {
                _cursors.Remove(cursor);
                _cursors.Insert(0, cursor);
            }
        }

        protected virtual void OnListChanged()
        {
            var handler = ListChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Cursor positions are stored as scale values, so any scale change moves them on
            // screen and needs a redraw. OnUninit removes the same handler.
            _verticalScale.Scale.ScaleChanged += verticalScaleChanged;
        }

        protected override void OnUninit(EventArgs e)
        {
            _verticalScale.Scale.ScaleChanged -= verticalScaleChanged;
            base.OnUninit(e);
        }

        protected override bool IsLevelValid(ZOrderLevel level)
        {
            // Key, click and wheel input is acted on only at the BubbleCursor level, and those
            // handlers check this first.
            return level == ZOrderLevel.BubbleCursor;
        }

        protected override void OnKeyDown(object sender, UserInputEventArgs e)
        {
            base.OnKeyDown(sender, e);
            if (IsLevelValid(e.Level))
            {
                System.Windows.Forms.KeyEventArgs args = (System.Windows.Forms.KeyEventArgs)e.OriginalArgs;
                ICurrentCursorService srv = GetService<ICurrentCursorService>();
                ICurveTypeService curveTypeService = GetService<ICurveTypeService>();
                if (srv != null)
                {
                    bool needRedrawCursors = false;
                    switch (args.KeyCode)
                    {
                        // Space parks the current cursor. The event is marked handled only when no
                        // cursor, horizontal or vertical, remains current in the service;
                        // otherwise it is left unhandled.
                        case System.Windows.Forms.Keys.Space:
                            if (_currentCursor != null)
                            {
                                ParkCurrent();
                                if (!srv.IsCurrentCursor)
                                {
                                    e.HandledBy = this;
                                }
                                needRedrawCursors = true;
                            }
                            break;
                        // Delete removes the current cursor from the list, using the same handled
                        // rule as Space.
                        case System.Windows.Forms.Keys.Delete:
                            if (_currentCursor != null)
                            {
                                removeCurrentCursor();
                                if (!srv.IsCurrentCursor)
                                {
                                    e.HandledBy = this;
                                }
                                needRedrawCursors = true;
                            }
                            break;
                        case System.Windows.Forms.Keys.Up:
                        case System.Windows.Forms.Keys.Down:
                            // Arrows pressed with Shift held are ignored here; only unmodified
                            // arrows move or create a cursor.
                            if ((args.Modifiers & System.Windows.Forms.Keys.Shift) == 0)
                            {
                                double shift;
                                if (_currentCursor != null)
                                {
                                    _currentCursor.Value = getChangedCursorValue(curveTypeService.CurveType,
                                        _currentCursor.Value, args.KeyCode == System.Windows.Forms.Keys.Up ? CursorDirection.Up : CursorDirection.Down, out shift);
                                }
                                else //add cursor
                                {
                                    // A new cursor starts one point inside the curve area on the
                                    // side opposite the key. Up places it just above the bottom
                                    // edge and Down just below the top, so it has room to travel
                                    // in the pressed direction.
                                    shift = 0;
                                    AddCursor(_verticalScale.Scale.ConvertPointsToBarrels(args.KeyCode == System.Windows.Forms.Keys.Up ? _curves.Extents.Bottom - 1 : _curves.Extents.Top + 1));
                                }

                                // Pans the scale when the step pushed the line outside the curve
                                // area, then puts the pointer on the line so the cursor keeps
                                // following the mouse.
                                shiftScale(shift);

                                moveMouse(_currentCursor.Value);

                                // Incremented after the step is used, so the first press moves
                                // exactly one step.
                                _stepMultiplier++;

                                e.HandledBy = this;
                                needRedrawCursors = true;
                            }
                            break;
                    }
                    if (needRedrawCursors)
                    {
                        RedrawCursors();
                    }
                }
            }
        }

        protected override void OnKeyUp(object sender, UserInputEventArgs e)
        {
            base.OnKeyUp(sender, e);
            if (IsLevelValid(e.Level))
            {
                System.Windows.Forms.KeyEventArgs args = (System.Windows.Forms.KeyEventArgs)e.OriginalArgs;
                if (args.KeyCode == System.Windows.Forms.Keys.Up || args.KeyCode == System.Windows.Forms.Keys.Down)
                {
                    _stepMultiplier = 1;
                    e.HandledBy = this;
                }
            }
        }

        protected override void OnMouseClick(object sender, UserInputEventArgs e)
        {
            base.OnMouseClick(sender, e);
            if (IsLevelValid(e.Level))
            {
                System.Windows.Forms.MouseEventArgs args = (System.Windows.Forms.MouseEventArgs)e.OriginalArgs;
                switch (args.Button)
                {
                    case System.Windows.Forms.MouseButtons.Left:
                        // With no current cursor, a left click selects or creates one; with one
                        // current, a left click parks it.
                        if (_currentCursor == null)
                        {
                            if (Extents.Contains(args.Location))
                            {
                                // In the label strip, a click on an existing band selects the last
                                // matching cursor in list order. A click elsewhere in the strip
                                // creates a cursor at that height.
                                List<HorizontalCursor> cursorsUnder = getHorizontalCursors(args.Location.Y);
                                if (cursorsUnder.Count > 0)
                                {
                                    _currentCursor = cursorsUnder[cursorsUnder.Count - 1];
                                }
                                else
                                {
                                    AddCursor(_verticalScale.Scale.ConvertPointsToBarrels(args.Location.Y));
                                }
                                e.HandledBy = this;
                            }
                            else if (_curves.Extents.Contains(args.Location))
                            {
                                // In the curve area a click only selects: the first cursor whose
                                // line lies within the drag threshold of the click becomes
                                // current.
                                foreach (HorizontalCursor cursor in _cursors)
                                {
                                    if (Math.Abs((int)Math.Round(_verticalScale.Scale.ConvertBarrelsToPoints(cursor.Value)) - args.Location.Y) < HORIZONTAL_CURSOR_DRAG_TRESHOLD)
                                    {
                                        ICurrentCursorService srv = GetService<ICurrentCursorService>();
                                        // This branch runs with no horizontal cursor current, so
                                        // the service can report a current cursor here only
                                        // because of a vertical one. The handled flag is set only
                                        // in that case.
                                        if (srv != null && srv.IsCurrentCursor)
                                        {
                                            e.HandledBy = this;
                                        }
                                        _currentCursor = cursor;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A click anywhere in the strip or curve area drops the current cursor
                            // at its present value and merges it with equal-valued duplicates.
                            if (Extents.Contains(args.Location) ||
                                _curves.Extents.Contains(args.Location))
                            {
                                RemoveDuplicateCursors(_currentCursor);
                                _currentCursor = null;
                            }
                        }
                        break;
                    case System.Windows.Forms.MouseButtons.Right:
                        {
                            if (Extents.Contains(args.Location))
                            {
                                // Right click in the strip deletes the last cursor under the
                                // pointer. When that cursor is the current one, it goes through
                                // removeCurrentCursor so the selection is cleared too.
                                List<HorizontalCursor> cursorsUnder = getHorizontalCursors(args.Location.Y);
                                if (cursorsUnder.Count > 0)
                                {
                                    if (cursorsUnder[cursorsUnder.Count - 1] == _currentCursor)
                                    {
                                        removeCurrentCursor();
                                    }
                                    else
                                    {
                                        _cursors.Remove(cursorsUnder[cursorsUnder.Count - 1]);
                                        OnListChanged();
                                    }

                                    e.HandledBy = this;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
                // Redraws after every click at this level, whichever branch ran.
                RedrawCursors();
            }
        }

        protected override void OnPostMouseMove(object sender, UserInputEventArgs e)
        {
            base.OnPostMouseMove(sender, e);
            System.Windows.Forms.MouseEventArgs mouseEventArgs = (System.Windows.Forms.MouseEventArgs)e.OriginalArgs;
            ICurrentCursorService currentCursorService = GetService<ICurrentCursorService>();
            // While a cursor is current, mouse moves drag it. Moves that follow moveMouse are
            // skipped via the reposition flag, so a value set by a key or wheel step is not
            // overwritten by a rounded pixel position.
            if (_currentCursor != null && currentCursorService != null
                && !currentCursorService.RepositionMouse)
            {
                if (_curves.Extents.Contains(mouseEventArgs.Location) ||
                    Extents.Contains(mouseEventArgs.Location))
                {
                    // The y position is converted to a value and back to points, clamped to one
                    // point inside the curve area, converted again and snapped to a tick. For
                    // example, with the curve area spanning y 10 to 300, a pointer at y 5 in the
                    // strip gives the value at y 11.
                    double value = _verticalScale.Scale.ConvertPointsToBarrels(
                        mouseEventArgs.Location.Y);
                    double minValue = _curves.Extents.Top + 1;
                    double maxValue = _curves.Extents.Bottom - 1;
                    double clippedPoints = Math.Max(minValue, Math.Min(maxValue,
                        _verticalScale.Scale.ConvertBarrelsToPoints(value)));
                    _currentCursor.Value = _verticalScale.SnapToTick(_verticalScale.Scale.ConvertPointsToBarrels(clippedPoints));
                    RedrawCursors();
                }
            }
            if (currentCursorService != null)
            {
                if (currentCursorService.RepositionMouse)
                {
                    RedrawCursors();
                }
                // Only the vertical flag is cleared here, so RepositionMouse stays true as long as
                // the horizontal flag remains set.
                currentCursorService.RepositionMouseVertically = false;
            }
        }

        protected override void OnMouseWheel(object sender, UserInputEventArgs e)
        {
            base.OnMouseWheel(sender, e);
            if (IsLevelValid(e.Level))
            {
                System.Windows.Forms.MouseEventArgs args = (System.Windows.Forms.MouseEventArgs)e.OriginalArgs;
                // Math.Sign maps the wheel delta to -1, 0 or 1, and the cast reuses that number as
                // the direction. getChangedCursorValue multiplies the step by it, so a zero delta
                // leaves Yield and NCPercent values unchanged.
                CursorDirection direction = (CursorDirection)Math.Sign(args.Delta);
                if (_currentCursor == null)
                {
                    // As with the arrow keys, a wheel turn with no current cursor only creates
                    // one, at the edge opposite the turn direction.
                    AddCursor(_verticalScale.Scale.ConvertPointsToBarrels(direction == CursorDirection.Up ? _curves.Extents.Bottom - 1 : _curves.Extents.Top + 1));
                }
                else
                {
                    ICurveTypeService curveTypeService = GetService<ICurveTypeService>();
                    if (curveTypeService != null)
                    {
                        double shift;
                        _currentCursor.Value = getChangedCursorValue(curveTypeService.CurveType
                            , _currentCursor.Value,
                            direction, out shift);


                        shiftScale(shift);

                        moveMouse(_currentCursor.Value);
                    }
                }
                e.HandledBy = this;
            }
        }

        protected override bool UpdateLayers()
        {
            bool result = false;
            if (_cursors.Count > 0)
            {
                // The layer is built only while at least one cursor exists; with none,
                // UpdateLayers returns false.
                ILayer layer = DefaultCanvas.GetOrCreateLayer(ID, LAYER_HORIZONTAL_CURSORS, ZOrderLevel.User);
                layer.RenderingPriority = RenderingPriority.AboveText;
                IRenderPropertiesProvider renderProperties = DefaultRenderProperties;

                // Clips drawing to a region that starts at the curve area's left and top and
                // extends through this element's width and height.
                layer.Clipping(_curves.Extents.Left, _curves.Extents.Top, _curves.Extents.Width + Extents.Width, Extents.Height);

                string fontName = PropertiesUtils.GetProperty<string>(renderProperties, RenderProperty.LabelsFont);
                float fontSize = PropertiesUtils.GetProperty<float>(renderProperties, RenderProperty.LabelsFontSize);
                FontDescription.FontStyle fontStyle = PropertiesUtils.GetProperty<FontDescription.FontStyle>(renderProperties, RenderProperty.LabelsFontStyle);
                FontDescription font = new FontDescription(fontName, fontSize, fontStyle);
                layer.Font(font);

                Color labelColor = PropertiesUtils.GetProperty<Color>(renderProperties, RenderProperty.ChartLabel);
                layer.FontColor(labelColor);

                Color cursorColor = PropertiesUtils.GetProperty<Color>(renderProperties, RenderProperty.ChartLabelFrame);
                layer.LineColor(cursorColor);
                layer.FillColor(cursorColor);

                Color currentCursorColor = PropertiesUtils.GetProperty<Color>(renderProperties, RenderProperty.CurveChartCurrentCursorColor);

                // Non-current cursors are drawn from the end of the list back to index 0, so index
                // 0 ends up on top. The current cursor is drawn afterwards in highlight colours so
                // it is never covered.
                for (int i = _cursors.Count - 1; i >= 0; --i)
                {
                    HorizontalCursor cursor = _cursors[i];
                    if (cursor != _currentCursor)
                    {
                        drawCursor(layer, cursor, font, cursorColor, labelColor, cursorColor);
                    }
                }
                if (_currentCursor != null)
                {
                    Color titleColor = currentCursorColor;
                    Color textColor = PropertiesUtils.GetProperty<Color>(renderProperties, RenderProperty.ChartLabelHighlightFont);
                    drawCursor(layer, _currentCursor, font, titleColor, textColor, titleColor);
                }

                layer.Clipping();

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Computes the cursor value after one step in the given direction. It also reports through
        /// shift how far, in points, the new line lies outside the curve area, or zero when it is
        /// inside.
        /// </summary>
        private double getChangedCursorValue(CurveType curveType, double value, CursorDirection direction, out double shift)
        {
            double newPos = value;
            switch (curveType)
            {
                case CurveType.Yield:
                    // Yield moves by YIELD_CURSOR_STEP times the multiplier: with a direction
                    // value of 1 and a multiplier of 3, 4.5 becomes 4.503.
                    newPos = value + (int)direction * YIELD_CURSOR_STEP * _stepMultiplier;
                    break;
                case CurveType.NCPercent:
                    newPos = value + (int)direction * NC_CURSOR_STEP * _stepMultiplier;
                    break;
                case CurveType.Forward:
                // Forward and NC snap to contract tick sizes. Each resolved contract rounds the
                // value to its tick and adds one tick per multiplier unit, and the candidate
                // nearest the old value wins. For example, value 101.23 with a 0.05 tick rounds to
                // 101.25 and steps to 101.30 for direction 1. With no data manager or no resolved
                // contract, the value is returned unchanged.
                case CurveType.NC:
                    {
                        double? minT = null;
                        IDataManager manager = GetService<IDataManager>();
                        if (manager != null)
                        {
                            foreach (ContractData cont in manager.Contracts)
                            {
                                if (cont.State == ContractDataState.Resolved)
                                {
                                    double tempT = Math.Round(value / cont.TickSize) * cont.TickSize + (int)direction * cont.TickSize * _stepMultiplier;
                                    if ((!minT.HasValue) || (Math.Abs(value - tempT) < Math.Abs(value - (double)minT)))
                                    {
                                        minT = tempT;
                                    }
                                }
                            }
                        }
                        newPos = minT ?? newPos;
                    }

                    break;
            }

            // The shift is the overshoot past one point inside the curve edges. With the area's
            // top at 10 (so min is 11) and the new line at y 4, shift is -7, which shiftScale
            // passes to Pan.
            double newCursorPos = _verticalScale.Scale.ConvertBarrelsToPoints(newPos);
            shift = 0;
            int min = _curves.Extents.Top + 1, max = _curves.Extents.Bottom - 1;
            if (newCursorPos < min)
            {
                shift = newCursorPos - min;
            }
            else if (newCursorPos > max)
            {
                shift = newCursorPos - max;
            }

            return newPos;
        }

        /// <summary>
        /// Removes the current cursor from the list and clears the selection; it does nothing when
        /// no cursor is current.
        /// </summary>
        private void removeCurrentCursor()
        {
            if (_currentCursor != null)
            {
                _cursors.Remove(_currentCursor);
                _currentCursor = null;
                OnListChanged();
            }
        }

        /// <summary>
        /// Stores the cursor's hit band in its Extents: a band of HORIZONTAL_CURSOR_HEIGHT centred
        /// on the line across this element's width, so a line at y 100 gives y 90 to 110. The
        /// cursor is drawn only if that band overlaps this element vertically.
        /// </summary>
        private void drawCursor(IRender layer, HorizontalCursor cursor, FontDescription font, bool setColors, Color titleColor, Color textColor, Color frameColor)
        {
            if (setColors)
            {
                layer.FillColor(titleColor);
                layer.FontColor(textColor);
            }

            double cursorPos = _curves.VerticalScale.ConvertBarrelsToPoints(cursor.Value);
            cursor.Extents = new RectangleD(Extents.Left, cursorPos - HORIZONTAL_CURSOR_HEIGHT / 2,
                Extents.Width, HORIZONTAL_CURSOR_HEIGHT);

            if (Extents.Top < cursor.Extents.Bottom && Extents.Bottom > cursor.Extents.Top)
            {
                // The filled label box is the band narrowed by two line widths and shortened by
                // one.
                RectangleD cursorExtents = new RectangleD(cursor.Extents.X, cursor.Extents.Y, cursor.Extents.Width - HORIZONTAL_LINE_WIDTH * 2, cursor.Extents.Height - HORIZONTAL_LINE_WIDTH);
                layer.FillRectangle(cursorExtents);
                if (setColors)
                {
                    layer.LineColor(frameColor);
                    layer.DrawRectangle(cursorExtents);
                }

                string formattedValue = _verticalScale.GetFormattedValue(cursor.Value);
                SizeD labelSize = font.MeasureString(formattedValue);
                // The label text is right-aligned in this element and vertically centred on the
                // line.
                layer.DrawString(formattedValue, Extents.Right - labelSize.Width, cursorPos - labelSize.Height / 2);

                if (setColors)
                {
                    layer.LineColor(titleColor);
                }
                // The cursor line spans the full width of the curve area.
                layer.DrawHorizontalLine(_curves.Extents.Left, _curves.Extents.Right, cursorPos);
            }
        }

        /// <summary>
        /// Overload that always applies the given colours.
        /// </summary>
        private void drawCursor(IRender layer, HorizontalCursor cursor, FontDescription font, Color titleColor, Color textColor, Color selectionColor)
        {
            drawCursor(layer, cursor, font, true, titleColor, textColor, selectionColor);
        }

        private void verticalScaleChanged(object sender, ScaleChangedEventArgs e)
        {
            RedrawCursors();
        }

        /// <summary>
        /// Finds the cursors whose band contains y, from half the band height above the line
        /// (inclusive) to half below it (exclusive). A line at y 100 matches y 90 through 109.
        /// </summary>
        private List<HorizontalCursor> getHorizontalCursors(int y)
        {
            return _cursors.FindAll(delegate (HorizontalCursor cursor)
            {
                double cursorY = _verticalScale.Scale.ConvertBarrelsToPoints(cursor.Value);
                return
                    DoubleUtility.Compare(y, cursorY - HorizontalCursorChartElement.HORIZONTAL_CURSOR_HEIGHT / 2) >= 0 &&
                    DoubleUtility.Compare(cursorY + HorizontalCursorChartElement.HORIZONTAL_CURSOR_HEIGHT / 2, y) > 0;
            });
        }

        /// <summary>
        /// Moves the pointer onto the cursor line. The x position is the middle of the curve area,
        /// or the major notch for the current vertical cursor's value when there is one and the
        /// notches service is available.
        /// </summary>
        private void moveMouse(double value)
        {
            ICurrentCursorService currentCursorSrv = GetService<ICurrentCursorService>();
            if (currentCursorSrv != null)
            {
                int newPos = (int)_verticalScale.Scale.ConvertBarrelsToPoints(value);
                IWidgetServices srv = GetService<IWidgetServices>();
                if (srv != null)
                {
                    int xPos = _curves.Extents.Left + _curves.Extents.Width / 2;
                    IHorizontalNotchesService horizontalService = GetService<IHorizontalNotchesService>();
                    if (currentCursorSrv.CurrentVerticalCursor != null &&
                        horizontalService != null)
                    {
                        xPos = (int)horizontalService.GetMajorNotch(currentCursorSrv.CurrentVerticalCursor.Value);
                    }
                    // The flag is raised before the pointer moves, so OnPostMouseMove recognizes
                    // the resulting mouse move and does not drive the cursor value from it.
                    currentCursorSrv.RepositionMouse = true;
                    srv.CursorPosition = new System.Drawing.Point(xPos, newPos);
                }
            }
        }

        /// <summary>
        /// A zero shift means the line stayed inside the curve area, and the scale is left alone;
        /// otherwise the scale pans by shift immediately.
        /// </summary>
        private void shiftScale(double shift)
        {
            if (shift != 0)
            {
                _verticalScale.SetPanningMode(PanningMode.Instant);
                _verticalScale.Pan(shift);
            }
        }
    }
}
