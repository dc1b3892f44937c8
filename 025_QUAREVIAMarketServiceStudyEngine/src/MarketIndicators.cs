/*
 * Abstract keyed collection whose Find returns null, rather than throwing, when no item has that
 * key.
 */
using System.Collections.ObjectModel;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
	public abstract class MarketIndicators<T> : KeyedCollection<string, T>, IMarketIndicators<T> where T : class
	{
		public T Find(string name)
		{
			if (!Contains(name))
				return null;

			return this[name];
		}
	} // end class
} // end namespace
