using System.Drawing;

using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents
{
    /// <summary>
    /// A <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.Component.IVisualComponent"/> to display not-scaled images.
    /// </summary>
    internal sealed class Image: IVisualComponent
    {
        /// <summary>
        /// The bounds for image.
        /// </summary>
        private Rectangle _bounds;

        /// <summary>
        /// The image.
        /// </summary>
        private global::System.Drawing.Image _image;

        /// <summary>
        /// Gets or sets the location of the component.
        /// </summary>
        public Point Location
        {
            get => _bounds.Location;
            // Only the location changes. The size stays fixed, so the image is always drawn at the
            // size it was given.
            set => _bounds.Location = value;
        }

        /// <summary>
        /// Gets the total size of the image.
        /// </summary>
        public Size Size => _bounds.Size;

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Component.Image"/>.
        /// </summary>
        /// <param name="image">The image to draw.</param>
        /// <param name="bounds">The bounds for the image.</param>
        public Image(global::System.Drawing.Image image, Rectangle bounds)
        {
            _image = Guard.ArgumentNotNull(image, nameof(image));
            _bounds = bounds;
        }

        /// <summary>
        /// Renders the visual component.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw it.</param>
        public void Draw(Graphics g)
        {
            // The image is stretched to fit the bounds rectangle. It is shown unscaled only when
            // the bounds match the image size.
            g.DrawImage(_image, _bounds);
        }

        /// <summary>
        /// Always visible, so a container always draws it.
        /// </summary>
        public bool Visible => true;
    }
}
