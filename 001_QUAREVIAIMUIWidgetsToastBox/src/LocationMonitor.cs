/*
 * Places toasts on a grid of 210×125 cells anchored at the bottom-right of the working area, with
 * rows counted upward and columns leftward. Occupancy is rebuilt by scanning every top-level
 * window tagged as a toast, so toasts from other processes count too; the named mutex serialises
 * this work. A 500 ms timer packs this process's toasts down into gaps.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public sealed class LocationMonitor
	{
		public static readonly Rectangle AREA = SystemInformation.WorkingArea;
		public static readonly Size SIZE = new Size(210, 125);
		private const string MUTEX = "Toast Location Monitor Matrix";
		/// <summary>
		/// Example: a 1920×1040 working area gives 9 columns and 8 rows.
		/// </summary>
		private static readonly int _colCount = AREA.Width/SIZE.Width;
		private static readonly int _rowCount = AREA.Height/SIZE.Height;

		private static readonly bool[,] _matrix;
		/// <summary>
		/// Named, so every process opening the same name shares this lock.
		/// </summary>
		private static Mutex _matrixMutex = new Mutex(false, MUTEX);
		private static System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
		private static List<IMovingWindow> _nodes = new List<IMovingWindow>();

		[DllImport("user32.dll")]
		private static extern bool GetWindowInfo(IntPtr hWnd, out WINDOWINFO pwi);

		// Pinvoke:
		[DllImport("user32.dll")]
		private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr next, IntPtr sClassName, IntPtr sWindowTitle);
		
		[StructLayout(LayoutKind.Sequential)]
		public struct WINDOWINFO
		{
			public uint cbSize;
			public RECT rcWindow;
			public RECT rcClient;
			public uint dwStyle;
			public uint dwExStyle;
			public uint dwWindowStatus;
			public uint cxWindowBorders;
			public uint cyWindowBorders;
			public ushort atomWindowType;
			public ushort wCreatorVersion;

		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		static LocationMonitor()
		{
			_matrix = new bool[_rowCount, _colCount];
			_timer.Interval = 500;
			_timer.Tick += timer_Tick;
			_timer.Enabled = true;
		}
		
		public static void AddNode(IMovingWindow node)
		{
			try
			{
				// An abandoned mutex still grants ownership, so ignoring the exception keeps the
				// finally release balanced.
				_matrixMutex.WaitOne();
			}
			catch (AbandonedMutexException)
			{
			}
			try
			{
				fillMatrix();
				int row = 0, col;
				// Columns run from the right edge and rows from the bottom, so if rows 0 and 1 of
				// column 0 are taken, the toast gets cell (2, 0).
				for (col = 0; col < _colCount; col++)
				{
					for (row = 0; row < _rowCount; row++)
					{
						if (!_matrix[row, col])
						{
							break;
						}
					}
					if (row < _rowCount)
					{
						break;
					}
				}
				// With every cell full, the toast overlaps the bottom-right cell.
				if (col == _colCount)
				{
					row = col = 0;
				}

				node.Size = SIZE;
				node.Coordinates = getXY(row, col);
				_nodes.Add(node);
			}
			finally
			{
				_matrixMutex.ReleaseMutex();
			}
		}
		
		public static void DeleteNode(IMovingWindow node)
		{
			try
			{
				_matrixMutex.WaitOne();
			}
			catch (AbandonedMutexException)
			{
			}
			try
			{
				_nodes.Remove(node);
			}
			finally
			{
				_matrixMutex.ReleaseMutex();
			}
		}
		/// <summary>
		/// When an occupied cell follows a free one, this process's toast at that cell moves to
		/// lastRow/lastCol. For example, with row 0 free and row 1 taken, the row 1 toast moves to
		/// (0, 0). A toast not in _nodes stops packing.
		/// </summary>
		private static void pack()
		{
			int state = 0;
			int lastRow = 0;
			int lastCol = 0;
			for (int col = 0; col < _colCount; col++)
			{
				for (int row = 0; row < _rowCount; row++)
				{
					int newState = _matrix[row, col] ? 1 : -1;

					if (newState == 1 && state == -1)
					{
						Point p = getXY(row, col);
						IMovingWindow wnd = null;
						foreach (IMovingWindow w in _nodes)
						{
							if (w.Coordinates.Equals(p))
							{
								wnd = w;
								break;
							}
						}
						if (wnd == null)
							return;
						row = lastRow;
						col = lastCol;
						_matrix[row, col] = true;
						wnd.MoveTo(getXY(row, col));
						newState = 1;
					}
					else if (newState == -1 && state == 1)
					{
						lastRow = row;
						lastCol = col;
					}
					state = newState;
				}
			}
		}

		private static void timer_Tick(object sender, EventArgs e)
		{
			if (_nodes.Count == 0)
			{
				return;
			}

			bool locked = false;
			try
			{
				try
				{
					// Waits at most half the interval, so a busy mutex skips this tick instead of
					// stalling the UI.
					locked = _matrixMutex.WaitOne(_timer.Interval / 2, false);
				}
				catch (AbandonedMutexException)
				{
					locked = true;
				}
				if (!locked)
				{
					return;
				}

				fillMatrix();
				pack();
			}
			catch
			{
			}
			finally
			{
				// Releasing an unowned mutex throws, hence the check.
				if (locked)
				{
					_matrixMutex.ReleaseMutex();
				}
			}
		}

		private static void fillMatrix()
		{
			for (int row = 0; row < _rowCount; row++)
			{
				for (int col = 0; col < _colCount; col++)
				{
					_matrix[row, col] = false;
				}
			}

			IntPtr next = IntPtr.Zero;
			while (true)
			{
				next = FindWindowEx(IntPtr.Zero, next, IntPtr.Zero, IntPtr.Zero);

				if (next == IntPtr.Zero)
				{
					break;
				}
				if (!Toast.WindowIsToastDialog(next))
				{
					continue;
				}

				WINDOWINFO info;
				if (!GetWindowInfo(next, out info))
				{
					continue;
				}
				RECT r = info.rcWindow;
				// Toasts outside the working area are not counted.
				if (r.left <= AREA.Left || r.right > AREA.Right)
				{
					continue;
				}
				if (r.top < AREA.Top || r.top >= AREA.Bottom)
				{
					continue;
				}

				// Rounds the gap to the bottom/right edge up to whole cells: in a 1040-high area,
				// a bottom of 1040 gives row 0, and 915 gives (125+124)/125 = 1.
				int row = (AREA.Bottom - r.bottom + SIZE.Height - 1) / SIZE.Height;
				int col = (AREA.Right - r.right + SIZE.Width - 1) / SIZE.Width;
				_matrix[row, col] = true;
			}
		}
		
		/// <summary>
		/// In a 1920×1040 area, getXY(0,0) is (1710, 915).
		/// </summary>
		private static Point getXY(int r, int c)
		{
			return new Point(AREA.Right - (c + 1)*SIZE.Width,
				AREA.Bottom - (r + 1)*SIZE.Height);
		}
	}
}
