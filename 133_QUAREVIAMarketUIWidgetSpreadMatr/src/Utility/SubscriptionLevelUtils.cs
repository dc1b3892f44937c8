namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility
{
	public static class SubscriptionLevelUtils
	{
		#region Public methods.

		/// <summary>
		/// Diagnoses whether specified <paramref name="level"/> has information specified in the second parameter <paramref name="levelToCheck"/>.
		/// </summary>
		/// <param name="level">Level for checking.</param>
		/// <param name="levelToCheck">Checked filter.</param>
		/// <returns>True if subscribed, false in other cases.</returns>
		public static bool IsSubscribedToLevel(this MarketDataSubscriptionLevel level, MarketDataSubscriptionLevel levelToCheck)
		{
			// This returns true if any bit of levelToCheck is set in level, not only if all of
			// them are. A zero levelToCheck always gives false.
			return (level & levelToCheck) != 0;
		}

		/// <summary>
		/// Diagnoses whether subscription with market depth status taking place.
		/// </summary>
		/// <param name="oldFilter">Filter before modifying.</param>
		/// <param name="newFilter">Filter after modifying.</param>
		/// <param name="flag">Checked filter.</param>
		/// <returns>True if subscription taking place, false in other cases.</returns>
		public static bool IsSubscribing(MarketDataSubscriptionLevel oldFilter, MarketDataSubscriptionLevel newFilter,
			MarketDataSubscriptionLevel flag)
		{
			// This is true only when the flag bits are absent before and present after. If the
			// flag spans several bits, any overlap counts.
			return (newFilter & flag) != 0 && (oldFilter & flag) == 0;
		}

		/// <summary>
		/// Diagnoses whether unsubscription with market depth status taking place.
		/// </summary>
		/// <param name="oldFilter">Filter before modifying.</param>
		/// <param name="newFilter">Filter after modifying.</param>
		/// <param name="flag">Checked filter.</param>
		/// <returns>True if unsubscription taking place, false in other cases.</returns>
		public static bool IsUnsubscribing(MarketDataSubscriptionLevel oldFilter, MarketDataSubscriptionLevel newFilter,
			MarketDataSubscriptionLevel flag)
		{
			// This is the mirror of IsSubscribing: the flag bits were present before and are
			// absent after.
			return (oldFilter & flag) != 0 && (newFilter & flag) == 0;
		}

		#endregion
	}
}
