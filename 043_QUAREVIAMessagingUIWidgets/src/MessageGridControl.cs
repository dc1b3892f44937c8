using System.Windows.Forms;

namespace QUAREVIA.Messaging.UI.Widgets
{
	/// <summary>
	/// The message list of the message center. It shows only the columns the form adds (the bound
	/// view has more), selects whole rows and is read-only; the form fills its width itself, with
	/// <see cref="UsedWidth"/>.
	/// </summary>
	internal class MessageGridControl : DataGridView
	{
		public MessageGridControl()
		{
			AutoGenerateColumns = false;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			ReadOnly = true;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			RowHeadersVisible = false;
		}

		/// <summary>
		/// The width the grid's columns, row headers, vertical scroll bar and border take up; the
		/// rest of <see cref="Control.Width"/> is free for the columns.
		/// </summary>
		public int UsedWidth
		{
			get
			{
				int width = Width - ClientSize.Width;

				foreach (DataGridViewColumn column in Columns)
					if (column.Visible)
						width += column.Width;

				if (RowHeadersVisible)
					width += RowHeadersWidth;

				if (VerticalScrollBar.Visible)
					width += VerticalScrollBar.Width;

				return width;
			}
		}
	}
}
