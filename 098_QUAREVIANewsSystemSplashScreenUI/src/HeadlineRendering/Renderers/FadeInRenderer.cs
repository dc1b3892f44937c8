using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererStates;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.Renderers
{
    /// <summary>
    /// The <see cref="System.SplashScreen.UI.Controls.Renderer.AbstractRenderer"/> to render <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>s
    /// for fade in state.
    /// </summary>
    internal sealed class FadeInRenderer : AbstractRenderer
    {
        /// <summary>
        /// The underlying <see cref="System.SplashScreen.UI.Controls.Renderer.RendererFadeInState"/>.
        /// </summary>
        private readonly RendererFadeInState _state;

        /// <summary>
        /// The underlying <see cref="System.Drawing.SolidBrush"/> to render <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>'s time.
        /// </summary>
        private readonly SolidBrush _timeBrush;

        /// <summary>
        /// The underlying <see cref="System.Drawing.SolidBrush"/> to render <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>'s headline.
        /// </summary>
        private readonly SolidBrush _headlineBrush;

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Renderer.FadeInRenderer"/>.
        /// </summary>
        /// <param name="visualHeadlines">The <see cref="System.SplashScreen.UI.Controls.Renderer.RendererFadeInState"/>.</param>
        /// <param name="state">The underlying <see cref="System.SplashScreen.UI.Controls.Renderer.RendererFadeInState"/>.</param>
        public FadeInRenderer(IEnumerable<MeasuredHeadline> visualHeadlines, RendererFadeInState state)
            : base(visualHeadlines)
        {
            _state = Guard.ArgumentNotNull(state, nameof(state));

            // The brush colours are reset for each headline in Render. The starting transparent
            // colour is never drawn.
            _timeBrush = new SolidBrush(Color.Transparent);
            _headlineBrush = new SolidBrush(Color.Transparent);
        }

        /// <summary>
        /// Renders a collection of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>.
        /// </summary>
        /// <param name="graphics">The graphics to render.</param>
        public override void Render(Graphics graphics)
        {
            Guard.ArgumentNotNull(graphics, nameof(graphics));

            var index = 0;
            foreach (var headline in VisualHeadlines)
            {
                // Alpha is 255 for headlines already shown, a partial value for the one fading in,
                // and 0 for the rest.
                var alpha = _state.GetAlpha(index);
                // Once a headline has zero alpha, every later one does too. Stopping here skips
                // them, and also skips the current headline at the moment its alpha is exactly 0.
                if (alpha <= 0)
                {
                    // Do not render transparent headlines
                    break;
                }

                // Alpha replaces only the alpha of the Preferences colour and keeps its RGB. The
                // shared brushes stay unchanged.
                _timeBrush.Color = Color.FromArgb(_state.GetAlpha(index), Preferences.TIME_BRUSH.Color);
                _headlineBrush.Color = Color.FromArgb(_state.GetAlpha(index), Preferences.HEADLINE_BRUSH.Color);
                RenderVisualHeadline(graphics, headline, _timeBrush, _headlineBrush);

                index++;
            }
        }
    }
}
