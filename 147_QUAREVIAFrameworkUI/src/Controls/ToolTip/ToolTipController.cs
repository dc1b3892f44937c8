using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.ToolTip
{
    /// <summary>
    /// Shows a <see cref="SimpleToolTip"/> for a control: after the mouse has rested on the control
    /// for <see cref="Delay"/> milliseconds it asks for the content at the cursor
    /// (<see cref="ContentRequested"/>) and shows the tooltip below the cursor for
    /// <see cref="Duration"/> milliseconds. With <see cref="IsToolTipTextUpdated"/> the content
    /// follows the cursor while the tooltip is shown; otherwise moving the mouse hides it and
    /// starts waiting again.
    /// </summary>
    public class ToolTipController : Component
    {
        /// <summary>Distance, in pixels, of the tooltip below the cursor.</summary>
        private const int CURSOR_OFFSET = 20;

        private readonly Control _control;
        private readonly SimpleToolTip _toolTip;
        private readonly Timer _delayTimer = new Timer();
        private readonly Timer _durationTimer = new Timer();
        private Point _lastPosition = new Point(int.MinValue, int.MinValue);
        private bool _isStarted;
        private int _delay = 500;
        private int _duration = 5000;

        /// <summary>
        /// Occurs when the tooltip needs its content for a cursor position.
        /// </summary>
        public event EventHandler<ContentRequestedEventArgs> ContentRequested;

        /// <summary>
        /// Occurs when a shown tooltip has been hidden.
        /// </summary>
        public event EventHandler<EventArgs> ToolTipClosed;

        /// <summary>
        /// Creates the controller of <paramref name="toolTip"/> over <paramref name="control"/>.
        /// </summary>
        public ToolTipController(Control control, SimpleToolTip toolTip)
        {
            _control = control.EnsureArgumentNotNull("control");
            _toolTip = toolTip.EnsureArgumentNotNull("toolTip");
            _delayTimer.Tick += onDelayTimerTick;
            _durationTimer.Tick += onDurationTimerTick;
        }

        /// <summary>Gets or sets how long, in milliseconds, the mouse rests before the tooltip appears.</summary>
        public int Delay
        {
            get { return _delay; }
            set { _delay = Math.Max(1, value); }
        }

        /// <summary>Gets or sets how long, in milliseconds, the tooltip stays.</summary>
        public int Duration
        {
            get { return _duration; }
            set { _duration = Math.Max(1, value); }
        }

        /// <summary>Gets or sets whether the shown tooltip follows the cursor with fresh content.</summary>
        public bool IsToolTipTextUpdated { get; set; }

        /// <summary>
        /// Starts watching the mouse over the control.
        /// </summary>
        public void Start()
        {
            if (_isStarted)
            {
                return;
            }
            _isStarted = true;
            _control.MouseMove += onControlMouseMove;
            _control.MouseLeave += onControlMouseLeave;
            _control.MouseDown += onControlMouseDown;
        }

        /// <summary>
        /// Stops watching the mouse and hides the tooltip.
        /// </summary>
        public void Stop()
        {
            if (!_isStarted)
            {
                return;
            }
            _isStarted = false;
            _control.MouseMove -= onControlMouseMove;
            _control.MouseLeave -= onControlMouseLeave;
            _control.MouseDown -= onControlMouseDown;
            hide();
        }

        /// <summary>
        /// Shows the tooltip for <paramref name="location"/> (in the control's coordinates) at once.
        /// </summary>
        public void ShowToolTip(Point location)
        {
            _lastPosition = location;
            showAt(location);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stop();
                _delayTimer.Dispose();
                _durationTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void onControlMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Location == _lastPosition)
            {
                return;
            }
            _lastPosition = e.Location;

            if (_toolTip.IsShown)
            {
                if (IsToolTipTextUpdated)
                {
                    showAt(e.Location);
                    return;
                }
                hide();
            }

            _delayTimer.Stop();
            _delayTimer.Interval = _delay;
            _delayTimer.Start();
        }

        private void onControlMouseLeave(object sender, EventArgs e)
        {
            _lastPosition = new Point(int.MinValue, int.MinValue);
            hide();
        }

        private void onControlMouseDown(object sender, MouseEventArgs e)
        {
            hide();
        }

        private void onDelayTimerTick(object sender, EventArgs e)
        {
            _delayTimer.Stop();
            if (_control.IsDisposed || !_control.Visible)
            {
                return;
            }
            showAt(_lastPosition);
        }

        private void onDurationTimerTick(object sender, EventArgs e)
        {
            hide();
        }

        private void showAt(Point location)
        {
            var args = new ContentRequestedEventArgs(location, _toolTip.ToolTipItems);
            EventsHelper.InvokeEventHandler(ContentRequested, this, args);
            if (args.Cancel || _toolTip.ToolTipItems.Count == 0 || _control.IsDisposed)
            {
                hide();
                return;
            }

            Point screenLocation = _control.PointToScreen(location);
            _toolTip.Show(new Point(screenLocation.X, screenLocation.Y + CURSOR_OFFSET));
            _durationTimer.Stop();
            _durationTimer.Interval = _duration;
            _durationTimer.Start();
        }

        private void hide()
        {
            _delayTimer.Stop();
            _durationTimer.Stop();
            if (_toolTip.IsShown)
            {
                _toolTip.Hide();
                EventsHelper.InvokeEventHandler(ToolTipClosed, this, EventArgs.Empty);
            }
        }
    }
}
