/*
 * Defines the three outcomes of a confirm dialog and a dialog view's contract: a title, accept and
 * cancel buttons, and a close event.
 */
using System;
using QUAREVIA.Framework.UI.Controls.Button;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.ColumnPicker
{
	internal enum ConfirmDialogResult
	{
		OpenFullListConfigurator,
		OperationConfirmed,
		OperationCanceled
	}

	internal interface IDialogView
	{
		event EventHandler CloseDialog;
		string Title { get; }
		Button AcceptButton { get; }
		Button CancelButton { get; }
	}
}
