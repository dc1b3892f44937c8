/*
 * Kinds of column category; only the first two have explicit values, and the rest continue from 2
 * up to 6.
 */
namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	public enum ColumnCategoryType
	{
		DataLabelCategory = 0,
		DataLabelSubCategory = 1, // category group
		TradingColumnsCategory,
		OrderCategory,
		OrderTransactionCostCategory,
		OrderTransactionCostMetricCategory, // category group
		AllCategories
	}
}
