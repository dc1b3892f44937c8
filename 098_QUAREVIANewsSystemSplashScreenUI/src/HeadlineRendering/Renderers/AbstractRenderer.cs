using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.Renderers
{
    /// <summary>
    /// Provides common functionality for render a collection of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>.
    /// </summary>
    internal abstract class AbstractRenderer
    {
        /// <summary>
        /// The underlying collection of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/> to render.
        /// </summary>
        private readonly IEnumerable<MeasuredHeadline> _visualHeadlines;

        /// <summary>
        /// The underlying <see cref="System.Drawing.StringFormat"/> used to truncate long headlines.
        /// </summary>
        private readonly StringFormat _headlineStringFormat;

        /// <summary>
        /// Gets the underlying collection of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/> to render.
        /// </summary>
        protected IEnumerable<MeasuredHeadline> VisualHeadlines => _visualHeadlines;

        /// <summary>
        /// Renders a collection of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>.
        /// </summary>
        /// <param name="graphics">The graphics to render.</param>
        public abstract void Render(Graphics graphics);

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Renderer.AbstractRenderer"/>.
        /// </summary>
        /// <param name="visualHeadlines">The collection of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/> to render.</param>
        public AbstractRenderer(IEnumerable<MeasuredHeadline> visualHeadlines)
        {
            _visualHeadlines = Guard.ArgumentNotNull(visualHeadlines, nameof(visualHeadlines));

            _headlineStringFormat = new StringFormat();
            // The text is trimmed with an ellipsis at the character where it overflows the
            // headline rectangle. Any flags already set on the format are kept.
            _headlineStringFormat.Trimming |= StringTrimming.EllipsisCharacter;
        }

        /// <summary>
        /// Renderers a <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>.
        /// </summary>
        /// <param name="graphics">The graphics to render.</param>
        /// <param name="visualHeadline">The headline to render.</param>
        /// <param name="timeBrush">The brush to render a time.</param>
        /// <param name="headlineBrush">The brush to render a headline.</param>
        protected void RenderVisualHeadline(Graphics graphics, MeasuredHeadline visualHeadline,
            SolidBrush timeBrush, SolidBrush headlineBrush)
        {
            // The time is drawn without a format, so long time text is clipped rather than
            // ellipsized.
            graphics.DrawString(visualHeadline.Data.TimeText, Preferences.TIME_FONT, timeBrush, visualHeadline.TimeRectangle);
            // The headline rectangle is one line high, so a long headline is cut to one line with
            // an ellipsis.
            graphics.DrawString(visualHeadline.Data.HeadlineText, Preferences.HEADLINE_FONT, headlineBrush, visualHeadline.HeadlineRectangle, _headlineStringFormat);
        }
    }
}
