using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererStates
{
    /// <summary>
    /// The state to control alpha value of <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>s 
    /// to display them fade in always on top.
    /// </summary>
    internal sealed class RendererFadeInState : RendererAbstractState
    {
        /// <summary>
        /// The speed of changing alpha values.
        /// </summary>
        private readonly int _fadeRate;

        /// <summary>
        /// The number of headlines.
        /// </summary>
        private readonly int _headlinesQuantity;

        /// <summary>
        /// The current number of transparent headlines.
        /// </summary>
        private int _numberOfNonTrasparentHeadlines;
        
        /// <summary>
        /// The current alpha value of transparent headline which is under consideration.
        /// </summary>
        private byte _alpha;

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Renderer.RendererFadeInState"/>.
        /// </summary>
        /// <param name="headlinesQuantity">The number of headlines.</param>
        /// <param name="updateInterval">The update interval to use in <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.StateTimer"/>.</param>
        /// <param name="fadeRate">The fade rate.</param>
        public RendererFadeInState(int headlinesQuantity, int updateInterval, int fadeRate)
            : base(updateInterval)
        {
            _fadeRate = fadeRate;
            _headlinesQuantity = headlinesQuantity;
            _alpha = 0;
            _numberOfNonTrasparentHeadlines = 0;
        }

        /// <summary>
        /// Gets a kind of the state. Must be unique to <see cref="System.SplashScreen.UI.Controls.Renderer.StateEnum"/> enumeration.
        /// </summary>
        public override StateEnum Kind
        {
            get { return StateEnum.FadeIn; }
        }

        /// <summary>
        /// Gets an alpha value with respect to the <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/> index.
        /// </summary>
        /// <param name="headlineIndex">The <see cref="System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/> index.</param>
        /// <returns></returns>
        public byte GetAlpha(int headlineIndex)
        {
            if (headlineIndex < _numberOfNonTrasparentHeadlines)
            {
                return 255;
            }

            if (headlineIndex == _numberOfNonTrasparentHeadlines)
            {
                return _alpha;
            }

            return 0;
        }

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
            // alpha = FADE_RATE * n, where n = [milliseconds/UPDATE_INTERVAL]
            // here [...] means round to down
            // Thus, by intervals all alpha values can be covered
            return _fadeRate * (milliseconds / UpdateInterval);
        }

        /// <summary>
        /// Checks if we should stop state and wait for OnTime event.
        /// </summary>
        /// <param name="basicValue">The basic value to check against.</param>
        /// <returns>True if state should wait for the next OnTime event, false otherwise.</returns>
        private bool shouldStateBeConstant(int basicValue)
        {
            // The value stays the same between ticks that fall in the same interval bucket.
            // Skipping it avoids raising Changed again for an unchanged alpha.
            return basicValue == (_alpha + 255 * _numberOfNonTrasparentHeadlines);
        }

        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="basicValue">The basic value to change state.</param>
        private void changeState(int basicValue)
        {
            // The basic value is split into fully shown headlines and the remainder. For example,
            // with a rate of 50, 300 gives 1 headline shown and alpha 45 on the next one. Once
            // every headline is covered, alpha is forced to 255 and the state finishes.
            if (basicValue / 255 >= _headlinesQuantity)
            {
                // With zero headlines, the first tick to get past shouldStateBeConstant finishes
                // the state at once.
                _numberOfNonTrasparentHeadlines = _headlinesQuantity;
                _alpha = 255;
                OnFinished();
            }
            else
            {
                _numberOfNonTrasparentHeadlines = basicValue / 255;
                // The remainder is taken modulo 255, so the next headline's alpha starts from what
                // is left over and not from 0.
                _alpha = (byte)(basicValue % 255);
                OnChanged();
            }
        }
    }
}
