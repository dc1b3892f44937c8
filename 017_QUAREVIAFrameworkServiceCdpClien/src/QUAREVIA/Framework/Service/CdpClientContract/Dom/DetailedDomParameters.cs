namespace QUAREVIA.Framework.Service.CdpClientContract.Dom
{
	/// <summary>
	/// Depth-of-market detail level: none, actual entries only, or any.
	/// </summary>
	internal enum DetailedDomParameters
	{
		None,
		ActualOnly,
		Any,
		/// <summary>Detail with the estimated place in queue of the orders (DomDataProvider).</summary>
		NumberOfOrdersEstimatedPlaceInQueue,
		/// <summary>Detail for each price (DomDataProvider).</summary>
		ForEachPrice
	}
}
