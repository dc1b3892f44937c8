using System;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// State of the <see cref="DirectXEngine"/>: whether Direct3D is initialized, so renderers can
    /// draw, and whether a new initialization must wait. After the engine drops its resources
    /// (a lost device, a failed initialization) it waits a while before it tries again, so that a
    /// failing device is not rebuilt on every paint; meanwhile the controls draw with GDI.
    /// </summary>
    internal sealed class EngineStateManager
    {
        /// <summary>
        /// How long initialization waits after <see cref="DelayInitialization"/>.
        /// </summary>
        private const int INITIALIZATION_DELAY_MILLISECONDS = 5000;

        private bool _isInitialized;
        private bool _isDelayed;
        private int _delayStartTicks;

        /// <summary>
        /// True when Direct3D is initialized and renderers can draw.
        /// </summary>
        public bool CanDraw
        {
            get { return _isInitialized; }
        }

        /// <summary>
        /// True while initialization waits after <see cref="DelayInitialization"/>.
        /// </summary>
        public bool IsInitializationForbidden
        {
            get
            {
                if (_isDelayed && unchecked(Environment.TickCount - _delayStartTicks) >= INITIALIZATION_DELAY_MILLISECONDS)
                {
                    _isDelayed = false;
                }
                return _isDelayed;
            }
        }

        public void SetInitializationCompletedState()
        {
            _isInitialized = true;
        }

        public void SetNotInitializedState()
        {
            _isInitialized = false;
        }

        /// <summary>
        /// Makes initialization wait, from now on, for <see cref="INITIALIZATION_DELAY_MILLISECONDS"/>.
        /// </summary>
        public void DelayInitialization()
        {
            _isDelayed = true;
            _delayStartTicks = Environment.TickCount;
        }
    }
}
