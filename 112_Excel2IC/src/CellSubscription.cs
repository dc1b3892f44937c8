/*
 * Tracks one cell address on a worksheet and reports that cell's value and number format to a
 * callback when they change. Setting the sheet resolves the address, then reruns the selection and
 * value checks so the callback learns the current state.
 */
namespace Excel2IC
{
	internal class CellSubscription : Subscription
	{
		private readonly string _address;

		private CellRect _rect;

		private string _value;

		private string _numberFormat;

		private bool _targetCellSelected;

		public CellSubscription(int id, IBookServiceCallback callback, string address) : base(id, callback)
		{
			this._address = address.ToUpper();
		}

		public override string ToString()
		{
			return this._address;
		}

		public override void OnSheetChanged(Microsoft.Office.Interop.Excel.Worksheet sheet)
		{
			try
			{
				base.OnSheetChanged(sheet);
				// Later reads use only the top-left cell of the resolved range.
				this._rect = ((sheet == null) ? null : new CellRect(sheet.Range[_address, System.Type.Missing]));
			}
			catch (System.Exception)
			{
				throw new System.ApplicationException("Can't find \"" + this._address + "\" cell");
			}
			// Forcing the flag lets the next check report the format even when the cell is not
			// selected.
			this._targetCellSelected = true;
			this.OnSelectionChanged((sheet == null) ? null : new CellRect(sheet.Application.Selection));
			this.OnCellsUpdated(null);
		}

		public override void OnSelectionChanged(CellRect rect)
		{
			dynamic numberFormat = (_rect == null) ? null : Sheet.Cells[_rect.Top, _rect.Left].NumberFormat;
			// The format is checked only if the tracked cell was selected at the previous check,
			// so format edits surface on the following selection change.
			if (this._targetCellSelected && this._rect != null && this._numberFormat != numberFormat)
			{
				this._numberFormat = (numberFormat as string);
				base.Callback.OnValueFormatChanged(this.Id, new ValueFormat[]
				{
					base.parseNumberFormat(this._numberFormat)
				});
			}
			this._targetCellSelected = (this._rect != null && this._rect.Intersect(rect));
		}

		public override void OnCellsUpdated(CellRect rect)
		{
			string text = null;
			if (_rect != null)
			{
				var value2 = Sheet.Cells[_rect.Top, _rect.Left].Value2;
				if (value2 != null)
					text = value2.ToString();
			}
			// The callback fires only on a change; an empty cell reports null.
			if (text != _value)
			{
				_value = text;
				Callback.OnCellValueChanged(Id, text);
			}
		}
	}
}
