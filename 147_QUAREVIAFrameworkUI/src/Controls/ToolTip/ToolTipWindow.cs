using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;

namespace QUAREVIA.Framework.UI.Controls.ToolTip
{
    /// <summary>
    /// The borderless, topmost window of a <see cref="SimpleToolTip"/>: the items stacked from
    /// top to bottom inside the tooltip's padding, with a thin frame.
    /// </summary>
    internal sealed class ToolTipWindow : Form
    {
        private readonly FlowLayoutPanel _panel;

        internal ToolTipWindow()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
            AutoScaleMode = AutoScaleMode.None;

            _panel = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                BackColor = Color.Transparent,
                Margin = Padding.Empty,
                Location = new Point(1, 1)
            };
            Controls.Add(_panel);
        }

        /// <summary>
        /// The window never takes the focus from the window under the mouse.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// Shows <paramref name="items"/> inside <paramref name="padding"/> and sizes the window to them.
        /// </summary>
        internal void SetItems(ToolTipItemsCollection items, Padding padding)
        {
            SuspendLayout();
            _panel.SuspendLayout();
            _panel.Controls.Clear();
            _panel.Padding = padding;
            foreach (ToolTipItemBase item in items)
            {
                item.Margin = Padding.Empty;
                _panel.Controls.Add(item);
            }
            _panel.ResumeLayout(true);
            Size preferred = _panel.GetPreferredSize(Size.Empty);

            // Separators stretch over the full width of the tooltip.
            foreach (ToolTipItemBase item in items)
            {
                if (item is SeparatorToolTipItem)
                {
                    item.Width = preferred.Width - padding.Horizontal;
                }
            }

            ClientSize = new Size(preferred.Width + 2, preferred.Height + 2);
            ResumeLayout(true);
        }

        /// <summary>
        /// Draws the frame.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(SystemColors.InfoText))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }
    }
}
