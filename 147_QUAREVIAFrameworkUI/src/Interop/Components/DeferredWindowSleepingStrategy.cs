namespace QUAREVIA.Framework.Interop.Components
{
    /// <summary>
    /// Sleeping of a tab that is a <see cref="DeferredWindowAx"/>: it releases and recreates the
    /// tab's content.
    /// </summary>
    internal sealed class DeferredWindowSleepingStrategy : ITabViewSleepingStrategy
    {
        private readonly DeferredWindowAx _window;

        public DeferredWindowSleepingStrategy(DeferredWindowAx window)
        {
            _window = window;
        }

        public bool Sleep()
        {
            return _window.EnterSleepingState();
        }

        public bool WakeUp()
        {
            return _window.LeaveSleepingState();
        }
    }
}
