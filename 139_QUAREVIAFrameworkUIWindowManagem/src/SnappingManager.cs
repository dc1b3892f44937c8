/*
 * Snaps the edges of managed forms to each other and to screen working areas while the user drags
 * or resizes one of them, and moves or resizes groups of touching forms together. Each added form
 * is wrapped in a WindowAdapter whose begin, moving, resizing and end events drive the manager.
 * The begin handler records the leading form, its starting bounds, its cluster and the snapping
 * targets. The moving and resizing handlers turn the suggested bounds into candidate offsets, keep
 * the smallest offsets that still leave edges snapped, and write corrected bounds back to the
 * event arguments and to companion forms. The end handler restores positions, raises
 * WindowPositioningRequired for each resulting cluster and clears per-operation state; while one
 * form leads, events from other forms are ignored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Screen;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
	/// <summary>
	/// Represents an object that browsers snapping, snapped and resizable windows.
	/// </summary>
	/// <remarks>
	/// This class contains algorithms of snapping, snapped and resizable windows and also
	/// wraps provided windows into <see cref="WindowAdapter"/> or <see cref="ResizingWindow"/>
	/// 
	/// </remarks>
	public class SnappingManager : ISnappingManager
	{
		/// <summary>
		/// Every managed form and its adapter; membership here is what AddWindow, RemoveWindow and
		/// all cluster searches test.
		/// </summary>
		private Dictionary<Form, WindowAdapter> _snappingWindows = new Dictionary<Form, WindowAdapter>();
		/// <summary>
		/// Rectangles the moving cluster snaps to: screen working areas added at begin and Passive
		/// rectangles of other forms added on the first real move; cleared when the operation ends.
		/// </summary>
		private List<SnappingRectangle> _targetsForMoving = new List<SnappingRectangle>();
		/// <summary>
		/// Forms moving with the leader, each with its starting bounds; cut down to the leader
		/// alone unless the cluster-moving key is held when movement starts.
		/// </summary>
		private List<SnappedWindow> _cluster = new List<SnappedWindow>();
		/// <summary>
		/// Forms snapped to the leader when the operation began, kept complete so correctPosition
		/// can find clusters that split off during the drag.
		/// </summary>
		private List<Form> _initialCluster;
		/// <summary>
		/// Non-null only while an operation runs; it also makes isFitTopMostRule exclude
		/// non-topmost forms when this form is topmost.
		/// </summary>
		private Form _leadingWindow;
		private Rectangle _initialBounds;
		/// <summary>
		/// Leader bounds after the last snapping correction, used at the end to undo any drift
		/// between the last handled event and the final bounds.
		/// </summary>
		private Rectangle _lastBounds;
		/// <summary>
		/// Set on the first change: true when the cluster-moving key (moving) or the cluster- or
		/// proportional-resizing key (resizing) is held at that moment.
		/// </summary>
		private bool _groupOperation;
		private SnappingParameters _parameters = new SnappingParameters();
		private IScreenProvider _screenProvider = ScreenProvider.Instance;
		private bool _proportionalResizing;

		/// <summary>
		/// Null until the leader's bounds first differ from _initialBounds, then true for a move or
		/// false for a resize; whichever handler sees the first change decides.
		/// </summary>
		private bool? _isMoving;

		/// <summary>
		/// Edges of the leader reported by the latest resize event; entries whose LeadingWindowEdge
		/// is a subset of these take part.
		/// </summary>
		private WindowEdges _resizingEdge;
		/// <summary>
		/// Leader wrapper with no edges; its InitialBounds are the base from which processResizing
		/// rebuilds the leader's bounds.
		/// </summary>
		private ResizingWindow _mainWindow;
		/// <summary>
		/// One entry per form per leader edge: the leader itself for each of its four edges, plus
		/// each form attached along that edge with the edge of that form to move.
		/// </summary>
		private List<ResizingWindow> _resizingWindows = new List<ResizingWindow>();
		/// <summary>
		/// Working bounds of each resizing form for the current event, rebuilt from initial bounds
		/// by setCurrentWindowBounds.
		/// </summary>
		private Dictionary<Form, Rectangle> _currentWindowsBounds = new Dictionary<Form, Rectangle>();
		/// <summary>
		/// Per-edge lists hold rectangles of forms not attached along that edge and are used in
		/// group resizing; _allTargetsForResize holds every other visible form's Passive rectangles
		/// and is used otherwise. Screen working areas are appended to all five.
		/// </summary>
		private List<TargetRectangle> _leftTargetsForResize = new List<TargetRectangle>(), _rightTargetsForResize = new List<TargetRectangle>(),
			_topTargetsForResize = new List<TargetRectangle>(), _bottomTargetsForResize = new List<TargetRectangle>(),
			_allTargetsForResize = new List<TargetRectangle>();

		// cache for window adapters to prevent excess calculating 
		private Dictionary<ResizingWindow, Size> _minimumSizesCache = new Dictionary<ResizingWindow, Size>();
		/// <summary>
		/// Both caches are keyed by ResizingWindow instance and emptied in
		/// processEndMovingOrResizing, so each entry's size limits are read at most once per
		/// operation.
		/// </summary>
		private Dictionary<ResizingWindow, Size> _maximumSizesCache = new Dictionary<ResizingWindow, Size>();

		/// <summary>
		/// Gets a parameters of snapping behavior.
		/// </summary>
		public SnappingParameters Parameters
		{
			// Returns the live object, so changes to its distance or keys apply to later events.
			get { return _parameters; }
		}

		#region ISnappingManager Members

		/// <summary>
		/// Adds window to an <see cref="ISnappingManager"/>.
		/// </summary>
		/// <param name="window">A window to be added.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="window"/> is null.</exception>
		public void AddWindow(Form window)
		{
			if (window == null)
				throw new ArgumentNullException("window");

			// Adding a form twice is ignored, so its handlers are never attached twice.
			if (_snappingWindows.ContainsKey(window))
				return;

			var adapter = new WindowAdapter(window);
			adapter.BeginMovingOrResizing += processBeginMovingOrResizing;
			adapter.EndMovingOrResizing += processEndMovingOrResizing;
			adapter.Moving += processMoving;
			adapter.Resizing += processResizing;
			// Bounds changes made outside a drag reach windowBoundsChanged and request
			// repositioning.
			adapter.Window.LocationChanged += windowBoundsChanged;
			adapter.Window.SizeChanged += windowBoundsChanged;

			_snappingWindows.Add(window, adapter);
		}

		private void windowBoundsChanged(object sender, EventArgs e)
		{
			// During an operation the manager moves forms itself, so only changes with no leader
			// raise WindowPositioningRequired, with a null cluster.
			if (_leadingWindow == null)
			{
				onWindowPositionChanged(null);
			}
		}

		/// <summary>
		/// Removes window from an <see cref="ISnappingManager"/>.
		/// </summary>
		/// <param name="window">A window to be removed.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="window"/> is null.</exception>
		public void RemoveWindow(Form window)
		{
			if (window == null)
				throw new ArgumentNullException("window");

			if (_snappingWindows.ContainsKey(window))
			{
				// Handlers are detached before the form leaves the dictionary; a form that was
				// never added is ignored without raising the event.
				releaseAdapter(_snappingWindows[window]);
				_snappingWindows.Remove(window);
				// call for correct positioning of other children
				onWindowPositionChanged(null);
			}
		}

		/// <summary>
		/// Removes all windows.
		/// </summary>
		public void Shutdown()
		{
			// Releases every adapter without raising WindowPositioningRequired, unlike
			// RemoveWindow.
			foreach (var item in _snappingWindows.Values)
				releaseAdapter(item);

			_snappingWindows.Clear();
		}

		private void processBeginMovingOrResizing(object sender, EventArgs e)
		{
			// A second form beginning while one leads is ignored; the first leader keeps control
			// until its own end event.
			if (_leadingWindow != null)
				return;

			// _leadingWindow must be set before getSnappedWindows so the topmost rule applies to
			// the cluster search.
			_leadingWindow = (Form)sender;
			_initialBounds = _leadingWindow.Bounds;
			_lastBounds = _initialBounds;
			_isMoving = null;

			// Captured before any movement; processMoving may later shrink _cluster, but this list
			// stays complete for correctPosition.
			_initialCluster = getSnappedWindows(_leadingWindow);

			foreach (var window in _initialCluster)
				_cluster.Add(new SnappedWindow(_snappingWindows[window]));

			// Each screen's working area is an inner-snapping target, so edges can snap to the
			// inside edges of screens.
			foreach (var screen in _screenProvider.AllScreens)
				_targetsForMoving.Add(new SnappingRectangle(screen.WorkingArea, SnappingMode.InnerSnapping));

			// Resizing state is built for every operation because whether it becomes a move or a
			// resize is not known yet.
			initResizingParameters();
		}

		private void processEndMovingOrResizing(object sender, EventArgs e)
		{
			// End events from forms other than the leader are ignored.
			if (_leadingWindow == null || !ReferenceEquals(sender, _leadingWindow))
				return;

			clearMinimumAndMaximumSizesCache();

			// A leader that ends where it started cancels the operation: every cluster member goes
			// back to its initial bounds.
			if (_leadingWindow.Bounds == _initialBounds)
			{
				foreach (var snappedWindow in _cluster)
					snappedWindow.Window.Bounds = snappedWindow.InitialBounds;
			}
			else
			{
				// Puts the leader back at the last location computed by processMoving or
				// processResizing, in case its final bounds drifted from it.
				if (_leadingWindow.Location != _lastBounds.Location)
				{
					Point offset = MathUtilities.Subtract(_lastBounds.Location, _leadingWindow.Location);
					_leadingWindow.Location = MathUtilities.Add(_leadingWindow.Location, offset);
				}
			}

			// Runs after the leader is settled so the cluster search sees final positions.
			correctPosition();

			// No messages when nothing changed; otherwise message 562 goes to the same non-leading
			// forms that got message 561 when the change began: resizing entries for a resize,
			// cluster members for a move. A form with several resizing entries receives it once
			// per entry.
			if (_isMoving != null)
			{
				SnappedWindow[] windows;
				if (!_isMoving.Value)
						windows = _resizingWindows.ToArray();
				else
					windows = _cluster.ToArray();

				foreach (var item in windows)
				{
					if (!ReferenceEquals(item.Window, _leadingWindow))
						Win32.SendMessage(item.Window.Handle, 562, IntPtr.Zero, IntPtr.Zero);
				}
				_isMoving = null;
			}
			// Clearing _leadingWindow is what lets the next begin event start a new operation.
			_targetsForMoving.Clear();
			_cluster.Clear();
			_leadingWindow = null;
			_initialCluster = null;

			resetResizingParameters();
		}

		/// <summary>
		/// Corrects position for all clusters.
		/// </summary>
		private void correctPosition()
		{
			// Builds the clusters as they are now: first the leader's, then one for each form of
			// the initial cluster not yet in any, so a drag that separated forms yields one
			// cluster per part. Example: initial cluster {A, B, C}, leader A dragged away from B
			// and C, which still touch, gives {A} and {B, C}. One WindowPositioningRequired event
			// is raised per cluster.
			List<List<Form>> correctClusters = new List<List<Form>>();
			List<Form> current = getSnappedWindows(_leadingWindow);

			correctClusters.Add(current);

			foreach (var item in _initialCluster)
			{
				bool isHave = false;
				foreach (var item2 in correctClusters)
				{
					if (item2.Contains(item))
					{
						isHave = true;
						break;
					}
				}
				if (!isHave)
				{
					List<Form> newCluster = getSnappedWindows(item);
					correctClusters.Add(newCluster);
				}
			}

			if (WindowPositioningRequired != null)
			{
				foreach (var item in correctClusters)
				{
					WindowPositioningRequired(this, new WindowPositioningEventArgs(item));
				}
			}
		}

		private List<Form> getSnappedWindows(Form window)
		{
			List<Form> snappedWindows = new List<Form>();
			// The cluster always starts with the form itself; findSnappedWindows adds every form
			// reachable through clustering rectangle pairs.
			snappedWindows.Add(window);
			findSnappedWindows(window, snappedWindows);

			return snappedWindows;
		}

		private void findSnappedWindows(Form primaryWindow, List<Form> snappedWindows)
		{
			// Depth-first search: a form joins when any of its rectangles forms a cluster with a
			// rectangle of a form already reached, and the search continues from it. Forms already
			// in the list are skipped, which ends the recursion.
			foreach (var primaryRect in _snappingWindows[primaryWindow].SnappingRectangles)
			{
				foreach (var currentWindow in _snappingWindows.Keys)
				{
					if (isPairClustered(primaryWindow, currentWindow) &&
						!snappedWindows.Contains(currentWindow))
					{
						foreach (var currentRect in _snappingWindows[currentWindow].SnappingRectangles)
						{
							if (formCluster(primaryRect, currentRect))
							{
								snappedWindows.Add(currentWindow);
								findSnappedWindows(currentWindow, snappedWindows);
							}
						}
					}
				}
			}
		}

		private bool isPairClustered(Form primaryWindow, Form window)
		{
			// Hidden or maximized forms and the form itself never pair; the topmost rule matters
			// only during an operation.
			return window.Visible &&
				window.WindowState != FormWindowState.Maximized &&
				!ReferenceEquals(primaryWindow, window) && isFitTopMostRule(window);
		}

		private bool isFitTopMostRule(Form window)
		{
			if (window == null)
				throw new ArgumentNullException("window");

			// Outside an operation every form passes.
			if (_leadingWindow == null)
				return true;

			// A topmost leader only pairs with topmost forms; a non-topmost leader pairs with any.
			return !_leadingWindow.TopMost || window.TopMost;
		}

		private SnappingMode getSnappingMode(Rectangle a, Rectangle b)
		{
			// Overlapping rectangles count as InnerSide only if at least one edge lines up
			// exactly. Example: a = (0,0,100,100) and b = (0,50,40,40) overlap and share Left,
			// giving InnerSide.
			if (a.IntersectsWith(b))
			{
				if (a.Left == b.Left || a.Right == b.Right || a.Top == b.Top || a.Bottom == b.Bottom)
					return SnappingMode.InnerSide;
			}
			else
			{
				// IntersectsWith does not count touching edges, so a is grown by one pixel on each
				// side: a = (0,0,100,100) and b starting at x = 100 then overlap, giving
				// OuterSide. Rectangles further apart, or overlapping with no shared edge, give
				// None.
				a.Inflate(1, 1);
				if (a.IntersectsWith(b))
					return SnappingMode.OuterSide;
			}

			return SnappingMode.None;
		}

		private bool areSnapped(SnappingRectangle primary, SnappingRectangle window)
		{
			switch (getSnappingMode(primary.Bounds, window.Bounds))
			{
				case SnappingMode.InnerSide:
					// Inner contact needs InnerSnapping and OuterSnapping between the two modes,
					// each in either rectangle.
					return (((int)primary.Mode | (int)window.Mode) & (int)(SnappingMode.InnerSnapping | SnappingMode.OuterSnapping)) == (int)(SnappingMode.InnerSnapping | SnappingMode.OuterSnapping);
				case SnappingMode.OuterSide:
					// Outer contact needs OuterSnapping on both rectangles.
					return (((int)primary.Mode & (int)window.Mode) & (int)SnappingMode.OuterSnapping) != 0;
				default:
					return false;
			}
		}

		private bool formCluster(SnappingRectangle primary, SnappingRectangle window)
		{
			// Only the second rectangle's Clustering flag is tested.
			return (window.Mode & SnappingMode.Clustering) != 0 && areSnapped(primary, window);
		}

		private void releaseAdapter(WindowAdapter windowAdapter)
		{
			// Unsubscribes exactly the handlers AddWindow attached, then lets the adapter release
			// its form.
			windowAdapter.Window.LocationChanged -= windowBoundsChanged;
			windowAdapter.Window.SizeChanged -= windowBoundsChanged;
			windowAdapter.BeginMovingOrResizing -= processBeginMovingOrResizing;
			windowAdapter.EndMovingOrResizing -= processEndMovingOrResizing;
			windowAdapter.Moving -= processMoving;
			windowAdapter.Resizing -= processResizing;

			windowAdapter.ReleaseWindow();
		}

		private void onWindowPositionChanged(List<Form> cluster)
		{
			// RemoveWindow, windowBoundsChanged and CorrectPosition pass null here rather than a
			// list.
			if (WindowPositioningRequired != null)
				WindowPositioningRequired(this, new WindowPositioningEventArgs(cluster));
		}

		/// <summary>
		/// Gets all window clusters.
		/// </summary>
		/// <returns>A list, containing the list of windows for each cluster.</returns>
		public IList<IList<Form>> GetClusters()
		{
			// Each visible form not already found seeds a new cluster; hidden forms are left out,
			// and outside an operation the topmost rule does not apply.
			IList<IList<Form>> result = new List<IList<Form>>();
			List<Form> founded = new List<Form>();
			foreach (Form item in _snappingWindows.Keys)
			{
				if (item.Visible && !founded.Contains(item))
				{
					IList<Form> cluster = getSnappedWindows(item);
					founded.AddRange(cluster);
					result.Add(cluster);
				}
			}
			return result;
		}

		/// <summary>
		/// Sets a screen provider to use in snapping algorithms.
		/// In order to remove screen or change the source of screen enumeration, call this method again with appropriate screen provider.
		/// </summary>
		/// <param name="screenProvider">A <see cref="IScreenProvider"/> object of screen enumerator.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="screenProvider"/> is null.</exception>
		internal void SetScreenProvider(IScreenProvider screenProvider)
		{
			if (screenProvider == null)
				throw new ArgumentNullException("screenProvider");

			_screenProvider = screenProvider;
		}

		/// <summary>
		/// Correct position of all managed windows. Call this method, when destination position of windows has been changed.
		/// </summary>
		public void CorrectPosition()
		{
			onWindowPositionChanged(null);
		}

		/// <summary>
		/// Occurs when a window position has been changed in order to join to the other cluster.
		/// </summary>
		public event EventHandler<WindowPositioningEventArgs> WindowPositioningRequired;

		#endregion

		#region moving
		private void processMoving(object sender, SuggestedBoundsEventArgs e)
		{
			// Only the leader's moves are handled.
			if (_leadingWindow == null || !ReferenceEquals(sender, _leadingWindow))
				return;

			// Once a move starts, the per-edge resizing data built at begin is not needed, so it
			// is dropped on every move event.
			resetResizingParameters();

			// Events before the leader actually leaves its starting bounds are ignored and leave
			// _isMoving unset.
			if (!_isMoving.HasValue && _initialBounds == e.Bounds)
			{
				return;
			}

			if (_isMoving == null)
			{
				// First real move: the modifier keys at this moment choose between moving alone
				// and moving the cluster, the other forms' rectangles become targets, and message
				// 561 goes to every non-leading member.
				_isMoving = true;
				_groupOperation = System.Windows.Forms.Control.ModifierKeys == _parameters.WindowClusterMovingKey;

				if (!_groupOperation)
				{
					_cluster.Clear();
					_cluster.Add(new SnappedWindow(_snappingWindows[_leadingWindow]));
				}

				// Must follow the trimming of _cluster, because forms still in _cluster are
				// excluded from the targets.
				populateTargetsFromCluster();

				foreach (var window in _cluster)
					if (!ReferenceEquals(window.Window, _leadingWindow))
						Win32.SendMessage(window.Window.Handle, 561, IntPtr.Zero, IntPtr.Zero);
			}

			// Offsets are measured from the initial location, not the previous event, so each
			// event recomputes snapping from scratch. Example: initial (100,100), suggested
			// (137,100) gives offset (37,0); a correction of (3,0) puts the leader at (140,100)
			// and moves every other member by (40,0) from its own initial location.
			var offset = MathUtilities.Subtract(e.Bounds.Location, _initialBounds.Location);
			var snappingRelations = computeSnappingRelations(offset);
			var finalOffset = computeOptimalMovingOffset(snappingRelations);

			var rect = e.Bounds;
			rect.Offset(finalOffset);
			e.Bounds = rect;
			_lastBounds = rect;

			offset.Offset(finalOffset);

			foreach (var windowItem in _cluster)
			{
				if (!ReferenceEquals(windowItem.Window, _leadingWindow))
					windowItem.Window.Location = MathUtilities.Add(windowItem.InitialLocation, offset);
			}
		}

		private void populateTargetsFromCluster()
		{
			// Starts from all adapters and removes cluster members so moving forms never snap to
			// each other; only visible forms passing the topmost rule, and only their Passive
			// rectangles, become targets.
			var otherWindowsAdapters = new List<WindowAdapter>(_snappingWindows.Values);

			foreach (var window in _cluster)
				otherWindowsAdapters.Remove(_snappingWindows[window.Window]);

			foreach (var adapter in otherWindowsAdapters)
			{
				if (adapter.Window.Visible && isFitTopMostRule(adapter.Window))
				{
					foreach (var rectangle in adapter.SnappingRectangles)
					{
						if ((rectangle.Mode & SnappingMode.Passive) != 0)
							_targetsForMoving.Add(rectangle);
					}
				}
			}
		}

		private List<SnappingRelation> computeSnappingRelations(Point windowOffset)
		{
			// Pairs every target with every initial snapping rectangle of every cluster member
			// shifted by the drag offset; a pair is kept when getSnappingOffset finds a correction
			// on at least one axis, int.MaxValue marking an axis without one.
			var result = new List<SnappingRelation>();

			foreach (var target in _targetsForMoving)
			{
				foreach (var windowItem in _cluster)
				{
					foreach (var sourceRectangle in windowItem.InitialSnappingRectangles)
					{
						var rect = sourceRectangle.Bounds;
						rect.Offset(windowOffset);

						var srcRectangle = new SnappingRectangle(rect, sourceRectangle.Mode);

						var offset = getSnappingOffset(target, srcRectangle);

						if (offset.X != int.MaxValue || offset.Y != int.MaxValue)
						{
							result.Add(new SnappingRelation(target, srcRectangle, offset));
						}
					}
				}
			}

			return result;
		}

		private Point computeOptimalMovingOffset(List<SnappingRelation> snappingRelations)
		{
			Point finalWindowOffset;

			// Repeats until the chosen corrections hold: each pass picks corrections, tests them,
			// and marks failing relations Deleted. Every pass either ends or deletes at least one
			// relation, so the loop ends, at worst with (0,0).
			while (true)
			{
				finalWindowOffset = new Point(int.MaxValue, int.MaxValue);
				int indexX, indexY;
				indexX = indexY = -1;

				// X and Y are chosen independently, possibly from different relations, as the
				// smallest magnitude among live relations. Example: live offsets (3,MaxValue),
				// (-2,5) and (MaxValue,1) give (-2,1).
				for (int i = 0; i < snappingRelations.Count; i++)
				{
					if (!snappingRelations[i].Deleted)
					{
						var offset = snappingRelations[i].Offset;
						if (Math.Abs(offset.X) < Math.Abs(finalWindowOffset.X))
						{
							finalWindowOffset.X = offset.X;
							indexX = i;
						}

						if (Math.Abs(offset.Y) < Math.Abs(finalWindowOffset.Y))
						{
							finalWindowOffset.Y = offset.Y;
							indexY = i;
						}
					}
				}

				// No candidate on an axis means no correction on it.
				if (finalWindowOffset.X == int.MaxValue)
					finalWindowOffset.X = 0;

				if (finalWindowOffset.Y == int.MaxValue)
					finalWindowOffset.Y = 0;

				bool isValidX, isValidY;

				isValidX = isValidY = false;

				SnappingRectangle xRect, yRect;

				// The combined offset is applied to the chosen relation's rectangle, which must
				// still touch its target according to areSnapped.
				if (indexX >= 0)
				{
					xRect = snappingRelations[indexX].Window;

					var rect = xRect.Bounds;
					rect.Offset(finalWindowOffset);
					xRect.Bounds = rect;

					// check coincidence with target rectangle
					// if the target rectangle doesn't coincide, relation should be removed and the recalc
					isValidX = areSnapped(snappingRelations[indexX].Target, xRect);
				}

				if (indexY >= 0)
				{
					yRect = snappingRelations[indexY].Window;
					var rect = yRect.Bounds;
					rect.Offset(finalWindowOffset);
					yRect.Bounds = rect;
					isValidY = areSnapped(snappingRelations[indexY].Target, yRect);
				}

				if (!isValidX && indexX >= 0)
				{
					snappingRelations[indexX].Deleted = true;
				}

				if (!isValidY && indexY >= 0)
				{
					snappingRelations[indexY].Deleted = true;
				}

				// Stops only when each axis either has no candidate or a candidate that passed.
				if ((indexX < 0 || isValidX) && (indexY < 0 || isValidY))
					break;
			}

			return finalWindowOffset;
		}
		#endregion

		#region compute offsets
		private Point getSnappingOffset(SnappingRectangle target, SnappingRectangle window)
		{
			// Both axes start as int.MaxValue, meaning no correction; a source rectangle without
			// the Active flag never snaps.
			Point result = new Point(int.MaxValue, int.MaxValue);

			if ((window.Mode & SnappingMode.Active) == 0)
				return result;

			// Horizontal alignment is only tried when the rectangles are within SnappingDistance
			// vertically, and vertical alignment when they are close horizontally. Example with
			// distance 10 and neither mode having InnerSide: target (0,0,100,100), window
			// (104,30,50,50): vertical gap 0, and the right-to-left delta 100 - 104 = -4 wins; no
			// Y delta is within 10, so Y stays int.MaxValue.
			var separationDistance = computeSeparationDistance(target.Bounds, window.Bounds);

			if (separationDistance.Y <= _parameters.SnappingDistance)
			{
				result.X = computeMinimumDelta(target.Bounds.Left - window.Bounds.Left, result.X);
				result.X = computeMinimumDelta(target.Bounds.Right - window.Bounds.Right, result.X);

				// Edge-to-edge candidates (one form beside the other) are only tried when neither
				// mode carries InnerSide; aligned edges are always tried.
				if ((((int)target.Mode | (int)window.Mode) & (int)SnappingMode.InnerSide) == 0)
				{
					result.X = computeMinimumDelta(target.Bounds.Left - window.Bounds.Right, result.X);
					result.X = computeMinimumDelta(target.Bounds.Right - window.Bounds.Left, result.X);
				}
			}

			if (separationDistance.X <= _parameters.SnappingDistance)
			{
				result.Y = computeMinimumDelta(target.Bounds.Top - window.Bounds.Top, result.Y);
				result.Y = computeMinimumDelta(target.Bounds.Bottom - window.Bounds.Bottom, result.Y);

				if ((((int)target.Mode | (int)window.Mode) & (int)SnappingMode.InnerSide) == 0)
				{
					result.Y = computeMinimumDelta(target.Bounds.Top - window.Bounds.Bottom, result.Y);
					result.Y = computeMinimumDelta(target.Bounds.Bottom - window.Bounds.Top, result.Y);
				}
			}

			// The corrections are applied to window.Bounds so the resulting contact can be tested
			// below.
			Rectangle rect = window.Bounds;
			if (result.X != int.MaxValue)
				rect.X += result.X;

			if (result.Y != int.MaxValue)
				rect.Y += result.Y;

			window.Bounds = rect;

			// coinciding with target window...
			if (target.Bounds.IntersectsWith(window.Bounds))
			{
				// ...is not a proper case except the inner edges of rectangles coincide.
				if ((((int)target.Mode | (int)window.Mode) & (int)(SnappingMode.InnerSnapping | SnappingMode.OuterSnapping)) != (int)(SnappingMode.InnerSnapping | SnappingMode.OuterSnapping))
					result = new Point(int.MaxValue, int.MaxValue);
			}
			else // without coinciding rectangles...
			{
				if ((((int)target.Mode & (int)window.Mode) & (int)SnappingMode.OuterSnapping) == 0) // ...only outer snapping is a proper case
					result = new Point(int.MaxValue, int.MaxValue);
			}

			return result;
		}

		private Point computeSeparationDistance(Rectangle a, Rectangle b)
		{
			// Gap per axis between two rectangles, zero when their projections on that axis
			// overlap or touch. Example: a = (0,0,100,100), b = (110,20,50,50) gives X = 110 - 100
			// = 10, Y = 0.
			var separationVector = Point.Empty;

			if (a.Right < b.Left)
			{
				separationVector.X = b.Left - a.Right;
			}
			else
			{
				if (b.Right < a.Left)
					separationVector.X = a.Left - b.Right;
			}

			if (a.Bottom < b.Top)
			{
				separationVector.Y = b.Top - a.Bottom;
			}
			else
			{
				if (b.Bottom < a.Top)
					separationVector.Y = a.Top - b.Bottom;
			}

			return separationVector;
		}

		private int computeMinimumDelta(int delta, int lastDelta)
		{
			// An exact alignment returns 0 at once, and since nothing is smaller in magnitude it
			// then survives every later call in the chain.
			if (delta == 0)
				return delta;

			// Otherwise a delta replaces the running best only if it is within SnappingDistance
			// and strictly smaller in magnitude; ties keep the earlier one. Example with distance
			// 10: deltas 4 then -7 give 4; 12 is never taken.
			if (Math.Abs(delta) <= _parameters.SnappingDistance && Math.Abs(delta) < Math.Abs(lastDelta))
				return delta;

			return lastDelta;
		}
		#endregion

		#region resizing

		/// <summary>
		/// Represents a processor for resizing and snapping window.
		/// </summary>
		/// <param name="sender">A resizing window.</param>
		/// <param name="e">A new bounds of window.</param>
		private void processResizing(object sender, ResizingEventArgs e)
		{
			// Only the leader's resize events are handled.
			if (_leadingWindow == null || !ReferenceEquals(sender, _leadingWindow))
				return;

			// Events are ignored until the leader's bounds first change.
			if (!_isMoving.HasValue && _initialBounds == e.Bounds)
				return;

			// Edges come from each event, so the offset and the subset filters follow the edges
			// reported now.
			_resizingEdge = e.MovingEdges;

			// Example: dragging the right edge from 400 to 412 gives offset (12,0).
			var offset = defineOffset(_initialBounds, e.Bounds, _resizingEdge);

			if (_isMoving == null)
			{
				// First real resize: the proportional or cluster-resizing key selects group
				// resizing; otherwise only the leader's own entries are kept, so no other form
				// resizes. Message 561 then goes to every remaining non-leading entry.
				_isMoving = false;
				_proportionalResizing = System.Windows.Forms.Control.ModifierKeys == _parameters.ProportionalResizingKey;
				_groupOperation = _proportionalResizing || System.Windows.Forms.Control.ModifierKeys == _parameters.WindowClusterResizingKey;

				if (!_groupOperation)
				{
					List<ResizingWindow> windows = new List<ResizingWindow>();
					foreach (var item in _resizingWindows)
					{
						if (ReferenceEquals(item.Window, _leadingWindow))
							windows.Add(item);
					}
					_resizingWindows = windows;
				}				   

				foreach (var window in _resizingWindows)
					if (!ReferenceEquals(window.Window, _leadingWindow))
						Win32.SendMessage(window.Window.Handle, 561, IntPtr.Zero, IntPtr.Zero);
			}

			// Working bounds must reflect the raw offset before relations are built, since
			// relations and targets read them.
			setCurrentWindowBounds(offset);

			var resizingRelations = computeResizingRelations(offset);
			var finalOffset = computeOptimalResizingOffset(resizingRelations);

			// move to optimal offset. if it is a wrong move, back to original position
			offset.Offset(finalOffset);

			// if after this the grouped window places wrongly...
			WindowEdges invalidEdge;
			// If the snapped offset would push any resizing form past its minimum or maximum size,
			// the offending axis falls back to the offset the leader currently has, which was
			// accepted on the previous event.
			if (!isValidOffset(offset, out invalidEdge))
			{
				// ...returns a origin offset, to prove that grouped window is ok...
				Point prevOffset = defineOffset(_initialBounds, _leadingWindow.Bounds, _resizingEdge);

				// ... and corrects all invalid edges , that have been changed with new offset, to value of the original offset.
				if ((invalidEdge & WindowEdges.Horizontal) == WindowEdges.Horizontal)
					offset.Y = prevOffset.Y;

				if ((invalidEdge & WindowEdges.Vertical) == WindowEdges.Vertical)
					offset.X = prevOffset.X;
			}

			// The leader's bounds are rebuilt from its initial bounds and the final offset along
			// the dragged edges, then reported back through e.Bounds.
			var r = offsetEdge(_mainWindow.Window.Bounds, _mainWindow.InitialBounds, _resizingEdge, offset);
			e.Bounds = r;
			_lastBounds = r;

			// Companion forms follow the same offset along their own edges.
			resizeWindows(offset);
		}

		private void initResizingParameters()
		{
			// _mainWindow has no edges; it only supplies the leader's initial bounds and
			// rectangles.
			_mainWindow = new ResizingWindow(_snappingWindows[_leadingWindow], WindowEdges.None, WindowEdges.None);

			List<TargetRectangle> tempTargetForResize = new List<TargetRectangle>();

			// Screen working areas are targets with no owning form, so computeResizingRelations
			// always uses their fixed bounds.
			foreach (var screen in _screenProvider.AllScreens)
				tempTargetForResize.Add(new TargetRectangle(new SnappingRectangle(screen.WorkingArea,
					SnappingMode.InnerSnapping), null));

			WindowEdges[] edges = new WindowEdges[] { WindowEdges.Left, WindowEdges.Right, WindowEdges.Top, WindowEdges.Bottom };
			// For each leader edge: find forms attached along that edge line, give each an entry
			// pairing the leader edge with its own edge to move, add the leader's entry for that
			// edge, then record every other visible form's Passive rectangles as targets for that
			// edge. Forms moving with an edge are thus never targets for it.
			foreach (var item in edges)
			{
				var currentWindows = new List<WindowAdapter>(_snappingWindows.Values);
				List<Point> lines = defineResizebleLines(_mainWindow, item);
				var resizebleWindows = getResizebleWindows(_leadingWindow, lines);

				foreach (var resizebleItem in new List<Form>(resizebleWindows.Keys))
				{
					_resizingWindows.Add(new ResizingWindow(_snappingWindows[resizebleItem],
						item, resizebleWindows[resizebleItem]));
					currentWindows.Remove(_snappingWindows[resizebleItem]);

					// A form can be attached along several edges; its starting bounds are recorded
					// once.
					if (!_currentWindowsBounds.ContainsKey(resizebleItem))
						_currentWindowsBounds.Add(resizebleItem, resizebleItem.Bounds);
				}

				_resizingWindows.Add(new ResizingWindow(_snappingWindows[_leadingWindow], item, item));
				currentWindows.Remove(_snappingWindows[_leadingWindow]);

				foreach (var adapter in currentWindows)
				{
					if (adapter.Window.Visible && isFitTopMostRule(adapter.Window))
					{
						foreach (var rectangle in adapter.SnappingRectangles)
						{
							if ((rectangle.Mode & SnappingMode.Passive) != 0)
							{
								if (item == WindowEdges.Right)
									_rightTargetsForResize.Add(new TargetRectangle(rectangle, adapter.Window));

								if (item == WindowEdges.Left)
									_leftTargetsForResize.Add(new TargetRectangle(rectangle, adapter.Window));

								if (item == WindowEdges.Top)
									_topTargetsForResize.Add(new TargetRectangle(rectangle, adapter.Window));

								if (item == WindowEdges.Bottom)
									_bottomTargetsForResize.Add(new TargetRectangle(rectangle, adapter.Window));
							}
						}
					}
				}
			}

			// findResizebleWindows skips the leader, so this key is not yet present.
			_currentWindowsBounds.Add(_leadingWindow, _leadingWindow.Bounds);

			fillAllTargets();

			// Screens are appended after the form targets in every list.
			_allTargetsForResize.AddRange(tempTargetForResize);
			_rightTargetsForResize.AddRange(tempTargetForResize);
			_leftTargetsForResize.AddRange(tempTargetForResize);
			_topTargetsForResize.AddRange(tempTargetForResize);
			_bottomTargetsForResize.AddRange(tempTargetForResize);
		}

		private void fillAllTargets()
		{
			// Collects Passive rectangles of every visible non-leading form passing the topmost
			// rule, whether or not it resizes with the leader.
			foreach (var item in new List<WindowAdapter>(_snappingWindows.Values))
			{
				if (item.Window.Visible && !ReferenceEquals(item.Window, _leadingWindow) && isFitTopMostRule(item.Window))
				{
					foreach (var rectangle in item.SnappingRectangles)
					{
						if ((rectangle.Mode & SnappingMode.Passive) != 0)
							_allTargetsForResize.Add(new TargetRectangle(rectangle, item.Window));
					}
				}
			}
		}

		private void resetResizingParameters()
		{
			// Called by processMoving and at the end of an operation; _mainWindow and the size
			// caches are not touched here.
			_resizingWindows.Clear();
			_currentWindowsBounds.Clear();
			_rightTargetsForResize.Clear();
			_leftTargetsForResize.Clear();
			_topTargetsForResize.Clear();
			_bottomTargetsForResize.Clear();
			_allTargetsForResize.Clear();
		}

		private void resizeWindows(Point offset)
		{
			// The subset test keeps entries whose leader edge is among the dragged edges; entries
			// with no edge also pass. Example: dragging Right|Bottom selects entries for Right and
			// Bottom but not Left or Top. The leader is skipped because its bounds go through
			// e.Bounds.
			foreach (var windows in _resizingWindows)
			{
				if (!ReferenceEquals(windows.Window, _leadingWindow) &&
					(windows.LeadingWindowEdge | _resizingEdge) == _resizingEdge)
					windows.Window.Bounds = offsetEdge(windows.Window.Bounds, windows.InitialBounds, windows.ResizingEdge, offset);
			}
		}

		private void setCurrentWindowBounds(Point offset)
		{
			// Two passes because a form can have several entries, such as the leader's Right and
			// Bottom entries in a corner drag: the first pass resets each such form to its initial
			// bounds, the second applies each entry's edge in turn, so later entries add to
			// earlier ones instead of starting over.
			foreach (var item in _resizingWindows)
			{
				if ((item.LeadingWindowEdge | _resizingEdge) == _resizingEdge)
					_currentWindowsBounds[item.Window] = item.InitialBounds;
			}

			foreach (var item in _resizingWindows)
			{
				if ((item.LeadingWindowEdge | _resizingEdge) == _resizingEdge)
					_currentWindowsBounds[item.Window] = offsetEdge(_currentWindowsBounds[item.Window], item.InitialBounds, item.ResizingEdge, offset);
			}
		}

		private Rectangle offsetEdge(Rectangle rectangle, Rectangle initialRect, WindowEdges edge,
			Point offset)
		{
			// Only the fields of the given edges change; others keep the values of rectangle. Left
			// wins over Right and Top over Bottom. Example: initial (100,50,200,150), offset
			// (20,-10): Left gives X 120, Width 180; Right gives Width 220; Top gives Y 40, Height
			// 160; Bottom gives Height 140.
			if ((edge & WindowEdges.Left) == WindowEdges.Left)
			{
				rectangle.X = initialRect.Left + offset.X;
				rectangle.Width = initialRect.Width - offset.X;
			}
			else
			{
				if ((edge & WindowEdges.Right) == WindowEdges.Right)
					rectangle.Width = initialRect.Width + offset.X;
			}

			if ((edge & WindowEdges.Top) == WindowEdges.Top)
			{
				rectangle.Y = initialRect.Top + offset.Y;
				rectangle.Height = initialRect.Height - offset.Y;
			}
			else
			{
				if ((edge & WindowEdges.Bottom) == WindowEdges.Bottom)
					rectangle.Height = initialRect.Height + offset.Y;
			}

			return rectangle;
		}

		private Point defineOffset(Rectangle initial, Rectangle current, WindowEdges edge)
		{
			// Inverse of offsetEdge: how far each dragged edge has moved from its initial
			// position, with the same Left and Top precedence. Example: initial Right 400, current
			// Right 412, edge Right gives (12,0).
			Point offset = new Point(0, 0);

			if ((edge & WindowEdges.Left) == WindowEdges.Left)
			{
				offset.X = current.Left - initial.Left;
			}
			else
			{
				if ((edge & WindowEdges.Right) == WindowEdges.Right)
					offset.X = current.Right - initial.Right;
			}

			if ((edge & WindowEdges.Top) == WindowEdges.Top)
			{
				offset.Y = current.Top - initial.Top;
			}
			else
			{
				if ((edge & WindowEdges.Bottom) == WindowEdges.Bottom)
					offset.Y = current.Bottom - initial.Bottom;
			}

			return offset;
		}

		private List<Point> defineResizebleLines(ResizingWindow window, WindowEdges edge)
		{
			// One point per initial snapping rectangle holding the coordinate of the given edge: X
			// for Left or Right, Y for Top or Bottom, the other coordinate left at 0.
			List<Point> lines = new List<Point>();
			foreach (var item in window.InitialSnappingRectangles)
			{
				Point point = new Point(0, 0);
				if ((edge & WindowEdges.Left) == WindowEdges.Left)
					point.X = item.Bounds.Left;
				else
				{
					if ((edge & WindowEdges.Right) == WindowEdges.Right)
						point.X = item.Bounds.Right;
				}

				if ((edge & WindowEdges.Top) == WindowEdges.Top)
					point.Y = item.Bounds.Top;
				else
				{
					if ((edge & WindowEdges.Bottom) == WindowEdges.Bottom)
						point.Y = item.Bounds.Bottom;
				}

				lines.Add(point);
			}

			return lines;
		}

		private Dictionary<Form, WindowEdges> getResizebleWindows(Form window, List<Point> lines)
		{
			var resizeblewindows = new Dictionary<Form, WindowEdges>();
			findResizebleWindows(window, resizeblewindows, lines);

			return resizeblewindows;
		}



		private void findResizebleWindows(Form primaryWindow, Dictionary<Form, WindowEdges> resizebleWindows,
			List<Point> lines)
		{
			// Depth-first search like findSnappedWindows, limited to forms that cluster with the
			// current one and have an edge on one of the lines. The search continues along lines
			// from the found form's matching edge, so a chain of forms sharing one edge line all
			// follow the leader. Example: leader's right edge at x = 500; a neighbour with Left
			// 500 gets Left, a form stacked below with Right 500 gets Right.
			foreach (var primaryRect in _snappingWindows[primaryWindow].SnappingRectangles)
			{
				foreach (var currentWindow in _snappingWindows.Keys)
				{
					if (isPairClustered(primaryWindow, currentWindow) &&
						!resizebleWindows.ContainsKey(currentWindow) && !ReferenceEquals(currentWindow, _leadingWindow))
					{
						foreach (var currentRect in _snappingWindows[currentWindow].SnappingRectangles)
						{
							WindowEdges resizebleEdge;
							if (formCluster(primaryRect, currentRect) && isResizeble(currentRect, lines, out resizebleEdge))
							{
								resizebleWindows.Add(currentWindow, resizebleEdge);
								ResizingWindow resizingWindow = new ResizingWindow(_snappingWindows[currentWindow], resizebleEdge, 
									resizebleEdge);
								List<Point> resizableLines = defineResizebleLines(resizingWindow, resizebleEdge);
								findResizebleWindows(currentWindow, resizebleWindows, resizableLines);
								// The first matching rectangle decides the form's edge.
								break;
							}
						}
					}
				}
			}
		}

		private bool isResizeble(SnappingRectangle rectangle, List<Point> lines, out WindowEdges resizebleEdge)
		{
			// Tests each line in order, checking Left, Right, Top, then Bottom; the first line
			// with a match returns true with that edge.
			resizebleEdge = WindowEdges.None;

			foreach (Point item in lines)
			{
				if (rectangle.Bounds.Left == item.X)
					resizebleEdge = WindowEdges.Left;
				else
				{
					if (rectangle.Bounds.Right == item.X)
						resizebleEdge = WindowEdges.Right;
					else
					{
						if (rectangle.Bounds.Top == item.Y)
							resizebleEdge = WindowEdges.Top;
						else
						{
							if (rectangle.Bounds.Bottom == item.Y)
								resizebleEdge = WindowEdges.Bottom;
						}
					}
				}

				if (resizebleEdge != WindowEdges.None)
					return true;
			}

			return false;
		}

		private List<ResizingRelation> computeResizingRelations(Point windowOffset)
		{
			var result = new List<ResizingRelation>();

			// For each entry whose leader edge is being dragged, compares the form's working
			// bounds, with each rectangle's mode, against targets: every other form's rectangles
			// when resizing alone, or in a group only the targets for that leader edge. Entries
			// with no leader edge are skipped in group mode.
			foreach (ResizingWindow windowItem in _resizingWindows)
			{
				if ((windowItem.LeadingWindowEdge | _resizingEdge) == _resizingEdge)
				{
					foreach (var sourceRectangle in windowItem.InitialSnappingRectangles)
					{
						List<TargetRectangle> tmpTargets;
						if (!_groupOperation)
						{
							tmpTargets = _allTargetsForResize;
						}
						else
						{
							if ((windowItem.LeadingWindowEdge & WindowEdges.Left) == WindowEdges.Left)
								tmpTargets = _leftTargetsForResize;
							else
							{
								if ((windowItem.LeadingWindowEdge & WindowEdges.Right) == WindowEdges.Right)
									tmpTargets = _rightTargetsForResize;
								else
								{
									if ((windowItem.LeadingWindowEdge & WindowEdges.Top) == WindowEdges.Top)
										tmpTargets = _topTargetsForResize;
									else
									{
										if ((windowItem.LeadingWindowEdge & WindowEdges.Bottom) == WindowEdges.Bottom)
											tmpTargets = _bottomTargetsForResize;
										else
											continue;
									}
								}
							}
						}

						SnappingRectangle srcRectangle = new SnappingRectangle(_currentWindowsBounds[windowItem.Window],
							sourceRectangle.Mode);

						foreach (TargetRectangle target in tmpTargets)
						{
							Rectangle bounds;
							// A target owned by a form being resized uses that form's working
							// bounds, so snapping follows its moved edge.
							if (target.Window != null && _currentWindowsBounds.ContainsKey(target.Window))
								bounds = _currentWindowsBounds[target.Window];
							else
							{
								bounds = target.SnappingRectangle.Bounds;
							}

							SnappingRectangle currTarget = new SnappingRectangle(bounds, target.SnappingRectangle.Mode);

							var offset = getResizingOffset(currTarget, srcRectangle, windowItem.ResizingEdge);
							if (offset.X != int.MaxValue || offset.Y != int.MaxValue)
							{
								Point currWindowOffset = new Point(0, 0);
								if (offset.X != int.MaxValue)
									currWindowOffset.X = offset.X;

								if (offset.Y != int.MaxValue)
									currWindowOffset.Y = offset.Y;

								windowOffset.Offset(currWindowOffset);
								// Each relation keeps the working bounds so
								// computeOptimalResizingOffset tests the result from the same
								// starting point.
								result.Add(new ResizingRelation(currTarget, sourceRectangle, offset, windowItem.ResizingEdge,
									_currentWindowsBounds[windowItem.Window]));
								windowOffset.Offset(-currWindowOffset.X, -currWindowOffset.Y);
							}
						}
					}
				}
			}

			return result;
		}


		private Point getResizingOffset(SnappingRectangle target, SnappingRectangle window, WindowEdges edge)
		{
			// Only the moving edge is compared, on one axis, against the target's two parallel
			// edges within SnappingDistance; the other axis stays int.MaxValue. Example with
			// distance 10: a Left edge at 205 and a target Right of 200 gives X = -5, pulling the
			// edge flush.
			Point result = new Point(int.MaxValue, int.MaxValue);

			if ((window.Mode & SnappingMode.Active) == 0)
				return result;

			if ((edge & WindowEdges.Left) == WindowEdges.Left)
			{
				result.X = computeMinimumDelta(target.Bounds.Right - window.Bounds.Left, result.X);
				result.X = computeMinimumDelta(target.Bounds.Left - window.Bounds.Left, result.X);
			}
			else
			{
				if ((edge & WindowEdges.Right) == WindowEdges.Right)
				{
					result.X = computeMinimumDelta(target.Bounds.Right - window.Bounds.Right, result.X);
					result.X = computeMinimumDelta(target.Bounds.Left - window.Bounds.Right, result.X);
				}
				else
				{
					if ((edge & WindowEdges.Top) == WindowEdges.Top)
					{
						result.Y = computeMinimumDelta(target.Bounds.Top - window.Bounds.Top, result.Y);
						result.Y = computeMinimumDelta(target.Bounds.Bottom - window.Bounds.Top, result.Y);
					}
					else
					{
						if ((edge & WindowEdges.Bottom) == WindowEdges.Bottom)
						{
							result.Y = computeMinimumDelta(target.Bounds.Top - window.Bounds.Bottom, result.Y);
							result.Y = computeMinimumDelta(target.Bounds.Bottom - window.Bounds.Bottom, result.Y);
						}
					}
				}
			}

			return result;
		}
		#endregion

		#region compute minimum and maximum sizes from cache

		private Size getMinimumSizeForWindow(ResizingWindow window)
		{
			// The form's MinimumSize is read once per entry and reused for every later event of
			// the operation.
			if (_minimumSizesCache.ContainsKey(window))
				return _minimumSizesCache[window];

			Size size = window.Window.MinimumSize;
			_minimumSizesCache.Add(window, size);
			return size;
		}

		private Size getMaximumSizeForWindow(ResizingWindow window)
		{
			if (_maximumSizesCache.ContainsKey(window))
				return _maximumSizesCache[window];

			Size size = window.Window.MaximumSize;
			_maximumSizesCache.Add(window, size);
			return size;
		}

		private void clearMinimumAndMaximumSizesCache()
		{
			// Called at the end of each operation so the next one reads fresh limits.
			_minimumSizesCache.Clear();
			_maximumSizesCache.Clear();
		}

		#endregion

		#region checking valid state

		private bool isValidOffset(Point offset)
		{
			WindowEdges invalidEdge;
			return isValidOffset(offset, out invalidEdge);
		}

		private bool isValidOffset(Point offset, out WindowEdges invalidEdge)
		{
			// Checks every participating entry's would-be bounds against its form's MinimumSize
			// and MaximumSize, where a maximum of 0 means no limit. A height failure sets Top and
			// Bottom, a width failure Left and Right; processResizing uses these to decide which
			// axis of the offset to restore.
			invalidEdge = WindowEdges.None;

			bool isValid = true;

			foreach (var windowItem in _resizingWindows)
			{
				if ((windowItem.LeadingWindowEdge | _resizingEdge) == _resizingEdge)
				{
					// result x, y, width and height of the window
					Rectangle tmpRect = offsetEdge(windowItem.Window.Bounds, windowItem.InitialBounds, windowItem.ResizingEdge, offset);

					// get constraint size of the windows, that we have not had to ask again
					Size minumumSize = getMinimumSizeForWindow(windowItem);
					Size maximumSize = getMaximumSizeForWindow(windowItem);

					// check window dependence on minimum and maximum sizes of the window
					if (((tmpRect.Height > maximumSize.Height && maximumSize.Height != 0) || 
						(tmpRect.Height < minumumSize.Height)))
					{
						invalidEdge |= WindowEdges.Top | WindowEdges.Bottom;
						isValid = false;
					}

					if ((tmpRect.Width > maximumSize.Width && maximumSize.Width != 0) || 
						(tmpRect.Width < minumumSize.Width))
					{
						invalidEdge |= WindowEdges.Left | WindowEdges.Right;
						isValid = false;
					}
				}
			}
			return isValid; 
		}



		#endregion

		private Point computeOptimalResizingOffset(List<ResizingRelation> resizingRelations)
		{
			Point finalWindowOffset;

			// Same selection and pruning as computeOptimalMovingOffset, except that validation
			// starts from each relation's stored working bounds and moves only the chosen
			// relations' edges.
			while (true)
			{
				finalWindowOffset = new Point(int.MaxValue, int.MaxValue);
				int indexX, indexY;
				indexX = indexY = -1;

				for (int i = 0; i < resizingRelations.Count; i++)
				{
					if (!resizingRelations[i].Deleted)
					{
						var offset = resizingRelations[i].Offset;
						if (Math.Abs(offset.X) < Math.Abs(finalWindowOffset.X))
						{
							finalWindowOffset.X = offset.X;
							indexX = i;
						}

						if (Math.Abs(offset.Y) < Math.Abs(finalWindowOffset.Y))
						{
							finalWindowOffset.Y = offset.Y;
							indexY = i;
						}
					}
				}

				if (finalWindowOffset.X == int.MaxValue)
					finalWindowOffset.X = 0;

				if (finalWindowOffset.Y == int.MaxValue)
					finalWindowOffset.Y = 0;

				bool isValidX, isValidY;

				isValidX = isValidY = false;

				// The edges of both chosen relations are combined, so testing the X relation also
				// moves its rectangle along the Y relation's edge, as the final result will.
				WindowEdges edges = WindowEdges.None;

				if (indexX >= 0)
					edges |= resizingRelations[indexX].Edge;

				if (indexY >= 0)
					edges |= resizingRelations[indexY].Edge;				

				SnappingRectangle xRect, yRect;

				if (indexX >= 0)
				{
					xRect = resizingRelations[indexX].Window;
					xRect.Bounds = resizingRelations[indexX].CurrentWindowBounds;
					xRect.Bounds = offsetEdge(xRect.Bounds, xRect.Bounds, edges, finalWindowOffset);

					isValidX = areSnapped(resizingRelations[indexX].Target, xRect);
				}

				if (indexY >= 0)
				{
					yRect = resizingRelations[indexY].Window;
					yRect.Bounds = resizingRelations[indexY].CurrentWindowBounds;
					yRect.Bounds = offsetEdge(yRect.Bounds, yRect.Bounds, edges, finalWindowOffset);
					isValidY = areSnapped(resizingRelations[indexY].Target, yRect);
				}

				if (!isValidX && indexX >= 0)
				{
					resizingRelations[indexX].Deleted = true;
				}

				if (!isValidY && indexY >= 0)
				{
					resizingRelations[indexY].Deleted = true;
				}

				if ((indexX < 0 || isValidX) && (indexY < 0 || isValidY))
					break;
			}
			return finalWindowOffset;
		}
	}
}
