using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Framework.UI.Controls.ButtonStrip
{
    /// <summary>
    /// A row of buttons of which one is toggled, like radio buttons. Items that do not fit are
    /// reached through a "»" button at the end of the row, which lists them in a menu. The strip's
    /// height follows the tallest caption.
    /// </summary>
    public class ButtonStrip : Control
    {
        private const int BUTTON_PADDING = 12;
        private const int SPACING = 2;
        private const int MORE_BUTTON_WIDTH = 24;

        private readonly ItemCollection _items;
        private ButtonStripItem _toggledItem;
        private int _maximumItemWidth = 200;
        private bool _toggle2;

        /// <summary>
        /// Occurs when another item has been toggled.
        /// </summary>
        public event EventHandler<ButtonStripToggledItemChangedEventArgs> ToggledItemChanged;

        /// <summary>Creates an empty strip.</summary>
        public ButtonStrip()
        {
            _items = new ItemCollection(this);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>Gets the items.</summary>
        public Collection<ButtonStripItem> Items
        {
            get { return _items; }
        }

        /// <summary>Gets or sets the widest a button may be.</summary>
        public int MaximumItemWidth
        {
            get { return _maximumItemWidth; }
            // Never below the width of the "»" button (24).
            set { _maximumItemWidth = Math.Max(MORE_BUTTON_WIDTH, value); relayout(); }
        }

        /// <summary>Gets or sets whether the toggled button is shown pushed in.</summary>
        public bool Toggle2
        {
            get { return _toggle2; }
            set { _toggle2 = value; relayout(); }
        }

        /// <summary>Gets the toggled item (null for none).</summary>
        public ButtonStripItem ToggledItem
        {
            get { return _toggledItem; }
        }

        /// <summary>
        /// Toggles <paramref name="item"/> (and releases the item toggled before).
        /// </summary>
        public void Toggle(ButtonStripItem item)
        {
            // The current item, or one not in this strip, is ignored. Null releases the toggled
            // item.
            if (ReferenceEquals(item, _toggledItem) || (item != null && !_items.Contains(item)))
            {
                return;
            }

            ButtonStripItem previous = _toggledItem;
            _toggledItem = item;
            // The buttons are rebuilt before the event, so handlers see the new pushed state.
            relayout();
            EventsHelper.InvokeEventHandler(ToggledItemChanged, this, new ButtonStripToggledItemChangedEventArgs(previous, item));
        }

        /// <inheritdoc/>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            relayout();
        }

        /// <inheritdoc/>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            relayout();
        }

        /// <summary>
        /// Builds the buttons for the items that fit and the "»" button for the rest.
        /// </summary>
        internal void relayout()
        {
            SuspendLayout();
            // Copied first because disposing a child removes it from Controls during the loop.
            foreach (Control control in Controls.Cast<Control>().ToArray())
            {
                control.Dispose();
            }
            Controls.Clear();

            // The height fits the name with the most lines: with a font height of 15, a two-line
            // name gives 2*15 + 6 = 36.
            int height = Font.Height + BUTTON_PADDING / 2;
            foreach (ButtonStripItem item in _items)
            {
                int lines = item.Name.Split('\n').Length;
                height = Math.Max(height, lines * Font.Height + BUTTON_PADDING / 2);
            }

            int left = 0;
            int index = 0;
            for (; index < _items.Count; index++)
            {
                ButtonStripItem item = _items[index];
                int width = Math.Min(_maximumItemWidth, TextRenderer.MeasureText(item.Name, Font).Width + BUTTON_PADDING);
                bool isLast = index == _items.Count - 1;
                // Room for the "»" button is kept unless this is the last item. At width 300 with
                // left 200, a 60 px button fits: 200+60+26 = 286.
                int needed = left + width + (isLast ? 0 : MORE_BUTTON_WIDTH + SPACING);
                // The first button is always placed, even when it is wider than the strip.
                if (needed > ClientSize.Width && index > 0)
                {
                    break;
                }
                Controls.Add(createButton(item, new Rectangle(left, 0, width, height)));
                left += width + SPACING;
            }

            if (index < _items.Count)
            {
                // The overflow items are fixed at layout time. The menu lists this array, not the
                // collection at click time.
                ButtonStripItem[] rest = _items.Skip(index).ToArray();
                var more = new Button.Button
                {
                    Text = "»",
                    AutoHeight = false,
                    Appearance = AppearanceStyle.Flat,
                    ShowDefaultCues = false,
                    Bounds = new Rectangle(left, 0, MORE_BUTTON_WIDTH, height)
                };
                more.Click += (sender, e) => showMoreMenu(more, rest);
                Controls.Add(more);
            }

            // Setting Height raises OnSizeChanged and so relayout again. This check ends that
            // second pass, because the height then matches.
            if (Height != height)
            {
                Height = height;
            }
            ResumeLayout(true);
        }

        private Control createButton(ButtonStripItem item, Rectangle bounds)
        {
            var button = new Button.Button
            {
                Text = item.Name,
                AutoHeight = false,
                Appearance = AppearanceStyle.Flat,
                ShowDefaultCues = false,
                Bounds = bounds,
                Tag = item
            };
            // The toggled button is shown pushed only when Toggle2 is set.
            if (_toggle2 && ReferenceEquals(item, _toggledItem))
            {
                button.State = Button.ButtonState.Pushed;
            }
            button.Click += (sender, e) => Toggle(item);
            return button;
        }

        private void showMoreMenu(Control anchor, ButtonStripItem[] items)
        {
            var menu = new Menu.ContextMenuStrip();
            foreach (ButtonStripItem item in items)
            {
                ButtonStripItem captured = item;
                var menuItem = new Menu.ToolStripMenuItem(item.MenuText, (sender, e) => Toggle(captured))
                {
                    Checked = ReferenceEquals(item, _toggledItem)
                };
                menu.Items.Add(menuItem);
            }
            // Disposal is posted, so the menu is not disposed inside its own Closed handler.
            menu.Closed += (sender, e) => BeginInvoke(new MethodInvoker(menu.Dispose));
            menu.Show(anchor, new Point(0, anchor.Height));
        }

        /// <summary>
        /// The items of a strip; changes lay the strip out again.
        /// </summary>
        private sealed class ItemCollection : Collection<ButtonStripItem>
        {
            private readonly ButtonStrip _owner;

            internal ItemCollection(ButtonStrip owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, ButtonStripItem item)
            {
                base.InsertItem(index, item.EnsureArgumentNotNull("item"));
                item.NameChanged += onNameChanged;
                _owner.relayout();
            }

            protected override void RemoveItem(int index)
            {
                ButtonStripItem item = this[index];
                item.NameChanged -= onNameChanged;
                base.RemoveItem(index);
                // Removing the toggled item clears the toggle without raising ToggledItemChanged;
                // ClearItems does the same.
                if (ReferenceEquals(item, _owner._toggledItem))
                {
                    _owner._toggledItem = null;
                }
                _owner.relayout();
            }

            protected override void SetItem(int index, ButtonStripItem item)
            {
                this[index].NameChanged -= onNameChanged;
                base.SetItem(index, item.EnsureArgumentNotNull("item"));
                item.NameChanged += onNameChanged;
                _owner.relayout();
            }

            protected override void ClearItems()
            {
                foreach (ButtonStripItem item in this)
                {
                    item.NameChanged -= onNameChanged;
                }
                base.ClearItems();
                _owner._toggledItem = null;
                _owner.relayout();
            }

            private void onNameChanged(object sender, EventArgs e)
            {
                _owner.relayout();
            }
        }
    }
}
