using System;

namespace QUAREVIA.Market.UI.SymbolGroupTS.Controls
{
	/// <summary>
	/// Trade Information
	/// </summary>
	public struct TradeInfo
	{
		/// <summary>
		/// As a struct, a TradeInfo is copied on assignment, so changing a copy leaves the stored
		/// record unchanged; default has null strings, DateTime.MinValue and TradeSide.Unknown.
		/// </summary>
		private string _contract;
		private string _displayPrice;
		/// <summary>
		/// Time is stored as given, with no kind or time zone conversion here.
		/// </summary>
		private DateTime _time;
		private TradeSide _side;

        /// <summary>
        /// Trade's ROC Symbol
        /// </summary>
        public string Contract
        {
            get { return _contract; }
            set { _contract = value; }
        }

        /// <summary>
        /// Trade's Display Price
        /// </summary>
        public string DisplayPrice
        {
            get { return _displayPrice; }
            set { _displayPrice = value; }
        }

        /// <summary>
        /// Trade's Display Volume - set empty string if volume is unknown
        /// </summary>
        public string DisplayVolume { get; set; }

        /// <summary>
        /// Trade's Time
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// Aggressor Side for the trade
        /// </summary>
        public TradeSide Side
        {
            get { return _side; }
            set { _side = value; }
        }
	}
}
