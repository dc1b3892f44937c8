// Stands in for the DevExpress library: shows tooltips for the objects under the mouse in a control, over the Windows Forms ToolTip.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// Shows a tooltip for the object under the mouse. A control that uses the controller asks
    /// it on every mouse move; the controller raises <see cref="GetActiveObjectInfo"/> and shows
    /// the returned text or <see cref="SuperToolTip"/> after a delay, until the mouse reaches
    /// another object or leaves the control.
    /// </summary>
    public class ToolTipController : Component
    {
        private const int DEFAULT_DELAY = 500;
        private const int PADDING = 4;

        private readonly ToolTip _toolTip = new ToolTip { OwnerDraw = true, UseAnimation = false, UseFading = false };
        private readonly Timer _timer = new Timer();
        private readonly List<Control> _controls = new List<Control>();
        private Control _pendingControl;
        private Point _pendingPoint;
        private ToolTipControlInfo _shownInfo;

        /// <summary>Creates a controller.</summary>
        public ToolTipController()
        {
            _toolTip.Draw += onDraw;
            _toolTip.Popup += onPopup;
            _timer.Tick += onTimerTick;
        }

        /// <summary>Creates a controller owned by a container.</summary>
        public ToolTipController(IContainer container)
            : this()
        {
            container?.Add(this);
        }

        /// <summary>Raised on a mouse move to ask which tooltip belongs under the mouse.</summary>
        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        /// <summary>Whether the controller shows tooltips.</summary>
        public bool Active { get; set; } = true;

        /// <summary>The tooltip shown or about to show; null when none.</summary>
        public ToolTipControlInfo ActiveObjectInfo { get; private set; }

        /// <summary>Colours and font of the tooltip window.</summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>The look of the tooltip window.</summary>
        public ToolTipStyle ToolTipStyle { get; set; }

        /// <summary>Whether the tooltip window casts a shadow; the Windows Forms tooltip draws none.</summary>
        public bool ShowShadow { get; set; } = true;

        /// <summary>Hides the tooltip.</summary>
        public void HideHint()
        {
            _timer.Stop();
            if (_pendingControl != null && !_pendingControl.IsDisposed)
                _toolTip.Hide(_pendingControl);
            _shownInfo = null;
            ActiveObjectInfo = null;
        }

        /// <summary>Makes the controller follow the mouse in a control.</summary>
        internal void Attach(Control control)
        {
            if (control == null || _controls.Contains(control))
                return;
            _controls.Add(control);
            control.MouseMove += onControlMouseMove;
            control.MouseLeave += onControlMouseLeave;
            control.MouseDown += onControlMouseDown;
        }

        /// <summary>Stops following a control.</summary>
        internal void Detach(Control control)
        {
            if (control == null || !_controls.Remove(control))
                return;
            control.MouseMove -= onControlMouseMove;
            control.MouseLeave -= onControlMouseLeave;
            control.MouseDown -= onControlMouseDown;
            if (_pendingControl == control)
                HideHint();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Control control in _controls.ToArray())
                    Detach(control);
                _timer.Dispose();
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        private void onControlMouseMove(object sender, MouseEventArgs e)
        {
            var control = (Control)sender;
            if (!Active)
                return;
            var args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, e.Location);
            GetActiveObjectInfo?.Invoke(this, args);
            ToolTipControlInfo info = args.Info;
            if (info == null)
            {
                HideHint();
                return;
            }
            if (ActiveObjectInfo != null && Equals(ActiveObjectInfo.Object, info.Object) && _pendingControl == control)
            {
                ActiveObjectInfo = info;
                return;
            }
            HideHint();
            ActiveObjectInfo = info;
            _pendingControl = control;
            _pendingPoint = e.Location;
            _timer.Interval = info.Interval > 0 ? info.Interval : DEFAULT_DELAY;
            _timer.Start();
        }

        private void onControlMouseLeave(object sender, EventArgs e)
        {
            HideHint();
        }

        private void onControlMouseDown(object sender, MouseEventArgs e)
        {
            HideHint();
        }

        private void onTimerTick(object sender, EventArgs e)
        {
            _timer.Stop();
            ToolTipControlInfo info = ActiveObjectInfo;
            if (info == null || _pendingControl == null || _pendingControl.IsDisposed)
                return;
            string text = getText(info);
            if (string.IsNullOrEmpty(text))
                return;
            _shownInfo = info;
            _toolTip.Show(text, _pendingControl, _pendingPoint.X + 12, _pendingPoint.Y + 18);
        }

        private static string getText(ToolTipControlInfo info)
        {
            if (info.SuperTip == null || info.SuperTip.Items.Count == 0)
                return info.Text;
            var lines = new List<string>();
            foreach (ToolTipItem item in info.SuperTip.Items)
                lines.Add(item.Text);
            return string.Join(Environment.NewLine, lines);
        }

        private IEnumerable<KeyValuePair<string, Font>> getItems()
        {
            ToolTipControlInfo info = _shownInfo;
            if (info == null)
                yield break;
            if (info.SuperTip == null || info.SuperTip.Items.Count == 0)
            {
                yield return new KeyValuePair<string, Font>(info.Text, Appearance.GetFont());
                yield break;
            }
            foreach (ToolTipItem item in info.SuperTip.Items)
                yield return new KeyValuePair<string, Font>(item.Text, item.Font ?? Appearance.GetFont());
        }

        private void onPopup(object sender, PopupEventArgs e)
        {
            int width = 0, height = 0;
            foreach (KeyValuePair<string, Font> item in getItems())
            {
                Size size = TextRenderer.MeasureText(item.Key ?? string.Empty, item.Value);
                width = Math.Max(width, size.Width);
                height += size.Height;
            }
            if (width > 0)
                e.ToolTipSize = new Size(width + 2 * PADDING, height + 2 * PADDING);
        }

        private void onDraw(object sender, DrawToolTipEventArgs e)
        {
            Color back = Appearance.GetBackColor();
            using (var brush = new SolidBrush(back.IsEmpty ? SystemColors.Info : back))
                e.Graphics.FillRectangle(brush, e.Bounds);
            using (var pen = new Pen(Appearance.GetBorderColor()))
                e.Graphics.DrawRectangle(pen, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));
            int y = e.Bounds.Y + PADDING;
            foreach (KeyValuePair<string, Font> item in getItems())
            {
                string text = item.Key ?? string.Empty;
                Size size = TextRenderer.MeasureText(text, item.Value);
                TextRenderer.DrawText(e.Graphics, text, item.Value, new Point(e.Bounds.X + PADDING, y), Appearance.GetForeColor());
                y += size.Height;
            }
        }
    }
}
