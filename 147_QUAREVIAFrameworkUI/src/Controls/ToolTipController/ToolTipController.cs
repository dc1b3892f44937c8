using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;

namespace QUAREVIA.Framework.UI.Controls.ToolTipController
{
    /// <summary>
    /// A text tooltip over a control: when the mouse rests on the control, <see cref="ToolTipPopup"/>
    /// asks for the text at the mouse position, and the lines are shown in their colours.
    /// </summary>
    public class ToolTipController : Component
    {
        private readonly SimpleToolTip _toolTip = new SimpleToolTip();
        private readonly ToolTip.ToolTipController _controller;

        /// <summary>
        /// Occurs when the tooltip needs its text.
        /// </summary>
        public event EventHandler<ToolTipPopupEventArgs> ToolTipPopup;

        /// <summary>
        /// Creates the tooltip of <paramref name="control"/>.
        /// </summary>
        public ToolTipController(Control control)
        {
            _controller = new ToolTip.ToolTipController(control, _toolTip) { Duration = int.MaxValue };
            _controller.ContentRequested += onContentRequested;
        }

        /// <summary>Gets or sets whether the shown tooltip follows the mouse with fresh text.</summary>
        public bool IsToolTipTextUpdated
        {
            get { return _controller.IsToolTipTextUpdated; }
            set { _controller.IsToolTipTextUpdated = value; }
        }

        /// <summary>Starts watching the mouse over the control.</summary>
        public void Start()
        {
            _controller.Start();
        }

        /// <summary>Stops watching the mouse and hides the tooltip.</summary>
        public void Stop()
        {
            _controller.Stop();
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _controller.ContentRequested -= onContentRequested;
                _controller.Dispose();
                _toolTip.ToolTipItems.DisposeItems();
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        private void onContentRequested(object sender, ContentRequestedEventArgs e)
        {
            var args = new ToolTipPopupEventArgs(e.CursorPosition);
            EventsHelper.InvokeEventHandler(ToolTipPopup, this, args);
            if (string.IsNullOrEmpty(args.Text))
            {
                e.Cancel = true;
                return;
            }

            string[] lines = args.Text.Replace("\r\n", "\n").Split('\n');
            ContentAlignment alignment = args.HorizontalAlignment == HorizontalAlignment.Left ? ContentAlignment.MiddleLeft
                : args.HorizontalAlignment == HorizontalAlignment.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter;

            e.Content.DisposeItems();
            var items = new ToolTipItemBase[lines.Length];
            for (int i = 0; i < lines.Length; i++)
            {
                var item = new TextToolTipItem(lines[i].Length == 0 ? " " : lines[i]) { TextAlign = alignment, TextPadding = new Padding(1) };
                if (args.LineColors != null && args.LineColors.Length > 0)
                {
                    item.TextColorSchema = TextToolTipItem.ColorSchema.NoncustomScheme;
                    item.TextColor = args.LineColors[Math.Min(i, args.LineColors.Length - 1)];
                }
                if (!args.BackColor.IsEmpty)
                {
                    item.BackColor = args.BackColor;
                }
                items[i] = item;
            }

            // All lines are as wide as the widest, so an alignment other than left shows.
            int width = 0;
            foreach (ToolTipItemBase item in items)
            {
                width = Math.Max(width, item.Width);
            }
            foreach (ToolTipItemBase item in items)
            {
                item.AutoSize = false;
                item.Width = width;
            }
            e.Content.SetRange(items);
        }
    }
}
