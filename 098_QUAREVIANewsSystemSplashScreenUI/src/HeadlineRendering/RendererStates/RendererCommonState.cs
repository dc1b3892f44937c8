namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererStates
{
    /// <summary>
    /// The default state for Renderer. When triggered 
    /// Finished event, updates some state in <see cref="System.SplashScreen.UI.Controls.Renderer.RendererManager"/>.
    /// </summary>
    internal class RendererCommonState : RendererAbstractState
    {
        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Renderer.RendererCommonState"/>.
        /// </summary>
        /// <param name="updateInterval">The update interval.</param>
        public RendererCommonState(int updateInterval)
            : base(updateInterval)
        {
        }

        /// <summary>
        /// Gets a kind of the state. Must be unique to <see cref="System.SplashScreen.UI.Controls.Renderer.StateEnum"/> enumeration.
        /// </summary>
        public override StateEnum Kind
        {
            // The manager tells the three common states apart only by their UpdateInterval, not by
            // their kind.
            get { return StateEnum.Common; }
        }

        /// <summary>
        /// Updates the current state.
        /// </summary>
        /// <param name="milliseconds">The current integer that continuously increases since last start.</param>
        public override void Update(int milliseconds)
        {
            // Finishes on the first timer tick. With interval 500 this gives a pause of about half
            // a second. With -1 no tick arrives, so it never finishes.
            if (!_isFinished)
            {
                OnFinished();
            }
        }
    }
}
