/*
 * Extends cell storage for the pyramid view with contract and strategy filters, which can be
 * applied together or one at a time, plus strategy and item-count lookups for each column.
 */
using System.Collections.Generic;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.PyramidView
{
	public interface IPyramidStorage : ICellStorage
	{
		IList<int> DisplayedContractIndices { get; }
		IList<SpreadStrategy> DisplayedStrategies { get; }

		void ApplyContractsAndStrategiesFilter(IList<int> selectedContractIndices, IList<SpreadStrategy> strategiesToShow);
		void ApplyStrategiesFilter(IList<SpreadStrategy> strategiesToShow);
		void ApplyContractsFilter(IList<int> selectedContractIndices);
		bool CanRemoveStrategy { get; }
		int MinimumContractsToBeDisplayed { get; }

		SpreadStrategy GetStategy(int column, int row);
		int GetColumnItemsCount(int column);
	}
}
