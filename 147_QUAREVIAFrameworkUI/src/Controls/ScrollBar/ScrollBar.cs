using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ScrollBar
{
    /// <summary>
    /// Flat, self-painted scroll bar with the Windows Forms value model: the content spans
    /// <see cref="Minimum"/>..<see cref="Maximum"/>, <see cref="LargeChange"/> is the visible
    /// page, so the reachable values are Minimum..(Maximum - LargeChange + 1).
    /// Unlike the Windows Forms bar, setting <see cref="Value"/> outside that range clamps
    /// instead of throwing, so callers can add scroll steps without checking bounds.
    /// Arrows scroll by <see cref="SmallChange"/> (repeating while held), the track by
    /// <see cref="LargeChange"/>, and the thumb can be dragged.
    /// </summary>
    [DefaultEvent("ValueChanged")]
    public abstract class ScrollBar : Control
    {
        private static readonly Color TrackColor = Color.FromArgb(240, 240, 240);
        private static readonly Color ThumbColor = Color.FromArgb(192, 192, 192);
        private static readonly Color ThumbHotColor = Color.FromArgb(166, 166, 166);
        private static readonly Color ThumbPressedColor = Color.FromArgb(128, 128, 128);
        private static readonly Color ArrowColor = Color.FromArgb(96, 96, 96);
        private static readonly Color ArrowDisabledColor = Color.FromArgb(191, 191, 191);

        /// <summary>
        /// Keeps the thumb big enough to grab when the page is small next to the range. ThumbLength
        /// still caps it at the track length.
        /// </summary>
        private const int MinimumThumbLength = 8;
        /// <summary>
        /// Both values are milliseconds. The first repeat fires 400 ms after the press and the rest
        /// follow every 50 ms, because the tick handler switches the interval.
        /// </summary>
        private const int RepeatDelay = 400;
        private const int RepeatInterval = 50;

        private enum HitArea { None, DecreaseArrow, DecreaseTrack, Thumb, IncreaseTrack, IncreaseArrow }

        private int _minimum;
        private int _maximum = 100;
        private int _value;
        private int _smallChange = 1;
        private int _largeChange = 10;

        private readonly Timer _repeatTimer;
        private HitArea _pressed = HitArea.None;
        private HitArea _hot = HitArea.None;
        private int _dragOffset;

        protected ScrollBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            // The bar does not take focus, so focus stays on whatever it scrolls.
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            BackColor = TrackColor;

            _repeatTimer = new Timer();
            _repeatTimer.Tick += onRepeatTimerTick;
        }

        /// <summary>Raised whenever <see cref="Value"/> changes, by code or by the user.</summary>
        public event EventHandler ValueChanged;

        /// <summary>Raised when the user moves the thumb (arrows, track, drag).</summary>
        public event ScrollEventHandler Scroll;

        /// <summary>Whether the bar runs left-right.</summary>
        protected abstract bool IsHorizontal { get; }

        [DefaultValue(0)]
        public int Minimum
        {
            get { return _minimum; }
            set
            {
                // Raising Minimum above Maximum drags Maximum up with it, so Maximum >= Minimum
                // always holds. The value is then re-clamped without raising Scroll.
                if (_minimum == value)
                    return;
                _minimum = value;
                if (_maximum < value)
                    _maximum = value;
                updateValue(_value, false);
                Invalidate();
            }
        }

        [DefaultValue(100)]
        public int Maximum
        {
            get { return _maximum; }
            set
            {
                if (_maximum == value)
                    return;
                _maximum = value;
                // Mirror of Minimum: lowering Maximum below Minimum drags Minimum down with it.
                if (_minimum > value)
                    _minimum = value;
                updateValue(_value, false);
                Invalidate();
            }
        }

        [DefaultValue(1)]
        public int SmallChange
        {
            get { return _smallChange; }
            // Negative steps become 0. With SmallChange 0 the arrows change nothing and raise no
            // event, but the wheel still moves at least one line.
            set { _smallChange = Math.Max(0, value); }
        }

        /// <summary>The visible page: the track step and the thumb's share of the range.</summary>
        [DefaultValue(10)]
        public int LargeChange
        {
            get { return _largeChange; }
            set
            {
                // Compared after clamping, so setting -5 while the page is already 0 does no work.
                if (_largeChange == Math.Max(0, value))
                    return;
                _largeChange = Math.Max(0, value);
                // The page size sets MaximumReachableValue, so the current value may now be out of
                // range.
                updateValue(_value, false);
                Invalidate();
            }
        }

        /// <summary>The scroll position; clamped to the reachable range.</summary>
        [DefaultValue(0)]
        public int Value
        {
            get { return _value; }
            set { updateValue(value, false); }
        }

        /// <summary>The largest value the user can reach: Maximum - LargeChange + 1 (at least Minimum).</summary>
        [Browsable(false)]
        public int MaximumReachableValue
        {
            // A page of 0 counts as 1. Examples: with 0..100 and LargeChange 10 the largest value
            // is 91; with LargeChange 0 it is 100. A page larger than the range gives Minimum.
            get { return Math.Max(_minimum, _maximum - Math.Max(_largeChange, 1) + 1); }
        }

        protected override Size DefaultSize
        {
            get
            {
                return IsHorizontal
                    ? new Size(80, SystemInformation.HorizontalScrollBarHeight)
                    : new Size(SystemInformation.VerticalScrollBarWidth, 80);
            }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            EventHandler handler = ValueChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnScroll(ScrollEventArgs e)
        {
            ScrollEventHandler handler = Scroll;
            if (handler != null)
                handler(this, e);
        }

        private void updateValue(int value, bool byUser, ScrollEventType type = ScrollEventType.ThumbPosition)
        {
            // MaximumReachableValue is never below Minimum, so the clamp always has a valid range.
            // Stepping past either end raises no event once the value sits at that end.
            int clamped = Math.Max(_minimum, Math.Min(MaximumReachableValue, value));
            if (clamped == _value)
                return;
            int old = _value;
            _value = clamped;
            Invalidate();
            // Scroll is raised only for user actions and always before ValueChanged, so its
            // handlers see the old and the new value first.
            if (byUser)
                OnScroll(new ScrollEventArgs(type, old, clamped, IsHorizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
            OnValueChanged(EventArgs.Empty);
        }

        #region Geometry

        private int Length
        {
            get { return IsHorizontal ? ClientSize.Width : ClientSize.Height; }
        }

        private int Thickness
        {
            get { return IsHorizontal ? ClientSize.Height : ClientSize.Width; }
        }

        private int ArrowLength
        {
            // Arrows are square at the bar's thickness but shrink when the bar is short. Example:
            // length 30 and thickness 17 give 15-pixel arrows and a 0-pixel track.
            get { return Math.Min(Thickness, Length / 2); }
        }

        private int TrackLength
        {
            get { return Math.Max(0, Length - 2 * ArrowLength); }
        }

        private int ThumbLength
        {
            get
            {
                // Range counts values, so 0..99 is 100. Maximum >= Minimum always holds, so range
                // <= 0 can only come from int overflow of a huge span.
                int range = _maximum - _minimum + 1;
                if (range <= 0 || _largeChange >= range)
                    return TrackLength;
                // The long arithmetic avoids overflow. Example: a 100-pixel track, range 100 and
                // page 10 give a 10-pixel thumb, raised to at least 8 and at most the track
                // length.
                int length = (int)((long)TrackLength * Math.Max(_largeChange, 1) / range);
                return Math.Min(TrackLength, Math.Max(MinimumThumbLength, length));
            }
        }

        private int ThumbStart
        {
            get
            {
                // Maps the value linearly onto the pixels left free by the thumb. Example: free
                // 90, span 90 and value 45 put the thumb 45 pixels past the arrow.
                int span = MaximumReachableValue - _minimum;
                int free = TrackLength - ThumbLength;
                if (span <= 0 || free <= 0)
                    return ArrowLength;
                return ArrowLength + (int)((long)free * (_value - _minimum) / span);
            }
        }

        private Rectangle segment(int start, int length)
        {
            return IsHorizontal
                ? new Rectangle(start, 0, length, ClientSize.Height)
                : new Rectangle(0, start, ClientSize.Width, length);
        }

        /// <summary>
        /// Arrows are tested before the thumb, so the decrease arrow wins when the arrows overlap.
        /// Pointers outside the bar during capture give None.
        /// </summary>
        private HitArea hitTest(Point location)
        {
            int position = IsHorizontal ? location.X : location.Y;
            if (position < 0 || position >= Length)
                return HitArea.None;
            if (position < ArrowLength)
                return HitArea.DecreaseArrow;
            if (position >= Length - ArrowLength)
                return HitArea.IncreaseArrow;
            int thumbStart = ThumbStart;
            if (position < thumbStart)
                return HitArea.DecreaseTrack;
            if (position >= thumbStart + ThumbLength)
                return HitArea.IncreaseTrack;
            return HitArea.Thumb;
        }

        private bool CanScroll
        {
            // False also when the page covers the whole range. The thumb is then hidden, the
            // arrows are grayed and clicks and the wheel are ignored.
            get { return Enabled && MaximumReachableValue > _minimum; }
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush track = new SolidBrush(BackColor))
                g.FillRectangle(track, ClientRectangle);

            int arrow = ArrowLength;
            drawArrow(g, segment(0, arrow), true);
            drawArrow(g, segment(Length - arrow, arrow), false);

            if (CanScroll)
            {
                Rectangle thumb = segment(ThumbStart, ThumbLength);
                // Insets the thumb 3 pixels across the bar and 1 pixel along it, so the track
                // shows around it.
                if (IsHorizontal)
                    thumb.Inflate(-1, -3);
                else
                    thumb.Inflate(-3, -1);
                Color color = _pressed == HitArea.Thumb ? ThumbPressedColor
                    : _hot == HitArea.Thumb ? ThumbHotColor : ThumbColor;
                using (SolidBrush brush = new SolidBrush(color))
                    g.FillRectangle(brush, thumb);
            }
        }

        private void drawArrow(Graphics g, Rectangle bounds, bool decrease)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            // A quarter of the arrow's smaller side, at least 2 pixels. Example: a 17x17 arrow
            // gives 4.
            int size = Math.Max(2, Math.Min(bounds.Width, bounds.Height) / 4);
            Point c = new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            Point[] triangle;
            if (IsHorizontal)
                triangle = decrease
                    ? new[] { new Point(c.X - size / 2 - 1, c.Y), new Point(c.X + size / 2, c.Y - size), new Point(c.X + size / 2, c.Y + size) }
                    : new[] { new Point(c.X + size / 2 + 1, c.Y), new Point(c.X - size / 2, c.Y - size), new Point(c.X - size / 2, c.Y + size) };
            else
                triangle = decrease
                    ? new[] { new Point(c.X, c.Y - size / 2 - 1), new Point(c.X - size, c.Y + size / 2), new Point(c.X + size, c.Y + size / 2) }
                    : new[] { new Point(c.X, c.Y + size / 2 + 1), new Point(c.X - size, c.Y - size / 2), new Point(c.X + size, c.Y - size / 2) };

            HitArea area = decrease ? HitArea.DecreaseArrow : HitArea.IncreaseArrow;
            Color color = !CanScroll ? ArrowDisabledColor : _pressed == area ? Color.Black : ArrowColor;
            // The caller's smoothing mode is restored so later drawing on the same Graphics is not
            // antialiased.
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(color))
                g.FillPolygon(brush, triangle);
            g.SmoothingMode = mode;
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || !CanScroll)
                return;
            _pressed = hitTest(e.Location);
            if (_pressed == HitArea.Thumb)
                _dragOffset = (IsHorizontal ? e.X : e.Y) - ThumbStart;
            else if (_pressed != HitArea.None)
            {
                // The first step happens at once. The timer only supplies the repeats.
                step(_pressed);
                _repeatTimer.Interval = RepeatDelay;
                _repeatTimer.Start();
            }
            // Capture keeps move and up events coming when the pointer leaves the bar while a
            // button is held.
            Capture = true;
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_pressed == HitArea.Thumb)
            {
                int free = TrackLength - ThumbLength;
                int span = MaximumReachableValue - _minimum;
                if (free > 0)
                {
                    // Inverse of ThumbStart. Example: free 90, span 90 and pointer 45 pixels into
                    // the track give value 45. Positions outside the track are clamped by
                    // updateValue.
                    int position = (IsHorizontal ? e.X : e.Y) - _dragOffset - ArrowLength;
                    int value = _minimum + (int)Math.Round((double)position * span / free);
                    updateValue(value, true, ScrollEventType.ThumbTrack);
                }
                // Hot tracking pauses while dragging. With no free track the drag does nothing.
                return;
            }
            HitArea hot = hitTest(e.Location);
            if (hot != _hot)
            {
                _hot = hot;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _repeatTimer.Stop();
            // Only a thumb drag ends with EndScroll; arrow and track presses do not.
            if (_pressed == HitArea.Thumb)
                OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, _value,
                    IsHorizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
            _pressed = HitArea.None;
            Capture = false;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hot = HitArea.None;
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!CanScroll)
                return;
            // Deltas smaller than one notch divide to 0 and change nothing. A positive delta
            // decreases the value. Example: one notch, SmallChange 1 and 3 wheel lines subtract 3.
            int notches = e.Delta / SystemInformation.MouseWheelScrollDelta;
            updateValue(_value - notches * Math.Max(_smallChange, 1) * SystemInformation.MouseWheelScrollLines, true,
                notches > 0 ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement);
        }

        private void onRepeatTimerTick(object sender, EventArgs e)
        {
            _repeatTimer.Interval = RepeatInterval;
            // Stops once the button is released or when the thumb, which does not repeat, is held.
            if (_pressed == HitArea.None || _pressed == HitArea.Thumb)
            {
                _repeatTimer.Stop();
                return;
            }
            // The track repeats only while the thumb has not reached the pointer.
            HitArea under = hitTest(PointToClient(Cursor.Position));
            if ((_pressed == HitArea.DecreaseTrack || _pressed == HitArea.IncreaseTrack) && under != _pressed)
                return;
            step(_pressed);
        }

        /// <summary>
        /// None and Thumb fall through. A LargeChange of 0 makes track presses do nothing.
        /// </summary>
        private void step(HitArea area)
        {
            switch (area)
            {
                case HitArea.DecreaseArrow:
                    updateValue(_value - _smallChange, true, ScrollEventType.SmallDecrement);
                    break;
                case HitArea.IncreaseArrow:
                    updateValue(_value + _smallChange, true, ScrollEventType.SmallIncrement);
                    break;
                case HitArea.DecreaseTrack:
                    updateValue(_value - _largeChange, true, ScrollEventType.LargeDecrement);
                    break;
                case HitArea.IncreaseTrack:
                    updateValue(_value + _largeChange, true, ScrollEventType.LargeIncrement);
                    break;
            }
        }

        #endregion

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stopped first so no tick reaches a disposed control.
                _repeatTimer.Stop();
                _repeatTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
