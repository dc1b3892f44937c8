using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Charting.Utility;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Curve;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Cursor
{
    /// <summary>
    /// Vertical cursor chart element.
    /// </summary>
    /// <remarks>
    /// <para>The element draws cursors. The cursor area is in the top of the widget by default.</para>
    /// <para>The <see cref="E:CurrentCursorChanged"/> event is fired if the current cursor is changed.</para>
    /// </remarks>
    public class VerticalCursorChartElement : ChartElement
    {
        /// <summary>
        /// Cursor layer name.
        /// </summary>
        public const string LAYER_VERTICAL_CURSORS = "VerticalCursors";

        /// <summary>
        /// Distance in points within which a click in the graph area catches a cursor.
        /// </summary>
        public const int VERTICAL_CURSOR_DRAG_TRESHOLD = 5;

        /// <summary>
        /// Height of the cursor area.
        /// </summary>
        public const int VERTICAL_CURSOR_AREA_HEIGHT = 10;

        /// <summary>
        /// Data manager.
        /// </summary>
        private IDataManager _dataManager;

        /// <summary>
        /// The list of cursors.
        /// </summary>
        private readonly List<VerticalCursor> _cursors;
        /// <summary>
        /// Curves chart element.
        /// </summary>
        private readonly CurveChartElement _curves;
        /// <summary>
        /// Type-safe scale element for this canvas.
        /// </summary>
        private readonly HorizontalScaleContractChartElement _scaleElement;
        /// <summary>
        /// Horizontal notches service.
        /// </summary>
        private IHorizontalNotchesService _horizontalNotchesService;

        /// <summary>
        /// The current cursor.
        /// </summary>
        private VerticalCursor _currentCursor;

        private readonly HorizontalCursorChartElement _horizontalCursorChartElement;
        #region Events

        /// <summary>
        /// Fires when any cursor is added or removed.
        /// </summary>
        public event EventHandler ListChanged;

        /// <summary>
        /// Fires when <see cref="CurrentCursor"/> is changed, for example, value is changed.
        /// </summary>
        public event EventHandler CurrentCursorChanged;
        #endregion

        #region Properties

        /// <summary>
        /// The current cursor. Can be <c>null</c>.
        /// </summary>
        public VerticalCursor CurrentCursor
        {
            // Setting this property fires ListChanged, not CurrentCursorChanged; callers that need
            // CurrentCursorChanged must raise it themselves, as the mouse-move handler does.
            get { return _currentCursor; }
            private set
            {
                _currentCursor = value;
                OnListChanged();
            }
        }

        /// <summary>
        /// Collection of all vertical cursors.
        /// </summary>
        internal IList<VerticalCursor> Cursors
        {
            get { return _cursors.AsReadOnly(); }
        }

        /// <summary>
        /// Horizontal scale element.
        /// </summary>
        internal HorizontalScaleContractChartElement ScaleElement
        {
            get { return _scaleElement; }
        }

        /// <summary>
        /// Curves chart element.
        /// </summary>
        internal CurveChartElement CurveElement
        {
            get { return _curves; }
        }

        /// <summary>
        /// Horizontal notches service.
        /// </summary>
        internal IHorizontalNotchesService HorizontalNotchesService
        {
            get { return _horizontalNotchesService; }
        }

        /// <summary>
        /// Data manager.
        /// </summary>
        internal IDataManager DataManager
        {
            get { return _dataManager; }
        }

        internal HorizontalCursorChartElement HorizontalCursorChartElement { get { return _horizontalCursorChartElement; } }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="horizontalScale">The horizontal scale.</param>
        /// <param name="curveElement">The curves.</param>
        /// <param name="horizontalCursorChartElement">The horizontal cursors element.</param>
        public VerticalCursorChartElement(HorizontalScaleContractChartElement horizontalScale,HorizontalCursorChartElement horizontalCursorChartElement, CurveChartElement curveElement)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(horizontalScale, "horizontalScale");
            QUAREVIAUtils.VerifyArgumentNotNull(horizontalCursorChartElement, "horizontalCursorChartElement");
            QUAREVIAUtils.VerifyArgumentNotNull(curveElement, "curveElement");
            _cursors = new List<VerticalCursor>();
            _scaleElement = horizontalScale;
            _curves = curveElement;
            _horizontalCursorChartElement = horizontalCursorChartElement;

        }

    
        #endregion

        #region Public methods

        /// <summary>
        /// Sets new current cursor at the given contract index, redraws cursors and fires <see cref="ListChanged"/>.
        /// </summary>
        /// <param name="value">Contract index.</param>
        public void AddCursor(int value)
        {
            // Assigning CurrentCursor fires ListChanged before the cursor is in the list, so
            // handlers see the new current cursor while it is absent from Cursors; a second
            // ListChanged follows the Add.
            CurrentCursor = new VerticalCursor(_dataManager, value);
            _cursors.Add(CurrentCursor);
            OnListChanged();
            RedrawCursors();
        }

        /// <summary>
        /// Parks <see cref="CurrentCursor"/> by setting it to <c>null</c>.
        /// </summary>
        public void ParkCurrent()
        {
            if (CurrentCursor != null)
            {
                // The cursor is captured before clearing the property so that duplicates on its
                // contract can still be removed and the parked cursor moved to the front of the
                // list.
                VerticalCursor cursor = CurrentCursor;
                CurrentCursor = null;
                RemoveDuplicateCursors(cursor);
            }
        }

        /// <summary>
        /// Removes all cursors, redraws and fires <see cref="ListChanged"/>.
        /// </summary>
        public void RemoveAllCursors()
        {
            _cursors.Clear();
            CurrentCursor = null;
            RedrawCursors();
        }

        /// <summary>
        /// Redraws cursors.
        /// </summary>
        public void RedrawCursors()
        {
            RedrawAll();
        }

        /// <summary>
        /// Removes all other cursors on the same contract as the given cursor and moves it on top.
        /// </summary>
        /// <param name="cursor">The cursor.</param>
        public void RemoveDuplicateCursors(VerticalCursor cursor)
        {
            // Duplicates are matched by contract reference, not by index, so two cursors on
            // different contract objects that share an index both survive.
            _cursors.RemoveAll(delegate(VerticalCursor duplicate) { return !ReferenceEquals(cursor, duplicate) && ReferenceEquals(cursor.ContractData, duplicate.ContractData); });
            MoveOnTop(cursor);
            OnListChanged();
            RedrawCursors();
        }

        /// <summary>
        /// Moves the given cursor on top of all cursors.
        /// </summary>
        /// <param name="cursor">The cursor.</param>
        protected void MoveOnTop(VerticalCursor cursor)
        {
            if(cursor != null)
            {
                // Remove then Insert(0) keeps one entry per cursor; index 0 is drawn last among
                // non-current cursors, so it appears on top.
                _cursors.Remove(cursor);
                _cursors.Insert(0, cursor);
            }
        }
        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Fires <see cref="ListChanged"/>.
        /// </summary>
        protected virtual void OnListChanged()
        {
            var handler = ListChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires <see cref="CurrentCursorChanged"/>.
        /// </summary>
        protected virtual void OnCurrentCursorChanged()
        {
            var handler = CurrentCursorChanged;
            if(handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Subscribes for notches changed and contract events.
        /// </summary>
        /// <param name="e">The event parameters.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            _horizontalNotchesService = GetService<IHorizontalNotchesService>();
            _dataManager = GetService<IDataManager>();
            // The data manager is obtained here rather than in the constructor, so any cursor
            // created before initialisation receives a null data manager.
            _scaleElement.NotchesChanged += scaleElementNotchesChanged;
            _dataManager.ContractAdded +=dataManagerContractAdded;
            _dataManager.ContractRemoved += dataManagerContractRemoved;
            _dataManager.ContractChanged += dataManagerContractChanged;
            _dataManager.ContractResolved += dataManagerContractResolved;
        }

        /// <summary>
        /// Unsubscribes from notches changed and contract events.
        /// </summary>
        /// <param name="e">The event parameters.</param>
        protected override void OnUninit(EventArgs e)
        {
            // Handlers are detached in this method, so OnUninit must run only after OnInit has
            // assigned _dataManager.
            _dataManager.ContractAdded -= dataManagerContractAdded;
            _dataManager.ContractResolved -= dataManagerContractResolved;
            _dataManager.ContractRemoved -= dataManagerContractRemoved;
            _dataManager.ContractChanged -= dataManagerContractChanged;
            _scaleElement.NotchesChanged -= scaleElementNotchesChanged;
            base.OnUninit(e);
        }

        protected override bool UpdateLayers()
        {
            ILayer layer = DefaultCanvas.GetOrCreateLayer(ID, LAYER_VERTICAL_CURSORS, ZOrderLevel.VerticalCursor);
            layer.RenderingPriority = RenderingPriority.Immediate;
            IRenderPropertiesProvider properties = DefaultRenderProperties;

            // draw cursor area fence
            layer.Clipping(_curves.Extents.Left, _curves.Extents.Top, _curves.Extents.Width, _curves.Extents.Height + Extents.Height);
            layer.LineColor(properties.GetProperty<Color>(RenderProperty.VerticalCursorFrameColor));
            layer.DrawLine(Extents.Left, Extents.Top, Extents.Right, Extents.Top);
            layer.DrawLine(Extents.Left, Extents.Bottom, Extents.Right, Extents.Bottom);

            // draw cell frames for the visible notches
            Range<int> visibleIndexRange = _scaleElement.VisibleIndexRange;
            // One notch of margin on the left and two on the right are drawn so partly visible
            // cells at both edges still get frames; for a visible range of 3..7 the loop covers
            // indexes 2..8, capped by the notch and contract counts.
            int left = Math.Max(0, visibleIndexRange.Left - 1);
            int until = Math.Min(Math.Min(_scaleElement.Notches.Count, visibleIndexRange.Right + 2),
                                 _dataManager.Contracts.Count);
            for (int i = left; i < until; i++)
            {
                layer.DrawRectangle(_scaleElement.Notches[i].Extents.Left, Extents.Top, _scaleElement.Notches[i].Extents.Width, Extents.Height);
            }
            if (_cursors.Count > 0)
            {

                // cursor font
                string name = properties.GetProperty<string>(RenderProperty.CurveTickerFont);
                float size = properties.GetProperty<float>(RenderProperty.CurveTickerFontSize);
                FontDescription.FontStyle style = properties.GetProperty<FontDescription.FontStyle>(RenderProperty.CurveTickerFontStyle);
                FontDescription font = new FontDescription(name, size, style);
                layer.FontHorizontalAlignment(FontAlignment.Center);
                layer.FontVerticalAlignment(FontAlignment.Center);
                layer.Font(font);
                layer.FontColor(properties.GetProperty<Color>(RenderProperty.AccentForeground));

                // cursor colors
                Color cursorColor = properties.GetProperty<Color>(RenderProperty.AccentBackground);
                layer.LineColor(cursorColor);
                layer.FillColor(cursorColor);

                // draw non-current cursors
                for (int i = _cursors.Count - 1; i >= 0; i--)
                {
                    VerticalCursor cursor = _cursors[i];
                    if (!ReferenceEquals(cursor, CurrentCursor))
                    {
                        drawCursor(layer, cursor);
                    }
                }
                if (CurrentCursor != null)
                {

                    // cursor colors
                    drawCursor(layer, CurrentCursor, properties.GetProperty<Color>(RenderProperty.VerticalCursorBackground), properties.GetProperty<Color>(RenderProperty.VerticalCursorBorderColor));

                }
                // The clip and font alignment are reset only when at least one cursor exists; with
                // no cursors the fence clipping stays on the layer.
                layer.Clipping();
                layer.FontHorizontalAlignment(FontAlignment.Near);
                layer.FontVerticalAlignment(FontAlignment.Near);
            }
            return true;
        }

        protected override bool IsLevelValid(ZOrderLevel level)
        {
            return level == ZOrderLevel.VerticalCursor;
        }
        #endregion

        #region Event handlers

        protected override void OnKeyDown(object sender, UserInputEventArgs e)
        {
            base.OnKeyDown(sender, e);
            // Arrow keys with no current cursor return here, so the AddCursor branch in the
            // Left/Right case cannot run from this handler.
            if (!IsLevelValid(e.Level) || CurrentCursor == null) // ignore irrelevant events
            {
                return;
            }

            KeyEventArgs args = (KeyEventArgs)e.OriginalArgs;
            ICurrentCursorService service = GetService<ICurrentCursorService>();
            if (service != null)
            {
                bool redrawCursors = false;
                switch (args.KeyCode)
                {
                    case Keys.Space:
                        if (CurrentCursor != null)
                        {

                            ParkCurrent();
                            // The key counts as handled here only when the service reports no
                            // current cursor, which leaves the event open to the horizontal cursor
                            // element otherwise.
                            if (!service.IsCurrentCursor)
                            {
                                e.HandledBy = this;
                            }
                            redrawCursors = true;
                        }
                        break;

                    case Keys.Delete:
                        if (CurrentCursor != null)
                        {
                            removeCurrentCursor();
                            if (!service.IsCurrentCursor)
                            {
                                e.HandledBy = this;
                            }
                            redrawCursors = true;
                        }
                        break;

                    case Keys.Left:
                    case Keys.Right:
                        // Shift+arrow is left to other handlers.
                        if ((args.Modifiers & Keys.Shift) == 0)
                        {
                            // move the current cursor if it is present, move the scale otherwise
                            double shift;
                            if (CurrentCursor != null)
                            {
                                CurrentCursor.Value = getChangedCursorValue(CurrentCursor.Value,
                                                                            (args.KeyCode == Keys.Right)
                                                                                ? CursorDirection.Right
                                                                                : CursorDirection.Left, out shift);
                            }
                            else
                            {
                                shift = 0;
                                // Right starts the new cursor at the left visible edge and Left
                                // starts it at the right edge, so the first step moves inward.
                                AddCursor((args.KeyCode == Keys.Right)
                                              ? _scaleElement.VisibleIndexRange.Left
                                              : _scaleElement.VisibleIndexRange.Right);
                            }
                            shiftScale(shift);
                            // moveMouse sets RepositionMouse, so the resulting mouse-move event
                            // does not drag the cursor back to the old pointer position.
                            moveMouse(CurrentCursor.Value);
                            e.HandledBy = this;
                            redrawCursors = true;
                        }
                        break;
                }

                if (redrawCursors)
                {
                    RedrawCursors();
                }
            }
        }
        /// <summary>
        /// Mouse click event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The parameters.</param>
        protected override void OnMouseClick(object sender, UserInputEventArgs e)
        {
            base.OnMouseClick(sender, e);
            if (!IsLevelValid(e.Level))
            {
                return;
            }

            #region Remap hotspot
            // The click hotspot covers only the top VERTICAL_CURSOR_AREA_HEIGHT points of this
            // element, whatever height the element has.
            Rectangle cursorArea = Extents;
            cursorArea.Height = VERTICAL_CURSOR_AREA_HEIGHT;
            #endregion 
            MouseEventArgs args = (MouseEventArgs)e.OriginalArgs;

            Point location = args.Location;
            switch (args.Button)
            {
                case MouseButtons.Left:
                    if (CurrentCursor == null)
                    {
                        #region if no any current cursor
                        if (cursorArea.Contains(location))
                        {
                            #region if clicked on the cursors area 
                            int cursorIndex = _curves.HorizontalScaleTracker.ToIndex(location.X);//it will be synchronized by scale so no need to check for in logical zoom
                            // When several cursors share the clicked index, the first one in list
                            // order, the topmost, becomes current.
                            List<VerticalCursor> cursors = _cursors.FindAll(delegate(VerticalCursor cursor) { return cursor.Value == cursorIndex; });
                            if (cursors.Count > 0)
                            {
                                //cursor already in that place - make it current
                                CurrentCursor = cursors[0];
                            }
                            else
                            {
                                //no cursor found, so we create it
                                AddCursor(cursorIndex);
                            }
                            e.HandledBy = this;
                            #endregion
                        }
                        else if (_curves.Extents.Contains(location))
                        {
                            #region if clicked in the graph area, do magnetic for cursor
                            //for all notch positions
                            foreach (VerticalCursor cursor in _cursors)
                            {
                                // The distance is measured from the notch centre, FromIndex plus
                                // half the scaled notch width, and must be strictly below
                                // VERTICAL_CURSOR_DRAG_TRESHOLD points.
                                if (Math.Abs(_curves.HorizontalScaleTracker.FromIndex(cursor.Value) +
                                             _curves.HorizontalScaleTracker.ScaledNotchWidth/2 - location.X) < VERTICAL_CURSOR_DRAG_TRESHOLD)
                                {
                                    //found cursor under this point
                                    ICurrentCursorService service = GetService<ICurrentCursorService>();
                                    // Handled is set only when a horizontal cursor is also
                                    // current, so a plain pick-up lets the click reach other
                                    // elements.
                                    if (service != null && service.IsCurrentCursor)
                                    {
                                        e.HandledBy = this;
                                    }
                                    CurrentCursor = cursor;
                                    break;
                                }
                            }
                            #endregion
                        }
                        #endregion
                    }
                    else //CurrentCursor != null
                    {
                        #region if any current cursor, park it on click

                        if (cursorArea.Contains(location) || _curves.Extents.Contains(location) || ScaleElement.Extents.Contains(location))
                        {
                            //if click happens on different horizontal cursor then we do not park and return
                            HorizontalCursor clickOnCursor = null;
                            foreach (HorizontalCursor cursor in _horizontalCursorChartElement.Cursors)
                            {
                                // A horizontal cursor within 5 points vertically of the click
                                // counts as hit; clicking a different horizontal cursor keeps this
                                // vertical cursor moving.
                                if (Math.Abs((int)Math.Round(_curves.VerticalScale.ConvertBarrelsToPoints(cursor.Value)) - location.Y)<5)
                                {
                                    clickOnCursor = cursor;
                                    break;
                                }
                            }

                            ICurrentCursorService cursorService = GetService<ICurrentCursorService>();

                            if (cursorService != null &&(clickOnCursor == null || ReferenceEquals(clickOnCursor, cursorService.CurrentHorizontalCursor)))
                            {

                                // Duplicates are removed before the current cursor is cleared,
                                // because RemoveDuplicateCursors needs the cursor's contract.
                                RemoveDuplicateCursors(CurrentCursor);
                                CurrentCursor = null;
                            }
                        }

                        #endregion
                    }
                    break;
                case MouseButtons.Right:
                    #region if right button clicked, delete current cursor
                    if (cursorArea.Contains(args.Location))
                    {
                        List<VerticalCursor> overlappingCursors = getVerticalCursors(location.X);
                        if (overlappingCursors.Count > 0)
                        {
                            // Of the overlapping cursors, the one last in list order is removed,
                            // which is the bottommost drawn among non-current cursors.
                            if(ReferenceEquals(overlappingCursors[overlappingCursors.Count - 1],CurrentCursor))
                            {
                                removeCurrentCursor();
                            }
                            else
                            {
                                _cursors.Remove(overlappingCursors[overlappingCursors.Count-1]);
                                OnListChanged();
                            }

                            e.HandledBy = this;

                        }
                    }
                    #endregion
                    break;
            }
            // Every click redraws, including clicks that landed outside every region.
            RedrawCursors();
        }

        /// <summary>
        /// Set cursor position to the mouse position.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The parameters.</param>
        protected override void OnPostMouseMove(object sender, UserInputEventArgs e)
        {
            base.OnPostMouseMove(sender, e);
            MouseEventArgs args = (MouseEventArgs)e.OriginalArgs;
            ICurrentCursorService serviceProvider = GetService<ICurrentCursorService>();
            // check if we should move cursor when mouse is moved (may be not when we did repositioning mouse)
            if (CurrentCursor != null && serviceProvider != null && !serviceProvider.RepositionMouse)
            {
                Rectangle rectangle = Extents;
                rectangle.Height = VERTICAL_CURSOR_AREA_HEIGHT;

                if (rectangle.Contains(args.Location) || _curves.Extents.Contains(args.Location)
                    || ScaleElement.Extents.Contains(args.Location))
                {
                    #region Remap
                    int value = _curves.HorizontalScaleTracker.ToIndex(args.Location.X);//it will be synchronized by scale so no need to check for in logical zoom
                    // Values outside the visible index range are ignored, so dragging past an edge
                    // does not scroll the scale.
                    if (_scaleElement.VisibleIndexRange.Contains(value))
                    {
                        CurrentCursor.Value = value;
                        OnCurrentCursorChanged();
                        RedrawCursors();
                    }
                    #endregion
                }
            }
            if (serviceProvider != null)
            {
                if (serviceProvider.RepositionMouse)
                {
                    RedrawCursors();
                }
                // Only the horizontal flag is reset here; RepositionMouse stays set until other
                // code clears it.
                serviceProvider.RepositionMouseHorizontally = false;
            }

        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets all cursors whose extents contain the given x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>Cursor list.</returns>
        private List<VerticalCursor> getVerticalCursors(double x)
        {
            // The test uses the cursor's own top, so only x decides; Extents are set only when a
            // cursor is drawn.
            List<VerticalCursor> cursors = _cursors.FindAll(delegate(VerticalCursor cursor) { return cursor.Extents.Contains(x, cursor.Extents.Top); });

            return cursors;
        }

        private void drawCursor(IRender layer, VerticalCursor cursor,bool setColors, Color cursorColor, Color borderColor)
        {
            if (setColors)
            {
                layer.FillColor(cursorColor);
                layer.LineColor(borderColor);
            }
            // Inset by one point on every side so the fill sits inside the cell frame drawn by
            // UpdateLayers.
            cursor.Extents = new RectangleD(_scaleElement.Notches[cursor.Value].Extents.Left + 1, Extents.Top + 1, _scaleElement.Notches[cursor.Value].Extents.Width - 2, VERTICAL_CURSOR_AREA_HEIGHT - 2);
            layer.FillRectangle(cursor.Extents);
            //Border matching for no-zoom mode. However the notches width is retrieved as integer, we have to align {and left shift } it some reasonable... Unfortunatelly it is could look as artifact but more correctly from UI perspective
            if (setColors)
            {
                RectangleD border = _scaleElement.Notches[cursor.Value].Extents;
                border = new RectangleD(border.Left + 1, border.Top + 1, border.Width - 2, border.Height-1);
                layer.DrawRectangle(border);
            }
            if(setColors)
            {
                //restore the border color because of the drawVerticalLine that doesn't set the border color
                layer.LineColor(cursorColor);
            }

            layer.DrawVerticalLine(cursor.Extents.Center.X, _curves.Extents.Top, _curves.Extents.Bottom);
        }


        private void drawCursor(IRender layer, VerticalCursor cursor)
        {
            // The colours are ignored because setColors is false; the colours set in UpdateLayers
            // are used.
            drawCursor(layer, cursor, false, Color.Red, Color.Red);
        }

        private void drawCursor(IRender layer, VerticalCursor cursor, Color cursorColor, Color borderColor)
        {
            drawCursor(layer, cursor, true, cursorColor, borderColor);
        }

        /// <summary>
        /// Removes current cursor.
        /// </summary>
        private void removeCurrentCursor()
        {
            if (CurrentCursor != null)
            {
                _cursors.Remove(CurrentCursor);
                CurrentCursor = null;
            }
        }

        /// <summary>
        /// Recomputes cursor values.
        /// </summary>
        private void remapCursors()
        {
            // A copy is iterated because out-of-range cursors are removed from _cursors within the
            // loop.
            foreach (VerticalCursor cursor in new List<VerticalCursor>(_cursors))
            {
                int oldValue = _dataManager.Contracts.IndexOf(cursor.ContractData);
                // IndexOf returns -1 for a contract no longer in the list, and that cursor is
                // dropped.
                if ((oldValue < 0) || (oldValue >= _dataManager.Contracts.Count))
                {
                    // cursor is out of range
                    // delete it
                    _cursors.Remove(cursor);
                    // go to next cursor
                    continue;
                }
                // cursor is in range
                cursor.Value = oldValue;
            }
        }

        private void dataManagerContractAdded(object sender, GenericEventArgs<ContractData> e)
        {
            if (e.Collection.Count > 0)
            {
                remapCursors();
            }
            RedrawCursors();
        }

        private void dataManagerContractChanged(object sender, GenericEventArgs<ContractData> e)
        {
            if(e.Collection.Count>0)
            {
                foreach (ContractData data in e.Collection)
                {
                    int dataIndex = _dataManager.Contracts.IndexOf(data);
                    //lets find first cursor with old contractData
                    int cursorIndex = _cursors.FindIndex(delegate(VerticalCursor cursor) { return cursor.Value == dataIndex; });
                    if (cursorIndex >= 0 && cursorIndex < _cursors.Count)
                    {
                        _cursors[cursorIndex].ContractData = data;
                    }
                }
            }
            RedrawCursors();
        }

        private void dataManagerContractResolved(object sender, GenericEventArgs<ContractData> e)
        {
            RedrawAll();
        }

        private void dataManagerContractRemoved(object sender, GenericEventArgs<ContractData> e)
        {
            if (_cursors.Count >0 && e.Collection.Count > 0)
            {
                foreach (ContractData contract in e.Collection)
                {
                    ContractData data = contract;
                    _cursors.RemoveAll(delegate(VerticalCursor cursor) { return ReferenceEquals(data, cursor.ContractData); });
                }
                if (_currentCursor != null && !_cursors.Contains(_currentCursor))
                {
                    _currentCursor = null;
                }
                // Reuses the added handler to remap the remaining cursors to their new indexes and
                // redraw.
                dataManagerContractAdded(sender, e);
            }
            OnListChanged();
        }

        /// <summary>
        /// Subscribing event handler for the log-zoom changing.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void scaleElementNotchesChanged(object sender, EventArgs e)
        {
            remapCursors();
            RedrawCursors();
        }

        /// <summary>
        /// Calculates the new cursor index with snap-to-notch.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="shift">How far the scale must be shifted to make the cursor visible.</param>
        /// <returns>New cursor index.</returns>
        private int getChangedCursorValue(int value, CursorDirection direction, out double shift)
        {
            shift = 0;
            int result = value;
            IHorizontalScaleTracker scaleTracker = GetService<IHorizontalScaleTracker>();
            if (scaleTracker != null)
            {
                // step one notch rigidly
                result = Math.Max(0, Math.Min(scaleTracker.MajorNotches.Count - 1, value + (int)direction));

                IHorizontalNotchesService notches = GetService<IHorizontalNotchesService>();
                if (notches != null)
                {
                    // apply shifting if the cursor would be left/right of the possibly visible scale (and must be snaped)
                    int screenPos = (int)notches.GetMajorNotch(result);
                    int left = _curves.Extents.Left + 1;
                    int right = _curves.Extents.Right - 1;
                    if (screenPos < left)
                    {
                        // A positive shift moves the scale right so the left edge of the target
                        // notch lands at the graph's left bound; at the right side the notch's
                        // right edge (index + 1) is aligned instead.
                        shift = left - scaleTracker.FromIndex(result);
                    }
                    else if (screenPos > right)
                    {
                        shift = right - scaleTracker.FromIndex(result + 1);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Moves mouse to the cursor position.
        /// </summary>
        /// <param name="value">Cursor value.</param>
        private void moveMouse(int value)
        {
            ICurrentCursorService serviceProvider = GetService<ICurrentCursorService>();
            if (serviceProvider != null)
            {
                int x = (int)_horizontalNotchesService.GetMajorNotch(value);
                IWidgetServices services = GetService<IWidgetServices>();
                if (services != null)
                {
                    // The pointer goes to mid-height of the graph, or to the current horizontal
                    // cursor's level when one exists.
                    int y = (_curves.Extents.Top + _curves.Extents.Height / 2);
                    if(serviceProvider.CurrentHorizontalCursor!=null)
                    {
                        y = (int)_curves.VerticalScale.ConvertBarrelsToPoints(serviceProvider.CurrentHorizontalCursor.Value);
                    }
                    serviceProvider.RepositionMouse = true;
                    services.CursorPosition = new Point(x, y);
                }
            }
        }

        /// <summary>
        /// Shifts the horizontal scale by the given number of points.
        /// </summary>
        /// <param name="shift">Shift.</param>
        private void shiftScale(double shift)
        {
            // shift the scale only if it is needed
            if (shift != 0)
            {
                _curves.HorizontalScale.ShiftPoints(shift);
            }
        }
        #endregion
    }
}
