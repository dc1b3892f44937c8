using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererStates;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.Renderers
{
    /// <summary>
    /// The <see cref="System.SplashScreen.UI.Controls.Renderer.AbstractRenderer"/> to render <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>s
    /// for common state.
    /// </summary>
    internal sealed class CommonRenderer : AbstractRenderer
    {
        /// <summary>
        /// The underlying <see cref="System.SplashScreen.UI.Controls.Renderer.RendererCommonState"/>.
        /// </summary>
        private RendererCommonState _state;

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Renderer.CommonRenderer"/>.
        /// </summary>
        /// <param name="visualHeadlines">The collection of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/> to render.</param>
        /// <param name="state">The underlying <see cref="System.SplashScreen.UI.Controls.Renderer.RendererCommonState"/>.</param>
        public CommonRenderer(IEnumerable<MeasuredHeadline> visualHeadlines, RendererCommonState state)
            : base(visualHeadlines)
        {
            // The common state has no values that change how headlines are drawn. Every headline
            // is drawn fully opaque.
            _state = Guard.ArgumentNotNull(state, nameof(state));
        }

        /// <summary>
        /// Renders a collection of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>.
        /// </summary>
        /// <param name="graphics">The graphics to render.</param>
        public override void Render(Graphics graphics)
        {
            Guard.ArgumentNotNull(graphics, nameof(graphics));

            foreach (var headline in VisualHeadlines)
            {
                // These are the shared brushes from Preferences. Here they are only used, and
                // never changed.
                RenderVisualHeadline(graphics, headline, Preferences.TIME_BRUSH, Preferences.HEADLINE_BRUSH);
            }
        }
    }
}
