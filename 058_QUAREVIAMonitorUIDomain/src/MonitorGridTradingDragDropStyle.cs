/*
 * Holds the colors for the cell a drag starts from, and owns a nested drag-window style created
 * with this instance as its parent. Reset and Dispose pass on to the nested style, so both objects
 * are reset or released together.
 */
namespace QUAREVIA.Monitor.UI.Domain
{
	using System.ComponentModel;
	using System.Drawing;

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class MonitorGridTradingDragDropStyle : ControlStyleBase
	{
		public static readonly Color DefaultSourceCellBackColor = Color.White;
		public static readonly Color DefaultSourceCellForeColor = Color.Gray;

		private MonitorGridDragWindowStyle _dragWindowStyle;

		private Color _sourceCellBackColor = DefaultSourceCellBackColor;
		private Color _sourceCellForeColor = DefaultSourceCellForeColor;

		public MonitorGridTradingDragDropStyle(ControlStyleBase parentStyle) : base(parentStyle)
		{
			_dragWindowStyle = new MonitorGridDragWindowStyle(this);
		}

		public Color SourceCellBackColor
		{
			get { return _sourceCellBackColor; }
			set { UpdateProperty(ref _sourceCellBackColor, value); }
		}

		public Color SourceCellForeColor
		{
			get { return _sourceCellForeColor; }
			set { UpdateProperty(ref _sourceCellForeColor, value); }
		}

		public MonitorGridDragWindowStyle DragWindowStyle
		{
			get { return _dragWindowStyle; }
			set { UpdateProperty(ref _dragWindowStyle, value); }
		}

		#region Overrides

		public override void Reset()
		{
			BeginEdit();
			SourceCellBackColor = DefaultSourceCellBackColor;
			SourceCellForeColor = DefaultSourceCellForeColor;
			// Resets the nested style inside this object's edit bracket; because DragWindowStyle
			// has a setter, this acts on whichever instance the field holds at the time.
			_dragWindowStyle.Reset();
			EndEdit(true);
		}

		public override void Dispose()
		{
			_dragWindowStyle.Dispose();
			base.Dispose();
		}

		#endregion
	}
}
