using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererStates
{
    /// <summary>
    /// The state to control alpha value of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>s 
    /// to display them fade out.
    /// </summary>
    internal sealed class RendererFadeOutState : RendererAbstractState
    {
        /// <summary>
        /// The speed of changing alpha values.
        /// </summary>
        private readonly int _fadeRate;

        /// <summary>
        /// The alpha value.
        /// </summary>
        private byte _alpha;

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Renderer.RendererFadeOutState"/>.
        /// </summary>
        /// <param name="updateInterval">The update interval to use in <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.StateTimer"/>.</param>
        /// <param name="fadeRate">The fade rate.</param>
        public RendererFadeOutState(int updateInterval, int fadeRate)
            : base(updateInterval)
        {
            _fadeRate = fadeRate;
            _alpha = 255;
        }

        /// <summary>
        /// Gets a kind of the state. Must be unique to <see cref="System.SplashScreen.UI.Controls.Renderer.StateEnum"/> enumeration.
        /// </summary>
        public override StateEnum Kind
        {
            get { return StateEnum.FadeOut; }
        }

        /// <summary>
        /// Gets an alpha value.
        /// </summary>
        public byte Alpha => _alpha;

        /// <summary>
        /// Calculates <code>basicValue</code> to check if state should be changed, and then changes it.
        /// </summary>
        /// <param name="milliseconds">The current integer that continuously increases since last start.</param>
        public override void Update(int milliseconds)
        {
            if (_isFinished)
            {
                return;
            }

            var basicValue = calculateBasicValue(milliseconds);

            if (shouldStateBeConstant(basicValue))
            {
                return;
            }

            changeState(basicValue);
        }

        /// <summary>
        /// Calculates the value by which it will be measured the current alpha value.
        /// </summary>
        /// <param name="milliseconds">The current integer that continuously increases since last start.</param>
        /// <returns>A value of alpha.</returns>
        private int calculateBasicValue(int milliseconds)
        {
            // alpha = 255 - FADE_RATE * n, where n = [milliseconds/UPDATE_INTERVAL]
            // here [...] means round to down
            // Thus, by intervals all alpha values can be covered
            return 255 - _fadeRate * (milliseconds / UpdateInterval);
        }

        /// <summary>
        /// Checks if we should stop state and wait for OnTime event.
        /// </summary>
        /// <param name="basicValue">The basic value to check against.</param>
        /// <returns>True if state should wait for the next OnTime event, false otherwise.</returns>
        private bool shouldStateBeConstant(int basicValue)
        {
            return basicValue == _alpha;
        }

        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="basicValue">The basic value to change state.</param>
        private void changeState(int basicValue)
        {
            // A value of zero or below clamps alpha to 0 and finishes. A zero alpha is therefore
            // only ever a finished state.
            if (basicValue > 0)
            {
                _alpha = (byte) basicValue;
                OnChanged();
            }
            else
            {
                _alpha = 0;
                OnFinished();
            }
        }
    }
}
