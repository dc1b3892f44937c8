/*
 * Shows one short message at a time in a bar, using a child LinkLabel for the text while the bar
 * paints its own background, bottom border and close cross. ShowMessage decides whether a new
 * message replaces the shown one or waits in a queue. Close, the close glyph and the fading timer
 * move to the next queued message or hide the bar. display and hide share _current, the label's
 * text and links, and the timer. CloseGlyphBounds feeds layout, painting and hit testing alike,
 * and mouse handlers on both the bar and the label track hover so the background can lighten.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.InformationBar
{
    /// <summary>
    /// Thin bar (docked to the top by default) that shows one short message at a time, with a
    /// close glyph on the right. The bar is hidden while no message is shown.
    /// <list type="bullet">
    /// <item>With <see cref="MessageQueueing"/> on, messages shown while another is displayed
    /// wait in a queue and appear in turn as each is closed; with it off, a new message
    /// replaces the shown one.</item>
    /// <item>A message shown with <see cref="InformationBarShowOptions.CanCloseByNextMessage"/>
    /// is always replaced by the next message.</item>
    /// <item><see cref="FadingTimeInterval"/> (milliseconds, 0 = never) closes each message that
    /// long after it appeared.</item>
    /// <item>Links in messages shown with <see cref="InformationBarShowOptions.ParseLinks"/>
    /// raise <see cref="LinkClicked"/>.</item>
    /// </list>
    /// </summary>
    public class InformationBar : Control
    {
        /// <summary>
        /// Matches either an a tag with an href or name attribute or a link tag with optional
        /// quotes; groups 1 and 2 hold name and text of the first form, groups 3 and 4 of the
        /// second, and the lazy .*? with Singleline stops at the first closing tag even across line
        /// breaks.
        /// </summary>
        private static readonly Regex LinkPattern = new Regex(
            "<a\\s+(?:href|name)\\s*=\\s*\"([^\"]*)\"\\s*>(.*?)</a>|<link\\s*=\\s*\"?([^\">]*)\"?\\s*>(.*?)</link>",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// The hover colour is used only while HighlightOnHover is on; the border colour draws the
        /// single line along the bottom edge.
        /// </summary>
        private static readonly Color InfoBackColor = Color.FromArgb(255, 255, 225);
        private static readonly Color InfoHoverBackColor = Color.FromArgb(255, 255, 240);
        private static readonly Color InfoBorderColor = Color.FromArgb(212, 208, 160);

        /// <summary>
        /// Upper bound, in pixels, for the side of the close cross; CloseGlyphBounds shrinks it for
        /// short bars.
        /// </summary>
        private const int CloseGlyphSize = 8;

        /// <summary>
        /// Text keeps the raw markup when ParseLinks is set; it is parsed only when the message is
        /// displayed.
        /// </summary>
        private sealed class Message
        {
            public string Text;
            public InformationBarShowOptions Options;
        }

        /// <summary>
        /// Pending messages in the order they were shown; filled only while queueing is on and the
        /// shown message is not replaceable.
        /// </summary>
        private readonly Queue<Message> _queue = new Queue<Message>();
        private readonly LinkLabel _label;
        private readonly Timer _fadingTimer;
        /// <summary>
        /// Null while nothing is shown; CurrentMessage and the close-glyph painting depend on it.
        /// </summary>
        private Message _current;
        private bool _closableByUser = true;
        private bool _highlightOnHover = true;
        private bool _messageQueueing = true;
        private bool _hover;
        private bool _closeHover;

        public InformationBar()
        {
            // The bar paints its whole surface itself, double buffered against flicker;
            // ResizeRedraw repaints on resize because the close glyph moves with the width.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);

            BackColor = InfoBackColor;
            ForeColor = SystemColors.InfoText;
            Dock = DockStyle.Top;
            Padding = new Padding(2);

            _label = new LinkLabel();
            _label.AutoSize = false;
            _label.AutoEllipsis = true;
            _label.BackColor = Color.Transparent;
            _label.TextAlign = ContentAlignment.MiddleLeft;
            _label.LinkBehavior = LinkBehavior.HoverUnderline;
            _label.TabStop = false;
            _label.LinkClicked += onLabelLinkClicked;
            _label.MouseEnter += onChildMouseEnter;
            _label.MouseLeave += onChildMouseLeave;
            Controls.Add(_label);

            _fadingTimer = new Timer();
            _fadingTimer.Tick += onFadingTimerTick;

            // Starts hidden; display makes the bar visible only when a message arrives.
            Visible = false;
        }

        protected override Size DefaultSize
        {
            get { return new Size(200, 21); }
        }

        /// <summary>Raised when a link of a message shown with ParseLinks is clicked.</summary>
        public event LinkLabelLinkClickedEventHandler LinkClicked;

        /// <summary>Whether the user may close messages (close glyph, click on it).</summary>
        [DefaultValue(true)]
        public bool ClosableByUser
        {
            get { return _closableByUser; }
            set
            {
                _closableByUser = value;
                // The label's width depends on whether space is reserved for the glyph, so layout
                // is rerun.
                PerformLayout();
                Invalidate();
            }
        }

        /// <summary>Milliseconds after which a shown message closes itself; 0 keeps it until closed.</summary>
        [DefaultValue(0)]
        public int FadingTimeInterval { get; set; }

        /// <summary>Whether the bar lightens while the mouse is over it.</summary>
        [DefaultValue(true)]
        public bool HighlightOnHover
        {
            get { return _highlightOnHover; }
            set
            {
                _highlightOnHover = value;
                Invalidate();
            }
        }

        /// <summary>Whether messages shown while another is displayed wait for it to close.</summary>
        [DefaultValue(true)]
        public bool MessageQueueing
        {
            get { return _messageQueueing; }
            set
            {
                _messageQueueing = value;
                // Drops messages already waiting; otherwise Close would still bring them back one
                // by one although new messages now replace the shown one.
                if (!value)
                    _queue.Clear();
            }
        }

        /// <summary>The text of the message on display (without link markup), or null.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentMessage
        {
            // After link parsing the label holds the text with the markup removed, so that is what
            // is returned.
            get { return _current == null ? null : _label.Text; }
        }

        public void ShowMessage(string text)
        {
            ShowMessage(text, InformationBarShowOptions.None);
        }

        public void ShowMessage(string text, InformationBarShowOptions options)
        {
            Message message = new Message { Text = text ?? string.Empty, Options = options };

            // Example: with queueing on and a message shown without CanCloseByNextMessage, a
            // second ShowMessage is queued; had the shown one carried CanCloseByNextMessage, the
            // second would replace it at once and the queue would stay untouched.
            bool replaceCurrent = _current == null
                || !_messageQueueing
                || (_current.Options & InformationBarShowOptions.CanCloseByNextMessage) != 0;

            if (replaceCurrent)
                display(message);
            else
                _queue.Enqueue(message);
        }

        /// <summary>Closes the shown message; the next queued one, if any, takes its place.</summary>
        public void Close()
        {
            // On a hidden bar with an empty queue this simply hides again.
            if (_queue.Count > 0)
                display(_queue.Dequeue());
            else
                hide();
        }

        /// <summary>Closes the shown message and drops all queued ones.</summary>
        public void CloseAll()
        {
            _queue.Clear();
            hide();
        }

        private void display(Message message)
        {
            _current = message;
            // Stops the previous message's countdown so it cannot close the new one early; it
            // restarts below with the full interval.
            _fadingTimer.Stop();

            _label.Links.Clear();
            if ((message.Options & InformationBarShowOptions.ParseLinks) != 0)
                setTextWithLinks(message.Text);
            else
            {
                _label.Text = message.Text;
                // An empty link area keeps any part of the plain text from acting as a link.
                _label.LinkArea = new LinkArea(0, 0);
            }

            Visible = true;
            PerformLayout();
            Invalidate();

            // The interval is read here, so changing FadingTimeInterval affects only messages
            // displayed afterwards.
            if (FadingTimeInterval > 0)
            {
                _fadingTimer.Interval = FadingTimeInterval;
                _fadingTimer.Start();
            }
        }

        /// <summary>
        /// Example: markup See &lt;a href="x"&gt;here&lt;/a&gt; now gives the label text "See here
        /// now" with one link named x covering start 4, length 4.
        /// </summary>
        private void setTextWithLinks(string markup)
        {
            StringBuilder text = new StringBuilder();
            List<KeyValuePair<string, LinkArea>> links = new List<KeyValuePair<string, LinkArea>>();
            int position = 0;
            foreach (Match match in LinkPattern.Matches(markup))
            {
                // Copies the plain text between the end of the previous match and the start of
                // this one.
                text.Append(markup, position, match.Index - position);
                string name = match.Groups[1].Success ? match.Groups[1].Value : match.Groups[3].Value;
                string linkText = match.Groups[1].Success ? match.Groups[2].Value : match.Groups[4].Value;
                // The start is taken before the link text is appended, so offsets refer to the
                // stripped text, not the markup.
                links.Add(new KeyValuePair<string, LinkArea>(name, new LinkArea(text.Length, linkText.Length)));
                text.Append(linkText);
                position = match.Index + match.Length;
            }
            // Appends the tail after the last match; with no match at all, the whole markup is
            // copied unchanged.
            text.Append(markup, position, markup.Length - position);

            _label.Text = text.ToString();
            _label.Links.Clear();
            foreach (KeyValuePair<string, LinkArea> link in links)
            {
                // The name is stored both as link data and as Name, so LinkClicked handlers can
                // read either from e.Link.
                LinkLabel.Link item = _label.Links.Add(link.Value.Start, link.Value.Length, link.Key);
                item.Name = link.Key;
            }
        }

        private void hide()
        {
            _fadingTimer.Stop();
            // Clearing _current also stops OnPaint from drawing the close cross.
            _current = null;
            _label.Text = string.Empty;
            _label.Links.Clear();
            Visible = false;
        }

        private Rectangle CloseGlyphBounds
        {
            get
            {
                if (!_closableByUser)
                    return Rectangle.Empty;
                // Example: a 200 by 21 client with right padding 2 gives size min(8, 17) = 8, x =
                // 200 - 2 - 8 - 4 = 186 and y = (21 - 8) / 2 = 6; a 10-pixel-high bar gives size
                // 6.
                int size = Math.Min(CloseGlyphSize, Math.Max(0, ClientSize.Height - 4));
                return new Rectangle(ClientSize.Width - Padding.Right - size - 4,
                    (ClientSize.Height - size) / 2, size, size);
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_label == null)
                return; // during construction
            Rectangle client = ClientRectangle;
            // Continuing the example, the glyph's left at 186 leaves the label from x 2 to 182,
            // that is 180 wide and 21 - 4 = 17 high.
            int right = _closableByUser ? CloseGlyphBounds.Left - 4 : client.Right - Padding.Right;
            _label.Bounds = new Rectangle(client.Left + Padding.Left, client.Top + Padding.Top,
                Math.Max(0, right - client.Left - Padding.Left),
                Math.Max(0, client.Height - Padding.Vertical));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color back = _hover && _highlightOnHover ? InfoHoverBackColor : BackColor;
            using (SolidBrush brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            using (Pen border = new Pen(InfoBorderColor))
                e.Graphics.DrawLine(border, 0, ClientSize.Height - 1, ClientSize.Width, ClientSize.Height - 1);

            // The cross is drawn only while a message is shown and the user may close it.
            if (_closableByUser && _current != null)
            {
                Rectangle glyph = CloseGlyphBounds;
                using (Pen pen = new Pen(_closeHover ? Color.Black : Color.DimGray, 1.5f))
                {
                    // Two diagonals across the glyph square form the cross, darker while the
                    // pointer is over it.
                    e.Graphics.DrawLine(pen, glyph.Left, glyph.Top, glyph.Right, glyph.Bottom);
                    e.Graphics.DrawLine(pen, glyph.Left, glyph.Bottom, glyph.Right, glyph.Top);
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Rectangle glyph = CloseGlyphBounds;
            // Grows the hit area by 3 pixels on each side, an 8 by 8 glyph becoming 14 by 14;
            // OnMouseClick uses the same area, so the highlight and the click agree.
            glyph.Inflate(3, 3);
            bool over = glyph.Contains(e.Location);
            // Repaints only when the pointer crosses the hit area's edge, not on every move.
            if (over != _closeHover)
            {
                _closeHover = over;
                Invalidate();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            setHover(true);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _closeHover = false;
            // Moving from the bar onto the label raises MouseLeave although the pointer is still
            // inside, so the cursor position decides whether hover stays on.
            setHover(ClientRectangle.Contains(PointToClient(Cursor.Position)));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Rectangle glyph = CloseGlyphBounds;
            glyph.Inflate(3, 3);
            // With closing disabled the glyph bounds are empty, yet inflated they would still
            // cover a small square at the corner, hence the explicit flag check.
            if (_closableByUser && e.Button == MouseButtons.Left && glyph.Contains(e.Location))
                Close();
        }

        private void onChildMouseEnter(object sender, EventArgs e)
        {
            setHover(true);
        }

        private void onChildMouseLeave(object sender, EventArgs e)
        {
            setHover(ClientRectangle.Contains(PointToClient(Cursor.Position)));
        }

        private void setHover(bool hover)
        {
            if (_hover == hover)
                return;
            _hover = hover;
            // The label stays transparent so the hover colour painted by the bar shows through;
            // Invalidate(true) repaints the child label as well.
            _label.BackColor = Color.Transparent;
            Invalidate(true);
        }

        private void onLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The handler may close the bar, which clears the label's links; it runs once the
            // label has finished its own handling of the click.
            LinkLabelLinkClickedEventHandler handler = LinkClicked;
            if (handler != null)
                BeginInvoke(handler, this, e);
        }

        private void onFadingTimerTick(object sender, EventArgs e)
        {
            // Stops first so the tick fires once per message; Close restarts the timer through
            // display when a queued message follows.
            _fadingTimer.Stop();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _fadingTimer.Stop();
                // The label needs no separate disposal here; as a child in Controls it is disposed
                // by the base class.
                _fadingTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
