/*
 * Paints a flat bar in OnPaint from two pieces of state: _displayedValue for the determinate fill
 * and _sweepPosition for the perpetual block. A single animation timer drives both: in perpetual
 * mode each tick moves the sweep one step, otherwise each tick moves _displayedValue linearly from
 * where it stood when Value changed toward the new Value. A second timer, armed by Run, fires Stop
 * after TimeOut. Setting Minimum or Maximum reassigns Value so it is clamped again to the new
 * range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ProgressBar
{
    /// <summary>
    /// Flat progress bar with two modes.
    /// <list type="bullet">
    /// <item>Determinate (default): fills <see cref="Value"/> of <see cref="Minimum"/>..<see cref="Maximum"/>.
    /// With <see cref="Inertial"/>, the fill glides to a new value over
    /// <see cref="InertialTimeOut"/> milliseconds instead of jumping.</item>
    /// <item><see cref="Perpetual"/> (endless): while <see cref="Running"/>, a block sweeps
    /// across the bar, one step every <see cref="Interval"/> milliseconds.</item>
    /// </list>
    /// <see cref="Run"/> / <see cref="Stop"/> start and stop the animation; a positive
    /// <see cref="TimeOut"/> stops it by itself that many milliseconds after it started.
    /// The animation does not advance while the bar is hidden.
    /// </summary>
    public class ProgressBar : Control
    {
        /// <summary>
        /// Defaults only: the constructor copies them into BackColor and ForeColor, which OnPaint
        /// uses, while the border always uses BorderColor.
        /// </summary>
        private static readonly Color TrackColor = Color.FromArgb(230, 230, 230);
        private static readonly Color BorderColor = Color.FromArgb(188, 188, 188);
        private static readonly Color BarColor = Color.FromArgb(6, 176, 37);

        /// <summary>
        /// A sweep cycle has 25 positions, 0 to 24: at 0 the block sits fully left of the bar, at
        /// 24 fully past its right edge.
        /// </summary>
        private const int SweepSteps = 24;

        private readonly Timer _animationTimer;
        private readonly Timer _timeOutTimer;
        private int _minimum;
        private int _maximum = 100;
        private int _value;
        /// <summary>
        /// The value actually painted; it lags behind _value while a glide runs.
        /// </summary>
        private double _displayedValue;
        /// <summary>
        /// Starting point and start time of the current glide, set by the Value setter.
        /// </summary>
        private double _inertialStartValue;
        private DateTime _inertialStart;
        private bool _perpetual;
        private bool _running;
        private bool _inertial;
        private int _inertialTimeOut = 250;
        private int _interval = 100;
        private int _timeOut;
        private int _sweepPosition;

        public ProgressBar()
        {
            // Double buffering with all painting in WM_PAINT keeps the frequent animation repaints
            // from flickering; ResizeRedraw repaints on every size change.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            ForeColor = BarColor;
            BackColor = TrackColor;

            _animationTimer = new Timer { Interval = _interval };
            _animationTimer.Tick += onAnimationTick;
            _timeOutTimer = new Timer();
            _timeOutTimer.Tick += onTimeOutTick;
        }

        protected override Size DefaultSize
        {
            get { return new Size(100, 14); }
        }

        [DefaultValue(0)]
        public int Minimum
        {
            get { return _minimum; }
            set
            {
                _minimum = value;
                // Raising Minimum above Maximum drags Maximum up with it; for example Minimum 150
                // with Maximum 100 gives the range 150..150.
                if (_maximum < value)
                    _maximum = value;
                // Reassigning Value clamps it into the new range, gliding there when Inertial is
                // on.
                Value = _value;
                Invalidate();
            }
        }

        [DefaultValue(100)]
        public int Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;
                if (_minimum > value)
                    _minimum = value;
                Value = _value;
                Invalidate();
            }
        }

        /// <summary>Progress, clamped to Minimum..Maximum.</summary>
        [DefaultValue(0)]
        public int Value
        {
            get { return _value; }
            set
            {
                int clamped = Math.Max(_minimum, Math.Min(_maximum, value));
                // Returns early only when both the stored and the displayed value already match,
                // so setting the same value in the middle of a glide starts a new glide from the
                // current displayed value.
                if (_value == clamped && _displayedValue == clamped)
                    return;
                _value = clamped;
                // A glide needs a handle and visibility, since ticks are ignored while hidden;
                // otherwise the displayed value jumps at once.
                if (_inertial && !_perpetual && IsHandleCreated && Visible)
                {
                    _inertialStartValue = _displayedValue;
                    _inertialStart = DateTime.UtcNow;
                    // Glide ticks are faster than the perpetual step: Interval 100 gives 25 ms,
                    // Interval 5 gives 10 ms.
                    _animationTimer.Interval = Math.Max(10, Math.Min(_interval, 25));
                    _animationTimer.Start();
                }
                else
                    _displayedValue = clamped;
                Invalidate();
            }
        }

        /// <summary>Endless mode: a sweeping block instead of a fill.</summary>
        [DefaultValue(false)]
        public bool Perpetual
        {
            get { return _perpetual; }
            set
            {
                _perpetual = value;
                _sweepPosition = 0;
                // Switching modes resets the sweep to its first position and starts or stops the
                // timer to match.
                updateAnimation();
                Invalidate();
            }
        }

        /// <summary>Whether the endless animation runs.</summary>
        [DefaultValue(false)]
        public bool Running
        {
            get { return _running; }
            set
            {
                if (value)
                    Run();
                else
                    Stop();
            }
        }

        /// <summary>Whether value changes glide instead of jumping.</summary>
        [DefaultValue(false)]
        public bool Inertial
        {
            get { return _inertial; }
            set { _inertial = value; }
        }

        /// <summary>Milliseconds a value change takes to glide.</summary>
        [DefaultValue(250)]
        public int InertialTimeOut
        {
            get { return _inertialTimeOut; }
            set { _inertialTimeOut = Math.Max(0, value); }
        }

        /// <summary>Milliseconds per animation step.</summary>
        [DefaultValue(100)]
        public int Interval
        {
            get { return _interval; }
            set
            {
                // Values below 1 are raised to 1.
                _interval = Math.Max(1, value);
                _animationTimer.Interval = _interval;
            }
        }

        /// <summary>Milliseconds after which a started animation stops; 0 for never.</summary>
        [DefaultValue(0)]
        public int TimeOut
        {
            get { return _timeOut; }
            set { _timeOut = Math.Max(0, value); }
        }

        /// <summary>Starts the animation.</summary>
        public void Run()
        {
            _running = true;
            _timeOutTimer.Stop();
            // Each Run restarts the countdown, so TimeOut counts from the latest Run, using the
            // TimeOut set at that moment.
            if (_timeOut > 0)
            {
                _timeOutTimer.Interval = _timeOut;
                _timeOutTimer.Start();
            }
            updateAnimation();
            Invalidate();
        }

        /// <summary>Stops the animation.</summary>
        public void Stop()
        {
            _running = false;
            _timeOutTimer.Stop();
            updateAnimation();
            Invalidate();
        }

        /// <summary>
        /// Runs the timer for a running perpetual bar; stops it for a perpetual bar that is not
        /// running, or a determinate bar with no glide pending. A determinate glide in progress
        /// keeps the timer so it can finish.
        /// </summary>
        private void updateAnimation()
        {
            if (_perpetual && _running)
            {
                _animationTimer.Interval = _interval;
                _animationTimer.Start();
            }
            else if (_perpetual || _displayedValue == _value)
                _animationTimer.Stop();
        }

        private void onAnimationTick(object sender, EventArgs e)
        {
            // While hidden the tick does nothing, but a glide's elapsed time still counts, so
            // after a long hidden spell the next visible tick jumps to the value.
            if (!Visible)
                return;
            if (_perpetual)
            {
                // Wraps from 24 back to 0.
                _sweepPosition = (_sweepPosition + 1) % (SweepSteps + 1);
                Invalidate();
                return;
            }

            double elapsed = (DateTime.UtcNow - _inertialStart).TotalMilliseconds;
            // InertialTimeOut 0 settles the value on the first tick.
            if (_inertialTimeOut == 0 || elapsed >= _inertialTimeOut)
            {
                _displayedValue = _value;
                _animationTimer.Stop();
            }
            else
                _displayedValue = _inertialStartValue + (_value - _inertialStartValue) * elapsed / _inertialTimeOut;
            Invalidate();
        }

        private void onTimeOutTick(object sender, EventArgs e)
        {
            // Stop also stops _timeOutTimer, so the timeout fires once per Run.
            Stop();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle client = ClientRectangle;
            using (SolidBrush track = new SolidBrush(BackColor))
                g.FillRectangle(track, client);

            // The fill stays one pixel inside the border.
            Rectangle inner = Rectangle.Inflate(client, -1, -1);
            if (inner.Width > 0 && inner.Height > 0)
            {
                Rectangle bar = Rectangle.Empty;
                if (_perpetual)
                {
                    if (_running)
                    {
                        // Example with inner width 98 starting at x 1: block 24, travel 122;
                        // position 0 gives x -23, 12 gives 38, 24 gives 99, the inner right edge.
                        // Intersect clips the block to the bar.
                        int block = Math.Max(4, inner.Width / 4);
                        int travel = inner.Width + block;
                        int x = inner.Left - block + travel * _sweepPosition / SweepSteps;
                        bar = Rectangle.Intersect(inner, new Rectangle(x, inner.Top, block, inner.Height));
                    }
                }
                else if (_maximum > _minimum)
                {
                    // Only reached when the range is non-empty, so the division never sees zero.
                    // Example: 0..100 showing 50 on an inner width of 98 fills 49 pixels.
                    int width = (int)Math.Round(inner.Width * (_displayedValue - _minimum) / (_maximum - _minimum));
                    bar = new Rectangle(inner.Left, inner.Top, width, inner.Height);
                }

                if (bar.Width > 0 && bar.Height > 0)
                {
                    // Vertical gradient from the color ChangeBrightness returns for ForeColor with
                    // 25 at the top down to ForeColor; the brush rectangle reaches one pixel above
                    // and below the bar.
                    Color top = Utility.ColorUtilities.ChangeBrightness(ForeColor, 25);
                    using (LinearGradientBrush brush = new LinearGradientBrush(
                        new Rectangle(bar.Left, bar.Top - 1, bar.Width, bar.Height + 2), top, ForeColor, LinearGradientMode.Vertical))
                        g.FillRectangle(brush, bar);
                }
            }

            // Drawn last so it lies over the fill; width and height less 1 because DrawRectangle
            // includes the far edge.
            using (Pen border = new Pen(BorderColor))
                g.DrawRectangle(border, 0, 0, client.Width - 1, client.Height - 1);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Only repaints; the timers keep running while the bar is hidden.
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both timers belong to the control and are stopped and released with it.
                _animationTimer.Stop();
                _animationTimer.Dispose();
                _timeOutTimer.Stop();
                _timeOutTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
