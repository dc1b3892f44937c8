using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// A cell with a strip of image buttons of which at most one is toggled, e.g. left / centre /
    /// right alignment. <see cref="Value"/> is the index of the toggled button, or
    /// <see cref="IndeterminateValue"/> when none is (then the strip shows its indeterminate images).
    /// </summary>
    public class ButtonStripCell : Cell
    {
        private const int BUTTON_SPACING = 2;

        private readonly List<GridButton> _buttons = new List<GridButton>();
        private readonly ReadOnlyCollection<GridButton> _readOnlyButtons;
        private readonly ImageList _images;
        private readonly ImageList _indeterminateImages;
        private int _value = -1;

        /// <summary>Creates one button per image of <paramref name="images"/>.</summary>
        public ButtonStripCell(ImageList images, ImageList indeterminateImages)
        {
            _images = images.EnsureArgumentNotNull(nameof(images));
            _indeterminateImages = indeterminateImages;
            for (int index = 0; index < images.Images.Count; index++)
            {
                var button = new GridButton(this, images.Images[index]);
                button.Click += onButtonClick;
                _buttons.Add(button);
            }
            _readOnlyButtons = new ReadOnlyCollection<GridButton>(_buttons);
            CanBeToggledOffByUser = true;
        }

        /// <summary>The buttons, in strip order.</summary>
        public IList<GridButton> Buttons
        {
            get { return _readOnlyButtons; }
        }

        /// <summary>The value meaning "no button toggled".</summary>
        public int IndeterminateValue
        {
            get { return -1; }
        }

        /// <summary>Whether no button is toggled.</summary>
        public bool IsIndeterminateValue
        {
            get { return _value == IndeterminateValue; }
        }

        /// <summary>Whether clicking the toggled button turns it off (leaving the strip indeterminate).</summary>
        public bool CanBeToggledOffByUser { get; set; }

        /// <summary>Index (an int) of the toggled button, or <see cref="IndeterminateValue"/>.</summary>
        public override object Value
        {
            get { return _value; }
            set
            {
                int index = value == null ? IndeterminateValue : Convert.ToInt32(value);
                if (index < 0 || index >= _buttons.Count)
                {
                    index = IndeterminateValue;
                }
                if (index == _value)
                {
                    return;
                }
                _value = index;
                updateButtons();
                OnValueChanged();
            }
        }

        internal override void CollectButtons(List<GridButton> buttons)
        {
            var bounds = ContentBounds;
            int height = Math.Max(0, bounds.Height - 1 - Padding.Vertical);
            int x = bounds.X + Padding.Left;
            int y = bounds.Y + Padding.Top;
            int right = bounds.Right - 1 - Padding.Right;
            foreach (var button in _buttons)
            {
                var image = button.Image;
                int width = Math.Max(height, image != null ? image.Width + 6 : height);
                width = Math.Max(0, Math.Min(width, right - x));
                button.ContentBounds = width > 0 ? new Rectangle(x, y, width, height) : Rectangle.Empty;
                x += width + BUTTON_SPACING;
                buttons.Add(button);
            }
        }

        private void onButtonClick(object sender, EventArgs e)
        {
            int index = _buttons.IndexOf((GridButton)sender);
            if (index == _value)
            {
                if (CanBeToggledOffByUser)
                {
                    Value = IndeterminateValue;
                }
                return;
            }
            Value = index;
        }

        private void updateButtons()
        {
            bool indeterminate = IsIndeterminateValue;
            for (int index = 0; index < _buttons.Count; index++)
            {
                var button = _buttons[index];
                button.IsToggled = index == _value;
                var images = indeterminate && _indeterminateImages != null ? _indeterminateImages : _images;
                button.Image = index < images.Images.Count ? images.Images[index] : null;
            }
            Invalidate();
        }
    }
}
