using System;
using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering;
using QUAREVIA.News.System.SplashScreen.UI.ControlsContract;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents
{
    /// <summary>
    /// Manages a headlines displaying.
    /// </summary>
    internal class HeadlinePane: IVisualComponent
    {
        /// <summary>
        /// The underlying <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.Renderer.VisualHeadlineMeasurer"/> to measure 
        /// the set of <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/> to display.
        /// </summary>
        private readonly VisualHeadlineMeasurer _measurer;

        /// <summary>
        /// The underlying <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.Renderer.RendererManager"/> to render
        /// the set of <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/> with actual state.
        /// </summary>
        private readonly RendererManager _renderer;

        /// <summary>
        /// The underlying collection of <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/>.
        /// </summary>
        private IList<MeasuredHeadline> _visualHeadlines;

        /// <summary>
        /// The bounds for collection of <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/>.
        /// </summary>
        private RectangleF _headlinesArea;

        /// <summary>
        /// Starts false, so a container skips this pane until Visible is set.
        /// </summary>
        private bool _visible;

        /// <summary>
        /// Occurs when <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.Renderer.RendererManager"/> court this component
        /// to be rendered.
        /// </summary>
        public event EventHandler InvalidationNeeded
        {
            // Subscribing here goes to the manager, so invalidation requests come straight from
            // the renderer states.
            add => _renderer.InvalidationNeeded += value;
            remove => _renderer.InvalidationNeeded -= value;
        }

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Component.HeadlinePane"/>.
        /// </summary>
        /// <param name="bounds">The bounds for collection of <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/>.</param>
        public HeadlinePane(RectangleF bounds)
        {
            _visualHeadlines = new List<MeasuredHeadline>();
            _measurer = new VisualHeadlineMeasurer();
            // The manager starts idle with an empty list, so nothing is drawn until SetHeadlines.
            _renderer = new RendererManager(_visualHeadlines);

            _headlinesArea = bounds;
        }

        /// <summary>
        /// Gets the quantity of headlines.
        /// </summary>
        public UInt16 MaxNumOfHeadlines => _measurer.GetMaxNumOfHeadlines(_headlinesArea.Height);

        /// <summary>
        /// Sets the headlines.
        /// </summary>
        /// <param name="visualHeadlines">The new headlines.</param>
        public void SetHeadlines(IEnumerable<IVisualHeadline> visualHeadlines)
        {
            Guard.ArgumentNotNull(visualHeadlines, nameof(visualHeadlines));

            // Headlines that don't fit the area are dropped here. Passing more than
            // MaxNumOfHeadlines is harmless.
            _visualHeadlines = _measurer.Measure(_headlinesArea, visualHeadlines);

            // If the manager is still animating, the measured list is stored in this pane but is
            // never drawn.
            _renderer.ChangeHeadlines(_visualHeadlines);
        }

        /// <summary>
        /// Renders the visual component.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw it.</param>
        public void Draw(Graphics g)
        {
            // Only the manager's current renderer draws, so _visualHeadlines in this pane has no
            // effect on what is shown.
            _renderer.Render(g);
        }

        public bool Visible
        {
            get => _visible;
            set => _visible = value;
        }
    }
}
