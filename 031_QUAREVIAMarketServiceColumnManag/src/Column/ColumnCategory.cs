/*
 * Holds a column category: a type, a priority and a name, all fixed at construction because every
 * setter is private.
 */
#region using

using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	#region ColumnCategory

	public sealed class ColumnCategory
	{
		#region Public members

		public ColumnCategory(ColumnCategoryType categoryType, int priority, string name)
		{
			CategoryType = categoryType;
			Priority = priority;
			// The name is rejected when null or empty, while priority and type accept any value.
			Name = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(name, "name");
		}

		public ColumnCategoryType CategoryType { get; private set; }
		public int Priority { get; private set; }
		public string Name { get; private set; }

		public override string ToString()
		{
			// Priority 3, OrderCategory and the name "Orders" give "3 OrderCategory Orders".
			return string.Format("{0} {1} {2}", Priority, CategoryType, Name);
		}

		#endregion
	}

	#endregion
}
