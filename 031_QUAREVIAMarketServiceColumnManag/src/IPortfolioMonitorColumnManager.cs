/*
 * Adds template saving to the dialog and the attach and detach pattern: CanSaveToTemplate checks a
 * set of columns, and ShowSaveToTemplateDialog opens over a Windows Forms owner for a given
 * storage.
 */
#region using

using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract
{
    #region IPortfolioMonitorColumnManager

	public interface IPortfolioMonitorColumnManager
    {
        void ShowDialog();
        void ShowSaveToTemplateDialog(IWin32Window owner, IColumnStorage columnStorage);
        bool CanSaveToTemplate(IEnumerable<ColumnData> columns);
        void AttachToDialog(IColumnWindow columnWindow);
        void DetachFromDialog(IColumnWindow columnWindow);

		IColumnMetaDataProvider ColumnMetaDataProvider { get; }
    }

	#endregion
}
