/*
 * Holds the display state of a drag in the trading grid: source and target cells, caption, text,
 * icon, two visibility flags and an empty flag. Every setter ignores a value equal to the current
 * one; otherwise it stores the value and raises IsDirty. A consumer can therefore act only when
 * something changed, and must reset IsDirty itself. The cell setters also flag both the previous
 * and the new cell as dirty. Clear resets everything through those same setters.
 */
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
	public class TradingDragDropInfo : ITradingDragDropInfo
	{
		private IPortfolioMonitorCell _sourceCell;
		private IPortfolioMonitorCell _targetCell;
		private string _caption;
		private string _text;
		private Image _icon;
		private bool _isDragWindowVisible;
		private bool _isCrossMarkerVisible;
		/// <summary>
		/// Starts true, and Clear sets it back to true.
		/// </summary>
		private bool _isEmpty = true;

		public TradingDragDropInfo()
		{
			// Starts dirty, so the first check of IsDirty reports state to process.
			IsDirty = true;
		}

		public IPortfolioMonitorCell SourceCell
		{
			[DebuggerStepThrough]
			get { return _sourceCell; }
			set
			{
				// Interface values compare by reference here, so only the same cell object is
				// ignored.
				if (_sourceCell == value)
				{
					return;
				}
				// The old cell is flagged before it is replaced and the new one after, so a cell
				// that stops being the source is also flagged.
				if (_sourceCell != null)
				{
					_sourceCell.IsDirty = true;
				}
				_sourceCell = value;
				if (_sourceCell != null)
				{
					_sourceCell.IsDirty = true;
				}
				IsDirty = true;
			}
		}

		public IPortfolioMonitorCell TargetCell
		{
			[DebuggerStepThrough]
			get { return _targetCell; }
			set
			{
				// Same rule as SourceCell: both the cell being left and the cell being entered are
				// flagged.
				if (_targetCell == value)
				{
					return;
				}
				if (_targetCell != null)
				{
					_targetCell.IsDirty = true;
				}
				_targetCell = value;
				if (_targetCell != null)
				{
					_targetCell.IsDirty = true;
				}
				IsDirty = true;
			}
		}

		public string Caption
		{
			[DebuggerStepThrough]
			get { return _caption; }
			set
			{
				// String equality compares by value, so assigning an equal but separate string
				// does not raise IsDirty.
				if (_caption == value)
				{
					return;
				}
				_caption = value;
				IsDirty = true;
			}
		}

		public string Text
		{
			[DebuggerStepThrough]
			get { return _text; }
			set
			{
				if (_text == value)
				{
					return;
				}
				_text = value;
				IsDirty = true;
			}
		}

		public Image Icon
		{
			[DebuggerStepThrough]
			get { return _icon; }
			set
			{
				// Images compare by reference, so a new Image object raises IsDirty even if it
				// looks the same.
				if (_icon == value)
				{
					return;
				}
				_icon = value;
				IsDirty = true;
			}
		}

		public bool IsDragWindowVisible
		{
			[DebuggerStepThrough]
			get { return _isDragWindowVisible; }
			set
			{
				if (_isDragWindowVisible == value)
				{
					return;
				}
				_isDragWindowVisible = value;
				IsDirty = true;
			}
		}

		public bool IsCrossMarkerVisible
		{
			[DebuggerStepThrough]
			get { return _isCrossMarkerVisible; }
			set
			{
				if (_isCrossMarkerVisible == value)
				{
					return;
				}
				_isCrossMarkerVisible = value;
				IsDirty = true;
			}
		}

		public bool IsEmpty
		{
			[DebuggerStepThrough]
			get { return _isEmpty; }
			set
			{
				if (_isEmpty == value)
				{
					return;
				}
				_isEmpty = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Only raised by the setters above; nothing in this class clears it except an explicit
		/// assignment.
		/// </summary>
		public bool IsDirty { get; set; }

		public void Clear()
		{
			// Goes through the setters, so detached cells get flagged. If everything is already
			// clear, IsDirty is left untouched.
			SourceCell = null;
			TargetCell = null;
			Text = null;
			Icon = null;
			IsDragWindowVisible = false;
			IsCrossMarkerVisible = false;
			IsEmpty = true;
		}
	}
}
