namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor
{
    /// <summary>
    /// A store for the trading preferences.
    /// </summary>
    public sealed class TradingPreferences
    {
        /// <summary>
        /// Read-only after construction, so a new instance is needed to change any setting. The
        /// four flags are independent, and no combination is rejected.
        /// </summary>
        public TradingPreferences(bool isFastClickEnabled, bool isMiddleClickEnabled, 
            bool isSweepModeEnabled, bool toRequestImpliedVolume)
        {
            IsFastClickEnabled = isFastClickEnabled;
            IsMiddleClickEnabled = isMiddleClickEnabled;
            IsSweepModeEnabled = isSweepModeEnabled;
            ToRequestImpliedVolume = toRequestImpliedVolume;
        }

        public bool IsFastClickEnabled { get; private set; }
        public bool IsMiddleClickEnabled { get; private set; }
        public bool IsSweepModeEnabled { get; private set; }

        /// <summary>
        /// Determines whether to request implied volume. This preference setting is specific for client applications.
        /// </summary>
        public bool ToRequestImpliedVolume { get; private set; }
    }
}
