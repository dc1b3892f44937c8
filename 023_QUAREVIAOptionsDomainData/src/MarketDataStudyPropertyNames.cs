#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace QUAREVIA.Options.Domain.Data
{
	#region MarketDataStudyPropertyNames

	/// <summary>
	/// String and string are the same type, so the mixed spelling has no effect. FullList holds all
	/// six names in declaration order. A new constant must also be added to FullList, or code that
	/// iterates FullList will skip it. The lookup key is the string value, not the constant's name.
	/// </summary>
	public static class MarketDataStudyPropertyNames
	{
		#region Open Interest

		/// <summary>
		/// Defines the property name for the OpenInterest property of the metadata study.
		/// </summary>
		public const string OPEN_INTEREST_PROPERTY_NAME = "OpenInterest";

		#endregion Open Interest

		#region Trading Date

		/// <summary>
		/// Defines the property name for the Trading Date property of the metadata study.
		/// </summary>
		public const String TRADING_DATE_PROPERTY_NAME = "TradingDate";

		#endregion Trading Date

		#region Actual Volume

		/// <summary>
		/// Defines the property name for the ActualVolume property of the metadata study.
		/// </summary>
		public const String ACTUAL_VOLUME_PROPERTY_NAME = "ActualVolume";

		#endregion Actual Volume
																	
		#region Tick Volume

		/// <summary>
		/// Defines the property name for the TickVolume property of the metadata study.
		/// </summary>
		public const String TICK_VOLUME_PROPERTY_NAME = "TickVolume";

		#endregion Tick Volume

		#region Best Ask Volume

		/// <summary>
		/// Defines the property name for the BestAskVolume property of the metadata study.
		/// </summary>
		public const String BEST_ASK_VOLUME_PROPERTY_NAME = "BestAskVolume";

		#endregion Best Ask Volume

		#region Best Bid Volume

		/// <summary>
		/// Defines the property name for the BestBidVolume property of the metadata study.
		/// </summary>
		public const String BEST_BID_VOLUME_PROPERTY_NAME = "BestBidVolume";

		#endregion Best Bid Volume
																	
		#region Full List

		/// <summary>
		/// Lists all the property names defined in this class.
		/// </summary>
		public static ReadOnlyCollection<string> FullList = new ReadOnlyCollection<string>(
			new string[] {
				OPEN_INTEREST_PROPERTY_NAME,
				TRADING_DATE_PROPERTY_NAME,
				ACTUAL_VOLUME_PROPERTY_NAME,
				TICK_VOLUME_PROPERTY_NAME,
				BEST_ASK_VOLUME_PROPERTY_NAME,
				BEST_BID_VOLUME_PROPERTY_NAME,
				} );

		#endregion Full List
	}

	#endregion
}
