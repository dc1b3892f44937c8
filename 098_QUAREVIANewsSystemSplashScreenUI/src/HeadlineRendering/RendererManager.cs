using System;
using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.Renderers;
using QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererStates;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering
{
    /// <summary>
    /// Manages renderer depending on current state.
    /// </summary>
    internal sealed class RendererManager
    {
        /// <summary>
        /// The rate by which alpha value will be decreased or increased.
        /// </summary>
        private const int FADE_RATE = 50;

        /// <summary>
        /// The time in milliseconds to increase alpha value on <see cref="FADE_RATE"/>.
        /// </summary>
        private const int FADEIN_UPDATE_INTERVAL = 50;

        /// <summary>
        /// The time in milliseconds to decrease alpha value on <see cref="FADE_RATE"/>.
        /// </summary>
        private const int FADEOUT_UPDATE_INTERVAL = 60;

        /// <summary>
        /// The time in milliseconds to change a state using OnTime delegates.
        /// </summary>
        private const int COMMON_UPDATE_INTERVAL = 500;

        /// <summary>
        /// The time in milliseconds to not use OnTime delegates.
        /// </summary>
        private const int COMMON_INFINITE_UPDATE_INTERVAL = -1;

        /// <summary>
        /// Always paired with _currentState. Both are swapped together in changeContext.
        /// </summary>
        private AbstractRenderer _currentRenderer;

        private RendererAbstractState _currentState;

        private readonly StateTimer _timer;

        /// <summary>
        /// The list drawn by fade-in and by the final common state. ChangeHeadlines replaces it
        /// only after the fade-out renderer has captured the old list.
        /// </summary>
        private IList<MeasuredHeadline> _visualHeadlines;

        /// <summary>
        /// Occurs when <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererManager"/> wants to 
        /// invalidate its parent control.
        /// </summary>
        public event EventHandler InvalidationNeeded;

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Renderer.RendererManager"/>.
        /// </summary>
        /// <param name="visualHeadlines">The headlines to render.</param>
        public RendererManager(IList<MeasuredHeadline> visualHeadlines)
        {
            _visualHeadlines = Guard.ArgumentNotNull(visualHeadlines, nameof(visualHeadlines));

            _timer = new StateTimer();
            _timer.OnTime += timer_OnTime;

            // Start rendering with common state by displaying whose headlines
            _currentState = new RendererCommonState(COMMON_INFINITE_UPDATE_INTERVAL);
            // The idle state has an infinite interval, so StateTimer never starts and nothing
            // changes until ChangeHeadlines. No handlers are attached to this first state.
            _currentRenderer = new CommonRenderer(_visualHeadlines, (RendererCommonState)_currentState);
        }

        /// <summary>
        /// Renders the current state.
        /// </summary>
        /// <param name="graphics">The graphics to render.</param>
        public void Render(Graphics graphics)
        {
            Guard.ArgumentNotNull(graphics, nameof(graphics));

            _currentRenderer.Render(graphics);
        }

        /// <summary>
        /// Changes headlines to new ones and updates the state according to it.
        /// </summary>
        /// <param name="newVisualHeadlines">The new headlines.</param>
        public void ChangeHeadlines(IList<MeasuredHeadline> newVisualHeadlines)
        {
            Guard.ArgumentNotNull(newVisualHeadlines, nameof(newVisualHeadlines));

            // New headlines are taken only in the idle common state. A call made during fade-out,
            // during the empty pause or during fade-in is logged and ignored, and the new
            // headlines are lost.
            if (_currentState.Kind != StateEnum.Common || _currentState.UpdateInterval != COMMON_INFINITE_UPDATE_INTERVAL)
            {
                Log.Error(
                    $"[{GetType().Name}]: ChangeHeadlines was called before previous headlines were completely rendered");
                return;
            }

            // NOTE: Transaction, which transits states from Common to FadeOut, then from FadeOut to Common, then
            // from Common to FadeIn and from FadeIn to Common, is executing automatically inside RendererManager when 
            // state finished itself, so in order to change headlines, what means apply headlines, transact from
            // Common to FadeOut state, render current state with fade out behavior and then apply new headlines.
            RendererAbstractState state = new RendererFadeOutState(FADEOUT_UPDATE_INTERVAL, FADE_RATE);
            AbstractRenderer renderer = new FadeOutRenderer(_visualHeadlines, (RendererFadeOutState)state);
            // The fade-out renderer is built with the old list before the field below is replaced.
            // Swapping these two steps would fade out the new headlines instead.
            changeContext(state, renderer);

            _visualHeadlines = newVisualHeadlines;
        }

        /// <summary>
        /// Handler for OnTime events.
        /// </summary>
        /// <param name="milliseconds">The current integer that continuously increases since last start.</param>
        private void timer_OnTime(int milliseconds)
        {
            // Runs on the Windows Forms timer tick, so state updates and finish handlers run on
            // the UI thread.
            _currentState.Update(milliseconds);
        }

        /// <summary>
        /// Changes the current state when it triggers changed event.
        /// </summary>
        /// <param name="sender">The state.</param>
        /// <param name="e">The arguments for event.</param>
        private void currentState_OnChanged(object sender, EventArgs e)
        {
            onNeedInvalidate();
        }

        /// <summary>
        /// Changes the current state when it triggers finished event.
        /// </summary>
        /// <param name="sender">The state.</param>
        /// <param name="e">The arguments for event.</param>
        private void currentState_OnFinished(object sender, EventArgs e)
        {
            onNeedInvalidate();

            // The cycle is: idle → fade out → empty pause of one common interval → fade in one
            // headline at a time → idle.
            switch (_currentState.Kind)
            {
                case StateEnum.FadeOut:
                    // After fadeOut state always comes a transition state
                    RendererAbstractState state = new RendererCommonState(COMMON_UPDATE_INTERVAL);
                    // The pause draws an empty list, so nothing is shown between the fade-out and
                    // the fade-in.
                    AbstractRenderer renderer = new CommonRenderer(new List<MeasuredHeadline>(), (RendererCommonState)state);
                    changeContext(state, renderer);
                    break;
                case StateEnum.FadeIn:
                    // After fadeIn state always comes a basic state
                    state = new RendererCommonState(COMMON_INFINITE_UPDATE_INTERVAL);
                    renderer = new CommonRenderer(_visualHeadlines, (RendererCommonState)state);
                    changeContext(state, renderer);
                    break;
                case StateEnum.Common:
                    // After transition state always comes a fadeIn state
                    state = new RendererFadeInState(_visualHeadlines.Count, FADEIN_UPDATE_INTERVAL, FADE_RATE);
                    renderer = new FadeInRenderer(_visualHeadlines, (RendererFadeInState)state);
                    changeContext(state, renderer);
                    break;
                default:
                    var message = $"[RendererManager]: Unexpected state {_currentState}";
                    Log.Error(message);
                    // Only the three known kinds reach the switch. Any other kind stops the cycle
                    // with an exception.
                    throw new InvalidOperationException(message);
            }

            onNeedInvalidate();
        }

        /// <summary>
        /// Transits to a new state using new renderer. Stops current state, changes it with a new state and references
        /// to the event handlers from the new one, replaces <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering.RendererManager"/>'s 
        /// renderer with <see cref="newRenderer"/> renderer and then starts a new state.
        /// </summary>
        /// <param name="newState">The state to transit to.</param>
        /// <param name="newRenderer">The renderer associated with new state.</param>
        private void changeContext(RendererAbstractState newState, AbstractRenderer newRenderer)
        {
            // The old state is stopped and unhooked before the swap. Otherwise a late tick or
            // event from it could drive the new context.
            _timer.Stop();

            _currentState.Finished -= currentState_OnFinished;
            _currentState.Changed -= currentState_OnChanged;

            _currentState = newState;
            _currentRenderer = newRenderer;

            _currentState.Finished += currentState_OnFinished;
            _currentState.Changed += currentState_OnChanged;

            // The timer restarts, and its time counts from zero again for each new state. An
            // interval of -1 leaves it stopped.
            _timer.Start(_currentState.UpdateInterval);
        }

        /// <summary>
        /// Calls the InvalidationNeeded event if anybody is listening.
        /// </summary>
        private void onNeedInvalidate()
        {
            InvalidationNeeded?.Invoke(this, EventArgs.Empty);
        }
    }
}
