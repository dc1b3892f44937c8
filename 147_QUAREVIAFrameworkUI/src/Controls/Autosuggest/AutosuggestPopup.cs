/*
 * Shows the owner's suggestions and then its commands in one owner-drawn list, inside a borderless
 * topmost window that opens without activation. The owner fills the list through SetEntries, moves
 * the highlight with MoveSelection and reads SelectedEntry. Hovering also moves the highlight, and
 * a left click hands the entry to the owner's ChooseEntry. Disabled commands are skipped by the
 * highlight and never drawn as highlighted. Suggestions are drawn as styled fragments laid side by
 * side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Theming;

namespace QUAREVIA.Framework.UI.Controls.Autosuggest
{
    /// <summary>
    /// The suggestion list of an <see cref="AutosuggestTextEdit"/>: the suggestions with their
    /// highlighted fragments, then the commands. It never takes the focus from the text box.
    /// </summary>
    internal sealed class AutosuggestPopup : Form
    {
        private readonly AutosuggestTextEdit _owner;
        private readonly System.Windows.Forms.ListBox _list;

        internal AutosuggestPopup(AutosuggestTextEdit owner)
        {
            _owner = owner;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            // Manual placement, because the owner sets Location under the editor each time it
            // opens the list.
            StartPosition = FormStartPosition.Manual;
            // No automatic scaling, since SetEntries sizes the window in pixels from the font.
            AutoScaleMode = AutoScaleMode.None;

            // Owner-drawn so fragments can mix styles. IntegralHeight is off so the height
            // SetEntries computes is kept rather than rounded to whole rows. There is no tab stop
            // because the list is not meant for typing.
            _list = new System.Windows.Forms.ListBox
            {
                Dock = DockStyle.Fill,
                DrawMode = DrawMode.OwnerDrawFixed,
                BorderStyle = BorderStyle.FixedSingle,
                IntegralHeight = false,
                TabStop = false
            };
            _list.DrawItem += onDrawItem;
            _list.MouseClick += onListMouseClick;
            _list.MouseMove += onListMouseMove;
            Controls.Add(_list);
        }

        /// <inheritdoc/>
        protected override bool ShowWithoutActivation
        {
            // Shown without activation, so the editor's window stays active while the list is
            // open.
            get { return true; }
        }

        /// <summary>Gets the index of the highlighted entry (-1 for none).</summary>
        internal int SelectedIndex
        {
            get { return _list.SelectedIndex; }
        }

        /// <summary>Gets the highlighted entry (a suggestion or a command), or null.</summary>
        internal object SelectedEntry
        {
            get { return _list.SelectedItem; }
        }

        /// <summary>
        /// Shows <paramref name="suggestions"/> and <paramref name="commands"/>.
        /// </summary>
        internal void SetEntries(IList<AutosuggestTextItem> suggestions, IList<AutosuggestCommandItem> commands, Font font)
        {
            _list.BeginUpdate();
            _list.Items.Clear();
            _list.Font = font;
            _list.ItemHeight = font.Height + 4;
            foreach (AutosuggestTextItem item in suggestions)
            {
                _list.Items.Add(item);
            }
            foreach (AutosuggestCommandItem command in commands)
            {
                _list.Items.Add(command);
            }
            _list.EndUpdate();

            // Never narrower than the editor. The widest entry's ToString text, measured in the
            // list font plus 16 pixels, can widen it.
            int width = _owner.Width;
            using (Graphics graphics = CreateGraphics())
            {
                foreach (object entry in _list.Items)
                {
                    width = Math.Max(width, TextRenderer.MeasureText(graphics, entry.ToString(), font).Width + 16);
                }
            }
            // One row per entry plus two pixels for the list border, with room for one row even
            // when the list is empty. Three entries with a 13-pixel font give rows of 17 pixels
            // and a height of 53.
            ClientSize = new Size(width, Math.Max(1, _list.Items.Count) * _list.ItemHeight + 2);
        }

        /// <summary>
        /// Moves the highlight by <paramref name="delta"/> entries, skipping disabled commands.
        /// </summary>
        internal void MoveSelection(int delta)
        {
            int count = _list.Items.Count;
            if (count == 0)
            {
                return;
            }

            // Wraps around, and adding count keeps the modulo non-negative. With 4 entries, Up
            // from 0 gives (0 - 1 + 4) % 4 = 3, and Down from 3 gives 0. With no highlight, Down
            // starts at the first entry and Up at the last. At most count steps are tried, so a
            // list of only disabled commands keeps its highlight unchanged.
            int index = _list.SelectedIndex;
            for (int step = 0; step < count; step++)
            {
                index = index < 0 ? (delta > 0 ? 0 : count - 1) : (index + delta + count) % count;
                var command = _list.Items[index] as AutosuggestCommandItem;
                if (command == null || command.Enabled)
                {
                    _list.SelectedIndex = index;
                    return;
                }
            }
        }

        private void onListMouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint gives -1 when no entry is under the mouse. Hovering a disabled
            // command leaves the previous highlight in place.
            int index = _list.IndexFromPoint(e.Location);
            if (index >= 0 && index != _list.SelectedIndex)
            {
                var command = _list.Items[index] as AutosuggestCommandItem;
                if (command == null || command.Enabled)
                {
                    _list.SelectedIndex = index;
                }
            }
        }

        private void onListMouseClick(object sender, MouseEventArgs e)
        {
            int index = _list.IndexFromPoint(e.Location);
            // Passes any clicked entry, including a disabled command, which ChooseEntry then
            // ignores. A suggestion replaces the editor's text and closes the list.
            if (e.Button == MouseButtons.Left && index >= 0)
            {
                _owner.ChooseEntry(_list.Items[index]);
            }
        }

        private void onDrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= _list.Items.Count)
            {
                return;
            }

            object entry = _list.Items[e.Index];
            var command = entry as AutosuggestCommandItem;
            // The selection colour is withheld from disabled commands even when the list marks
            // them selected.
            bool selected = (e.State & DrawItemState.Selected) != 0 && (command == null || command.Enabled);
            using (var background = new SolidBrush(selected ? DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND : _list.BackColor))
            {
                e.Graphics.FillRectangle(background, e.Bounds);
            }

            Color textColor = selected ? DefaultColors.TEXT_GLOBAL_COLOR_SELECTED : DefaultColors.TEXT_GLOBAL_COLOR;
            if (command != null)
            {
                // The first command is separated from the suggestions by a line.
                if (e.Index > 0 && !(_list.Items[e.Index - 1] is AutosuggestCommandItem))
                {
                    e.Graphics.DrawLine(Pens.Silver, e.Bounds.Left, e.Bounds.Top, e.Bounds.Right, e.Bounds.Top);
                }
                // A command is drawn as one string, inset three pixels, in the disabled colour
                // when it is disabled.
                TextRenderer.DrawText(e.Graphics, command.DisplayText, _list.Font, Rectangle.Inflate(e.Bounds, -3, 0),
                    command.Enabled ? textColor : DefaultColors.TEXT_GLOBAL_COLOR_DISABLED,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
                return;
            }

            var item = (AutosuggestTextItem)entry;
            int x = e.Bounds.Left + 3;
            // A suggestion without fragments is drawn as its Value in plain style.
            IList<AutosuggestItemFragment> fragments = item.Fragments.Count > 0
                ? item.Fragments
                : new[] { new AutosuggestItemFragment(item.Value, AutosuggestItemMarkup.None) };
            foreach (AutosuggestItemFragment fragment in fragments)
            {
                FontStyle style = FontStyle.Regular;
                if ((fragment.Markup & AutosuggestItemMarkup.Highlighted) != 0)
                {
                    style |= FontStyle.Bold;
                }
                if ((fragment.Markup & AutosuggestItemMarkup.StartsWithSearchWord) != 0)
                {
                    style |= FontStyle.Italic;
                }

                // Each fragment gets its own font that combines its markup's styles, so a fragment
                // can be both bold and italic.
                using (var font = new Font(_list.Font, style))
                {
                    TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
                    // Measured without padding, and x then advances by exactly that width, so the
                    // next fragment starts where this one ends.
                    int width = TextRenderer.MeasureText(e.Graphics, fragment.Text, font, Size.Empty, flags).Width;
                    TextRenderer.DrawText(e.Graphics, fragment.Text, font, new Rectangle(x, e.Bounds.Top, width + 1, e.Bounds.Height), textColor, flags);
                    x += width;
                }
            }
        }
    }
}
