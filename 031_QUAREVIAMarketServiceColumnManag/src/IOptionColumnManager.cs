/*
 * Shows a dialog, attaches column windows to it and detaches them, and exposes a column metadata
 * provider.
 */
#region using

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract
{
    #region IOptionColumnManager

	public interface IOptionColumnManager
    {
        void ShowDialog();
        void AttachToDialog(IColumnWindow columnWindow);
        void DetachFromDialog(IColumnWindow columnWindow);

		IColumnMetaDataProvider ColumnMetaDataProvider { get; }
    }

	#endregion
}
