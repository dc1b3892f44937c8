using System.Drawing;

using QUAREVIA.News.System.SplashScreen.UI.ControlsContract;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering
{
    /// <summary>
    /// The class representing <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/> with calculated rectangles to fit 
    /// in some area at a moment.
    /// </summary>
    internal sealed class MeasuredHeadline
    {
        /// <summary>
        /// The rectangle to display a headline, what means <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline.HeadlineText"/> property.
        /// </summary>
        private RectangleF _headlineRectangle;

        /// <summary>
        /// The rectangle to display a time, what means <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline.TimeText"/> property.
        /// </summary>
        private RectangleF _timeRectangle;

        /// <summary>
        /// The underlying <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/>.
        /// </summary>
        private readonly IVisualHeadline _headline;

        /// <summary>
        /// Gets or sets a rectangle to display a time.
        /// </summary>
        public RectangleF TimeRectangle
        {
            get => _timeRectangle;
            set => _timeRectangle = value;
        }

        /// <summary>
        /// Gets or sets a rectangle to display a headline.
        /// </summary>
        public RectangleF HeadlineRectangle
        {
            get => _headlineRectangle;
            set => _headlineRectangle = value;
        }

        /// <summary>
        /// Gets the underlying <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/>.
        /// </summary>
        public IVisualHeadline Data => _headline;

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>.
        /// </summary>
        /// <param name="headline">The <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/>.</param>
        public MeasuredHeadline(IVisualHeadline headline)
        {
            _headline = Guard.ArgumentNotNull(headline, nameof(headline));
        }

        /// <summary>
        /// Gets a value indicating whether the current instance is equal to the specified <see cref="System.Object"/>. 
        /// A value after equality check will be <code>true</code> if both objects have equal rectangles and texts.
        /// </summary>
        /// <param name="obj">The object to check equality.</param>
        /// <returns>True if two objects are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // The exact type must match, so derived instances never compare equal.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            return Equals(obj as MeasuredHeadline);
        }

        /// <summary>
        /// Gets a value indicating whether the current instance is equal to the specified <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>. 
        /// A value after equality check will be <code>true</code> if both objects have equal rectangles and texts.
        /// </summary>
        /// <param name="headline">The object to check equality.</param>
        /// <returns>True if two objects are equal, false otherwise.</returns>
        public bool Equals(MeasuredHeadline headline)
        {
            if (headline == null)
            {
                return false;
            }

            if (headline._headlineRectangle != _headlineRectangle)
            {
                return false;
            }

            if (headline._timeRectangle != _timeRectangle)
            {
                return false;
            }

            // This calls the IVisualHeadline overload, which compares only the texts and not the
            // reference.
            return Equals(headline._headline);
        }

        /// <summary>
        /// Gets a value indicating whether the current instance is equal to the specified <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/>. 
        /// A value after equality check will be <code>true</code> if both have equal headline and time texts.
        /// </summary>
        /// <param name="headline">The object to check equality.</param>
        /// <returns>True if two objects are equal, false otherwise.</returns>
        public bool Equals(IVisualHeadline headline)
        {
            if (headline == null)
            {
                return false;
            }

            // Strings are compared by value here, and two null texts count as equal.
            if (headline.HeadlineText != _headline.HeadlineText)
            {
                return false;
            }

            if (headline.TimeText != _headline.TimeText)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the hash code for <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>.
        /// </summary>
        /// <returns>The hash code of the base object.</returns>
        public override int GetHashCode()
        {
            // The hash is identity-based, so two equal instances can have different hash codes.
            // Hashed collections therefore won't treat them as the same key.
            return base.GetHashCode();
        }
    }
}
