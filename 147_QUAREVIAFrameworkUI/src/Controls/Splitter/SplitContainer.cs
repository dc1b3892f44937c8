using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Splitter
{
    /// <summary>
    /// Split container whose splitter carries a grip (coloured by <see cref="SplitterPaint"/>)
    /// that collapses and re-opens one panel when clicked.
    /// <list type="bullet">
    /// <item><see cref="Collapsable"/> says which panel the grip collapses: Panel1/PanelOne,
    /// Panel2/PanelTwo, or Both (then the fixed panel, Panel1 unless FixedPanel is Panel2);
    /// None disables collapsing by the user.</item>
    /// <item>While <see cref="Collapsed"/>, the collapsed panel takes no room. With
    /// <see cref="ToShowCollapsedSplitter"/> the splitter (and its grip, to re-open the
    /// panel) stays visible; without it the splitter disappears too.
    /// The panel's size and minimum sizes are restored on expanding.</item>
    /// <item>Every change of <see cref="Collapsed"/> raises <see cref="SplitterCollapsed"/>,
    /// posted to the message loop when <see cref="ProcessSplitterCollapsedAsync"/> is set
    /// (so the layout has settled when handlers run).</item>
    /// <item>The splitter cannot be dragged while collapsed.</item>
    /// </list>
    /// </summary>
    public class SplitContainer : System.Windows.Forms.SplitContainer
    {
        /// <summary>Which panel the splitter grip can collapse.</summary>
        public enum CollapseMode
        {
            None = 0,
            PanelOne = 1,
            Panel1 = PanelOne,
            PanelTwo = 2,
            Panel2 = PanelTwo,
            Both = 3,
        }

        private const int GripLength = 40;
        private const int DotSize = 2;
        private const int DotSpacing = 4;

        private readonly SplitterPaint _splitterPaint = new SplitterPaint();
        private CollapseMode _collapsable = CollapseMode.None;
        private bool _collapsed;
        private bool _toShowCollapsedSplitter = true;
        private bool _collapsedPanelIsPanel1 = true;

        // State saved when collapsing, restored when expanding.
        private int _savedSplitterDistance = -1;
        private int _savedPanelMinSize;
        private Size _savedPanelMinimumSize;
        private bool _savedIsSplitterFixed;
        private bool _gripHot;

        public SplitContainer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            _splitterPaint.Changed += (sender, e) => Invalidate();
            SplitterMoved += (sender, e) => Invalidate();
        }

        /// <summary>Raised after <see cref="Collapsed"/> changed.</summary>
        public event EventHandler SplitterCollapsed;

        /// <summary>Colours of the splitter grip.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SplitterPaint SplitterPaint
        {
            get { return _splitterPaint; }
        }

        /// <summary>Which panel the grip collapses.</summary>
        [DefaultValue(CollapseMode.None)]
        public CollapseMode Collapsable
        {
            get { return _collapsable; }
            set
            {
                _collapsable = value;
                Invalidate();
            }
        }

        /// <summary>Whether <see cref="SplitterCollapsed"/> is posted instead of raised at once.</summary>
        [DefaultValue(false)]
        public bool ProcessSplitterCollapsedAsync { get; set; }

        /// <summary>Whether the splitter stays visible while a panel is collapsed.</summary>
        [DefaultValue(true)]
        public bool ToShowCollapsedSplitter
        {
            get { return _toShowCollapsedSplitter; }
            set
            {
                if (_toShowCollapsedSplitter == value)
                    return;
                _toShowCollapsedSplitter = value;
                if (_collapsed)
                {
                    // Re-apply the collapse in the other style.
                    expand();
                    collapse();
                }
            }
        }

        /// <summary>Whether the collapsible panel is collapsed.</summary>
        [DefaultValue(false)]
        public bool Collapsed
        {
            get { return _collapsed; }
            set
            {
                if (_collapsed == value)
                    return;
                if (value)
                    collapse();
                else
                    expand();
                _collapsed = value;
                Invalidate();
                raiseSplitterCollapsed();
            }
        }

        private bool targetIsPanel1
        {
            get
            {
                switch (_collapsable)
                {
                    case CollapseMode.PanelTwo:
                        return false;
                    case CollapseMode.Both:
                        return FixedPanel != FixedPanel.Panel2;
                    default:
                        return true;
                }
            }
        }

        private bool IsVerticalSplit
        {
            get { return Orientation == Orientation.Vertical; }
        }

        private int ClientLength
        {
            get { return IsVerticalSplit ? ClientSize.Width : ClientSize.Height; }
        }

        /// <summary>
        /// Gives Panel2 <paramref name="size"/> pixels along the split direction by moving the
        /// splitter (within the panels' minimum sizes). Has no effect while Panel1 is collapsed.
        /// </summary>
        public void SetPanel2Size(int size)
        {
            if (_collapsed && _collapsedPanelIsPanel1)
                return;
            int distance = ClientLength - SplitterWidth - size;
            int max = ClientLength - SplitterWidth - Panel2MinSize;
            distance = Math.Max(Panel1MinSize, Math.Min(max, distance));
            if (distance >= 0 && distance != SplitterDistance)
                SplitterDistance = distance;
        }

        private void collapse()
        {
            _collapsedPanelIsPanel1 = targetIsPanel1;
            SplitterPanel panel = _collapsedPanelIsPanel1 ? Panel1 : Panel2;

            if (!_toShowCollapsedSplitter)
            {
                if (_collapsedPanelIsPanel1)
                    Panel1Collapsed = true;
                else
                    Panel2Collapsed = true;
                return;
            }

            _savedSplitterDistance = SplitterDistance;
            _savedPanelMinimumSize = panel.MinimumSize;
            _savedPanelMinSize = _collapsedPanelIsPanel1 ? Panel1MinSize : Panel2MinSize;
            _savedIsSplitterFixed = IsSplitterFixed;

            panel.MinimumSize = Size.Empty;
            if (_collapsedPanelIsPanel1)
            {
                Panel1MinSize = 0;
                SplitterDistance = 0;
            }
            else
            {
                Panel2MinSize = 0;
                SplitterDistance = Math.Max(0, ClientLength - SplitterWidth);
            }
            IsSplitterFixed = true;
        }

        private void expand()
        {
            if (Panel1Collapsed || Panel2Collapsed)
            {
                Panel1Collapsed = false;
                Panel2Collapsed = false;
                return;
            }
            if (_savedSplitterDistance < 0)
                return;

            SplitterPanel panel = _collapsedPanelIsPanel1 ? Panel1 : Panel2;
            IsSplitterFixed = _savedIsSplitterFixed;
            if (_collapsedPanelIsPanel1)
            {
                SplitterDistance = Math.Max(_savedSplitterDistance, _savedPanelMinSize);
                Panel1MinSize = _savedPanelMinSize;
            }
            else
            {
                SplitterDistance = Math.Min(_savedSplitterDistance, Math.Max(0, ClientLength - SplitterWidth - _savedPanelMinSize));
                Panel2MinSize = _savedPanelMinSize;
            }
            panel.MinimumSize = _savedPanelMinimumSize;
            _savedSplitterDistance = -1;
        }

        private void raiseSplitterCollapsed()
        {
            if (ProcessSplitterCollapsedAsync && IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(new MethodInvoker(invokeSplitterCollapsed));
                return;
            }
            invokeSplitterCollapsed();
        }

        private void invokeSplitterCollapsed()
        {
            if (IsDisposed)
                return;
            EventHandler handler = SplitterCollapsed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #region Grip

        private Rectangle GripRectangle
        {
            get
            {
                Rectangle splitter = SplitterRectangle;
                if (Panel1Collapsed || Panel2Collapsed || splitter.Width <= 0 || splitter.Height <= 0)
                    return Rectangle.Empty;
                if (IsVerticalSplit)
                {
                    int length = Math.Min(GripLength, splitter.Height);
                    return new Rectangle(splitter.Left, splitter.Top + (splitter.Height - length) / 2, splitter.Width, length);
                }
                else
                {
                    int length = Math.Min(GripLength, splitter.Width);
                    return new Rectangle(splitter.Left + (splitter.Width - length) / 2, splitter.Top, length, splitter.Height);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle grip = GripRectangle;
            if (grip.IsEmpty)
                return;

            Color center = _gripHot && _collapsable != CollapseMode.None
                ? Utility.ColorUtilities.ChangeBrightness(_splitterPaint.CenterColor, 15)
                : _splitterPaint.CenterColor;
            using (SolidBrush fill = new SolidBrush(center))
                e.Graphics.FillRectangle(fill, grip);

            using (SolidBrush dot = new SolidBrush(_splitterPaint.GrippyColor))
            using (SolidBrush shadow = new SolidBrush(_splitterPaint.GrippyShadowColor))
            {
                int count = (IsVerticalSplit ? grip.Height : grip.Width) / DotSpacing - 1;
                for (int i = 1; i <= count; i++)
                {
                    Point p = IsVerticalSplit
                        ? new Point(grip.Left + (grip.Width - DotSize) / 2, grip.Top + i * DotSpacing - DotSize / 2)
                        : new Point(grip.Left + i * DotSpacing - DotSize / 2, grip.Top + (grip.Height - DotSize) / 2);
                    e.Graphics.FillRectangle(shadow, p.X + 1, p.Y + 1, DotSize, DotSize);
                    e.Graphics.FillRectangle(dot, p.X, p.Y, DotSize, DotSize);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _collapsable != CollapseMode.None && GripRectangle.Contains(e.Location))
            {
                // A click on the grip toggles the panel instead of starting a drag.
                Collapsed = !Collapsed;
                return;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool hot = GripRectangle.Contains(e.Location);
            if (hot != _gripHot)
            {
                _gripHot = hot;
                Invalidate(SplitterRectangle);
            }
            if (hot && _collapsable != CollapseMode.None && e.Button == MouseButtons.None)
            {
                Cursor = Cursors.Hand;
                return;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_gripHot)
            {
                _gripHot = false;
                Invalidate(SplitterRectangle);
            }
        }

        #endregion
    }
}
