using System;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererStates
{
    /// <summary>
    /// Provides common triggering events functionality. Updates the state.
    /// </summary>
    internal abstract class RendererAbstractState
    {
        /// <summary>
        /// Indicates if state is finished.
        /// </summary>
        protected bool _isFinished;

        /// <summary>
        /// The update interval.
        /// </summary>
        private readonly int _updateInterval;

        /// <summary>
        /// Gets a kind of the state. Must be unique to <see cref="System.SplashScreen.UI.Controls.Renderer.StateEnum"/> enumeration.
        /// </summary>
        public abstract StateEnum Kind { get; }

        /// <summary>
        /// Updates the current state.
        /// </summary>
        /// <param name="milliseconds">The current integer that continuously increases since last start.</param>
        public abstract void Update(int milliseconds);

        /// <summary>
        /// Occurs when parameters of the state affected the view of current renderer, what means 
        /// <see cref="System.SplashScreen.UI.Controls.Renderer.RendererManager"/> need to be invalidated.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Occurs when the state is finished.
        /// </summary>
        public event EventHandler Finished;

        /// <summary>
        /// Creates a <see cref="System.SplashScreen.UI.Controls.Renderer.RendererAbstractState"/>.
        /// </summary>
        /// <param name="updateInterval">The update interval.</param>
        public RendererAbstractState(int updateInterval)
        {
            // An interval of -1 stops StateTimer from starting. Any other positive value is also
            // the divisor in the fade calculations.
            _updateInterval = updateInterval;
            _isFinished = false;
        }

        /// <summary>
        /// Gets an update interval. Besides when it equals to -1, it uses for <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.StateTimer"/>
        /// to trigger OnTime events, what notify <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererManager"/> to transit 
        /// to some states.
        /// </summary>
        public int UpdateInterval => _updateInterval;

        /// <summary>
        /// Calls the Finished event if anybody is listening.
        /// </summary>
        protected void OnFinished()
        {
            // The flag is set before subscribers run. This is because the Finished handler swaps
            // in a new state, and updates to this one must stop.
            _isFinished = true;

            onAction(Finished);
        }

        /// <summary>
        /// Calls the Changed event if anybody is listening.
        /// </summary>
        protected void OnChanged()
        {
            onAction(Changed);
        }

        /// <summary>
        /// Calls a specified event if anybody is listening.
        /// </summary>
        /// <param name="eventToRaise">The event to raise.</param>
        private void onAction(EventHandler eventToRaise)
        {
            eventToRaise?.Invoke(this, EventArgs.Empty);
        }
    }
}
