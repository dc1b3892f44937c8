/*
 * Extends cell storage for the table view with contract filtering per commodity key, and with row
 * and column headers and removal. It also adds axis swap and diagonal options and a lookup from an
 * axis position to a commodity and month.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Controls.ToolTipController;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView
{
	public interface ITableStorage : ICellStorage
	{
		void ApplyContractsFilter(IDictionary<string, IList<int>> selectedContractIndices);

		IDictionary<string, int> GetContractFilterLimits();

		HeaderText GetColumnHeader(int column);
		HeaderText GetRowHeader(int row);

		void RemoveColumn(int column);
		bool CanRemoveColumn { get; }

		void RemoveRow(int row);
		bool CanRemoveRow { get; }

		bool IsSwapped { set; get; }
		bool AreOutrightsDiagonal { set; get; }
		int NumberOfVisibleOutrights { set; get; }
		bool IsIntraCommodityStorage { get; }

		/// <summary>
		/// Returns a bool alongside two out values, so callers check it before using commodity and
		/// monthIndex.
		/// </summary>
		bool GetAxisMonth(bool isHorizontalAxis, int columnRowIndex, out string commodity, out int monthIndex);
	}
}
