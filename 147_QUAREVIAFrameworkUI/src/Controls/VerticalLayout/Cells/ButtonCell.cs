using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// A cell holding one image button (e.g. a cross that removes the row). The first image of the
    /// list is shown. The cell has no value.
    /// </summary>
    public class ButtonCell : Cell
    {
        private readonly GridButton _button;

        /// <summary>Creates the cell with the first image of <paramref name="imageList"/>.</summary>
        public ButtonCell(ImageList imageList)
        {
            imageList.VerifyArgumentNotNull(nameof(imageList));
            _button = new GridButton(this, imageList.Images.Count > 0 ? imageList.Images[0] : null);
            _button.Click += onButtonClick;
            ContentAlignment = ContentAlignment.MiddleCenter;
        }

        /// <summary>Raised when the button is clicked.</summary>
        public event EventHandler ButtonClicked;

        /// <summary>Always null; a button cell holds no value.</summary>
        public override object Value
        {
            get { return null; }
            set { }
        }

        internal override void CollectButtons(List<GridButton> buttons)
        {
            var bounds = ContentBounds;
            var image = _button.Image;
            int width = Math.Min(bounds.Width - 1, (image != null ? image.Width : bounds.Height) + 4);
            int height = Math.Min(bounds.Height - 1, (image != null ? image.Height : bounds.Height) + 4);
            _button.ContentBounds = new Rectangle(
                bounds.X + (bounds.Width - 1 - width) / 2,
                bounds.Y + (bounds.Height - 1 - height) / 2,
                Math.Max(0, width),
                Math.Max(0, height));
            buttons.Add(_button);
        }

        private void onButtonClick(object sender, EventArgs e)
        {
            ButtonClicked.InvokeEventHandler(this, EventArgs.Empty);
        }
    }
}
