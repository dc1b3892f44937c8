/*
 * Carries the new and previous focused row and column indices as public mutable fields. The class
 * is not sealed, and the constructor copies the values without range checks, so negative indices
 * pass through.
 */
using System;

namespace QUAREVIA.Options.OptionWindow.UI.Contract
{
	public class FocusedCellChangedEventArgs : EventArgs
	{
		public int FocusedRowIndex;
		public int FocusedColumnIndex;
		public int PreviousFocusedRowIndex;
		public int PreviousFocusedColumnIndex;

		public FocusedCellChangedEventArgs(int focusedRowIndex, int focusedColumnIndex, int previousFocusedRowIndex, int previousFocusedColumnIndex)
		{
			FocusedRowIndex = focusedRowIndex;
			FocusedColumnIndex = focusedColumnIndex;
			PreviousFocusedRowIndex = previousFocusedRowIndex;
			PreviousFocusedColumnIndex = previousFocusedColumnIndex;
		}
	}
}
