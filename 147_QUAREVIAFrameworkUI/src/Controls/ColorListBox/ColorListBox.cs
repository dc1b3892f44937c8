using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.Theming;

namespace QUAREVIA.Framework.UI.Controls.ColorListBox
{
    /// <summary>
    /// A list of named colour settings, each with a colour box. Clicking an entry (or only its
    /// colour box, with <see cref="ClickOnColorBox"/>) opens the <see cref="ColorPicker"/> below it;
    /// a colour chosen there is stored in the entry and reported by <see cref="ColorChanged"/>.
    /// </summary>
    public class ColorListBox : System.Windows.Forms.ListBox
    {
        private const int COLOR_BOX_WIDTH = 28;

        private readonly ColorPicker.ColorPicker _colorPicker = new ColorPicker.ColorPicker();
        private int _editedIndex = -1;

        /// <summary>Occurs when the user has changed the colour of an entry.</summary>
        public event EventHandler<ColorChangedEventArgs> ColorChanged;

        /// <summary>Occurs before the colour picker opens; the handler may choose its parts.</summary>
        public event EventHandler<ShowingColorPickerEventArgs> ShowingColorPicker;

        /// <summary>
        /// Creates the list.
        /// </summary>
        public ColorListBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = Math.Max(18, Font.Height + 4);
            _colorPicker.Closed += onColorPickerClosed;
        }

        /// <summary>Gets the picker the list opens.</summary>
        public ColorPicker.ColorPicker ColorPicker
        {
            get { return _colorPicker; }
        }

        /// <summary>Gets or sets whether only a click on the colour box opens the picker.</summary>
        public bool ClickOnColorBox { get; set; }

        /// <summary>Returns the entry at <paramref name="index"/>.</summary>
        public ColorListBoxItem GetColorItem(int index)
        {
            return (ColorListBoxItem)Items[index];
        }

        /// <summary>Sets the colour of the entry at <paramref name="index"/>.</summary>
        public void SetColor(int index, Color color)
        {
            SetColor(index, new ColorPick(color));
        }

        /// <summary>Sets the colour choice of the entry at <paramref name="index"/>.</summary>
        public void SetColor(int index, ColorPick colorPick)
        {
            GetColorItem(index).ColorPick = colorPick.EnsureArgumentNotNull("colorPick");
            Invalidate(GetItemRectangle(index));
        }

        /// <summary>
        /// Paints an entry: its colour box and its name.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                return;
            }

            var item = Items[e.Index] as ColorListBoxItem;
            bool selected = (e.State & DrawItemState.Selected) != 0;
            using (var background = new SolidBrush(selected ? DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND : BackColor))
            {
                e.Graphics.FillRectangle(background, e.Bounds);
            }

            Rectangle box = getColorBoxBounds(e.Bounds);
            if (item != null && !item.ColorPick.NoColor && !item.ColorPick.Color.IsEmpty)
            {
                using (var brush = new SolidBrush(item.ColorPick.Color))
                {
                    e.Graphics.FillRectangle(brush, box);
                }
            }
            else
            {
                // "No colour" shows as an empty box with a diagonal.
                e.Graphics.FillRectangle(Brushes.White, box);
                e.Graphics.DrawLine(Pens.Gray, box.Left, box.Bottom, box.Right, box.Top);
            }
            e.Graphics.DrawRectangle(Pens.Gray, box);

            Rectangle text = Rectangle.FromLTRB(box.Right + 6, e.Bounds.Top, e.Bounds.Right, e.Bounds.Bottom);
            TextRenderer.DrawText(e.Graphics, item != null ? item.Name : Convert.ToString(Items[e.Index]), Font, text,
                !Enabled ? DefaultColors.TEXT_GLOBAL_COLOR_DISABLED : (selected ? DefaultColors.TEXT_GLOBAL_COLOR_SELECTED : ForeColor),
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Opens the picker for the clicked entry.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int index = IndexFromPoint(e.Location);
            if (e.Button != MouseButtons.Left || index < 0 || index >= Items.Count)
            {
                return;
            }

            Rectangle itemBounds = GetItemRectangle(index);
            if (ClickOnColorBox && !getColorBoxBounds(itemBounds).Contains(e.Location))
            {
                return;
            }
            showColorPicker(index, itemBounds);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _colorPicker.Closed -= onColorPickerClosed;
                _colorPicker.Dispose();
            }
            base.Dispose(disposing);
        }

        private void showColorPicker(int index, Rectangle itemBounds)
        {
            ColorListBoxItem item = GetColorItem(index);
            var args = new ShowingColorPickerEventArgs(item.AllowNoColor ? ColorPickerItems.All : ColorPickerItems.PickColor);
            EventsHelper.InvokeEventHandler(ShowingColorPicker, this, args);

            _editedIndex = index;
            _colorPicker.SetDisplayedItems(args.ColorPickerItems);
            _colorPicker.SelectedColor = item.ColorPick.Color;
            _colorPicker.NoColor = item.ColorPick.NoColor;
            _colorPicker.Show(FindForm(), RectangleToScreen(getColorBoxBounds(itemBounds)));
        }

        private void onColorPickerClosed(object sender, EventArgs e)
        {
            int index = _editedIndex;
            _editedIndex = -1;
            if (index < 0 || index >= Items.Count
                || !(_colorPicker.WasSelectedColorModified || _colorPicker.WasNoColorOptionModified))
            {
                return;
            }

            GetColorItem(index).ColorPick = new ColorPick(_colorPicker.SelectedColor, _colorPicker.NoColor);
            Invalidate(GetItemRectangle(index));
            EventsHelper.InvokeEventHandler(ColorChanged, this, new ColorChangedEventArgs(index));
        }

        private static Rectangle getColorBoxBounds(Rectangle itemBounds)
        {
            return new Rectangle(itemBounds.Left + 3, itemBounds.Top + 3, COLOR_BOX_WIDTH, Math.Max(4, itemBounds.Height - 7));
        }
    }
}
