using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	/// <summary>
	/// Orders prices by their position on the ladder, not by numeric value. On a reversed ladder a
	/// higher price can therefore compare as lower. Use this instead of comparing the doubles
	/// directly whenever screen order matters.
	/// </summary>
	public interface IPriceComparator
	{
		/// <summary>
		/// Compares real proposed prices on the ladder with distance 
		/// observing the ladder sorting direction (increasing by distance)
		/// </summary>
		/// <param name="price1"> first price </param>
		/// <param name="price2"> second price </param>
		/// <returns> -1, 0 or 1 </returns>
		int CompareOnLadder(double price1, double price2);

		/// <summary>
		/// Compares real proposed prices on the split ladder with distance in both directions 
		/// observing the ladder sorting direction (increasing by distance)
		/// </summary>
		/// <param name="price1"> first price </param>
		/// <param name="price2"> second price </param>
		/// <param name="priceType"> priceType for which to compare prices</param>
		/// <returns> -1, 0 or 1 </returns>
		int CompareOnSplitLadder(double price1, double price2, PriceType priceType);

		/// <summary>
		/// if the distance and price correspond to each other return false otherwise return either true or false
		/// </summary>
		/// <returns> false or true </returns>
		bool IsReversedLadder();

		/// <summary>
		/// Checks if price is increased with distance (corresponding the ladder sorting direction)
		/// Returns correct value if it is not split ladder
		/// </summary>
		/// <param name="priceType"> priceType for check </param>
		/// <returns> true if corresponds the ladder sorting direction and false otherwise </returns>
		bool IsPriceIncreasedWithDistance(PriceType priceType);
	} // interface IPriceComparator
} // namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
