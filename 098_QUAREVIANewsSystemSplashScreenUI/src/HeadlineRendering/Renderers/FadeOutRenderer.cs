using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererStates;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.Renderers
{
    /// <summary>
    /// The <see cref="System.SplashScreen.UI.Controls.Renderer.AbstractRenderer"/> to render <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>s
    /// for fade out state.
    /// </summary>
    internal sealed class FadeOutRenderer : AbstractRenderer
    {
        /// <summary>
        /// The underlying <see cref="System.SplashScreen.UI.Controls.Renderer.RendererFadeOutState"/>.
        /// </summary>
        private readonly RendererFadeOutState _state;

        /// <summary>
        /// The underlying <see cref="System.Drawing.SolidBrush"/> to render <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>'s time.
        /// </summary>
        private readonly SolidBrush _timeBrush;

        /// <summary>
        /// The underlying <see cref="System.Drawing.SolidBrush"/> to render <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>'s headline.
        /// </summary>
        private readonly SolidBrush _headlineBrush;

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Renderer.FadeOutRenderer"/>.
        /// </summary>
        /// <param name="visualHeadlines">The collection of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/> to render.</param>
        /// <param name="state">The <see cref="System.SplashScreen.UI.Controls.Renderer.RendererFadeOutState"/>.</param>
        public FadeOutRenderer(IEnumerable<MeasuredHeadline> visualHeadlines, RendererFadeOutState state)
            : base(visualHeadlines)
        {
            // Fade-out starts at alpha 255, so the first frame matches the opaque common
            // rendering.
            _state = Guard.ArgumentNotNull(state, nameof(state));

            _timeBrush = new SolidBrush(Color.FromArgb(_state.Alpha, Preferences.TIME_BRUSH.Color));
            _headlineBrush = new SolidBrush(Color.FromArgb(_state.Alpha, Preferences.HEADLINE_BRUSH.Color));
        }

        /// <summary>
        /// Renders a collection of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>.
        /// </summary>
        /// <param name="graphics">The graphics to render.</param>
        public override void Render(Graphics graphics)
        {
            Guard.ArgumentNotNull(graphics, nameof(graphics));

            // The alpha is read again on each render, since the state changes it between repaints.
            // One alpha applies to all headlines.
            _timeBrush.Color = Color.FromArgb(_state.Alpha, Preferences.TIME_BRUSH.Color);
            _headlineBrush.Color = Color.FromArgb(_state.Alpha, Preferences.HEADLINE_BRUSH.Color);
            foreach (var headline in VisualHeadlines)
            {
                RenderVisualHeadline(graphics, headline, _timeBrush, _headlineBrush);
            }
        }
    }
}
