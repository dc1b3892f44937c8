/*
 * Holds the search text and the category list that a column search works with.
 */
#region using

using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	#region ColumnFilter

	public sealed class ColumnFilter
	{
		#region Public members

		/// <summary>
		/// Both arguments must be non-null, but an empty search text or an empty category list is
		/// accepted.
		/// </summary>
		public ColumnFilter(string searchText, IList<ColumnCategory> categories)
		{
			SearchText = QUAREVIAUtils.EnsureArgumentNotNull(searchText, "searchText");
			Categories = QUAREVIAUtils.EnsureArgumentNotNull(categories, "categories");
		}

		public string SearchText { get; private set; }
		public IList<ColumnCategory> Categories { get; private set; }

		#endregion
	}

	#endregion
}
