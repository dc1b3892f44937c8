using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// The window that shows the image of a dragged cell next to the mouse: borderless, on top,
    /// never activated, so the view keeps the mouse and the keyboard.
    /// </summary>
    internal sealed class CellDragWindow : Form
    {
        private static readonly Size CursorOffset = new Size(12, 12);

        /// <summary>Creates the hidden window.</summary>
        public CellDragWindow()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            BackgroundImageLayout = ImageLayout.None;
        }

        /// <inheritdoc/>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>Shows <paramref name="image"/> with the given look; no image or an opacity of 0 hides the window.</summary>
        public void SetImage(Image image, double opacity, Color transparencyKey)
        {
            BackgroundImage = image;
            if (image != null)
            {
                ClientSize = image.Size;
            }
            Opacity = opacity;
            TransparencyKey = transparencyKey;
            if (!transparencyKey.IsEmpty)
            {
                BackColor = transparencyKey;
            }
        }

        /// <summary>Moves the window next to <paramref name="screenPoint"/> and shows it if it has something to show and <paramref name="visible"/> is true.</summary>
        public void Follow(Point screenPoint, bool visible)
        {
            Location = screenPoint + CursorOffset;
            bool show = visible && BackgroundImage != null && Opacity > 0;
            if (show && !Visible)
            {
                Show();
            }
            else if (!show && Visible)
            {
                Hide();
            }
        }
    }
}
