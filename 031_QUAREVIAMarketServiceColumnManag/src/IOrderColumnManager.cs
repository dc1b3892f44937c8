/*
 * The same dialog and window attach and detach pattern, but it exposes order entity metadata in
 * place of column metadata.
 */
#region using

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract
{
	#region IOrderColumnManager

	public interface IOrderColumnManager
	{
		IOrderEntityMetadataProvider OrderEntityMetadataProvider { get; }

		void ShowDialog();
		void AttachToDialog(IColumnWindow columnWindow);
		void DetachFromDialog(IColumnWindow columnWindow);
	}

	#endregion
}
