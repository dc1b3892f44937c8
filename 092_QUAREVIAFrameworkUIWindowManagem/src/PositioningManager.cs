/*
 * Moves WinForms windows back toward a screen's working area when they lie outside every screen on
 * some axis. Each public overload feeds calculateWindowOffset, which derives a per-axis shift for
 * each screen with calculateRangeOffset and keeps the shift with the smallest sum of absolute X
 * and Y. Minimized and maximized windows are left alone. Rectangles come from the form itself when
 * it implements IPositioningData, otherwise from its bounds. A counter shared by all overloads
 * turns corrections into no-ops between Suspend and its matching Resume.
 */
using QUAREVIA.Framework.UI.Controls.Screen;
using QUAREVIA.Framework.UI.Controls.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.WindowPositioning
{
    public class PositioningManager : IPositioningManager
    {
        /// <summary>
        /// Width in pixels that getPositioningData uses, with CAPTION_HEIGHT, to derive rectangles
        /// from the bounds of forms that don't implement IPositioningData.
        /// </summary>
        private const int MIN_VISIBLE_HEADER_WIDTH = 35;
        private const int CAPTION_HEIGHT = 30;
        /// <summary>
        /// Source of the screens checked; it starts as the shared instance and can be replaced
        /// through SetScreenProvider.
        /// </summary>
        private IScreenProvider _screenProvider = ScreenProvider.Instance;
        /// <summary>
        /// Number of Suspend calls not yet matched by Resume; corrections run only while it is
        /// zero.
        /// </summary>
        private int _suspendCount;

        public void CorrectPosition(Form window, Rectangle testRectangle, Rectangle visibleRectangle)
        {
            if (window == null)
            {
                throw new ArgumentNullException(nameof (window));
            }
            // Minimized and maximized windows keep the place the system gives them, so only Normal
            // windows are moved.
            if (isSuspended || window.WindowState != FormWindowState.Normal)
            {
                return;
            }
            
            Point offset = calculateWindowOffset(window, testRectangle, visibleRectangle);
            
            // A zero offset means the window already reaches some screen, so Location is left
            // untouched.
            if (getLength(offset) == 0)
                return;
            
            window.Location = window.Location.Add(offset);
        }

        public void CorrectPosition(Form window)
        {
            if (window == null)
            {
                throw new ArgumentNullException(nameof (window));
            }
            // Checked here too, so suspended calls skip building positioning data.
            if (isSuspended)
            {
                return;
            }
            
            var positioningData = getPositioningData(window);
            CorrectPosition(window, positioningData.TestVisibilityRectangle, positioningData.AlwaysVisibleRectangle);
        }

        /// <summary>
        /// Moves all windows of the cluster by one common offset, which keeps their layout relative
        /// to each other. The offset chosen is the smallest that any Normal window needs, so if one
        /// window already reaches a screen, none is moved.
        /// </summary>
        public void CorrectPosition(IList<Form> cluster)
        {
            if	(cluster == null)
            {
                throw new ArgumentNullException(nameof (cluster));
            }
            if (isSuspended)
            {
                return;
            }
            
            Point? minOffset = null;
            
            foreach (Form window in cluster)
            {
                if (window == null)
                {
                    // Nulls are rejected in this first pass, before any window has moved, so the
                    // second loop needs no check.
                    throw new ArgumentNullException(nameof (cluster), "Null element of cluster");
                }
                if (window.WindowState != FormWindowState.Normal)
                {
                    continue;
                }
                
                var positioningData = getPositioningData(window);
                
                Point offset = calculateWindowOffset(window, positioningData.TestVisibilityRectangle, positioningData.AlwaysVisibleRectangle);
                
                if (!minOffset.HasValue || getLength(offset) < getLength(minOffset.Value))
                    minOffset = offset;
            }

            // The cluster stays in place when it has no Normal window or when one of its windows
            // needs no shift.
            if (!minOffset.HasValue || getLength(minOffset.Value) == 0)
                return;
            
            foreach (Form window in cluster)
            {
                if (window.WindowState != FormWindowState.Normal)
                {
                    continue;
                }
                window.Location = window.Location.Add(minOffset.Value);
            }
        }

        public void Suspend()
        {
            // Calls nest: each Suspend must be matched by one Resume before corrections run again.
            if (_suspendCount == int.MaxValue)
                throw new InvalidOperationException("Cannot suspend activity. The maximum limit has been reached");
            _suspendCount++;
        }
        
        public void Resume()
        {
            // A Resume without a pending Suspend throws instead of letting the counter go
            // negative.
            if (_suspendCount <= 0)
                throw new InvalidOperationException("Cannot resume activity. PositioningManager is not in the suspended state");
            _suspendCount--;
        }

        private bool isSuspended => _suspendCount > 0;

        /// <summary>
        /// Returns the smallest shift over all screens, as ranked by getLength. With no screens it
        /// returns Point.Empty, and the window stays put.
        /// </summary>
        private Point calculateWindowOffset(Form window, Rectangle testRectangle, Rectangle visibleRectangle)
        {
            Point? minOffset = null;
            foreach(var screen in _screenProvider.AllScreens)
            {
                Point offset = new Point();
                
                Rectangle screenWorkingArea = screen.WorkingArea;
            
                var hScreenRange = new Range(screenWorkingArea.Left, screenWorkingArea.Right);
                var hWinSprRange = new Range(testRectangle.Left, testRectangle.Right);
                // An axis is corrected only when the test rectangle doesn't overlap the screen on
                // that axis, and ranges that merely touch count as not overlapping. The shift
                // itself is computed from the visible rectangle.
                if (!hScreenRange.IntersectsWith(hWinSprRange))
                {
                    var hWinSprVisibleRange = new Range(visibleRectangle.Left, visibleRectangle.Right);
                    offset.X = calculateRangeOffset(hScreenRange, hWinSprVisibleRange);
                }
            
                var vScreenRange = new Range(screenWorkingArea.Top, screenWorkingArea.Bottom);
                var vWinSprRange = new Range(testRectangle.Top, testRectangle.Bottom);
                if (!vScreenRange.IntersectsWith(vWinSprRange))
                {
                    var vWinSprVisibleRange = new Range(visibleRectangle.Top, visibleRectangle.Bottom);
                    offset.Y = calculateRangeOffset(vScreenRange, vWinSprVisibleRange);
                }

                // Ties keep the earlier screen, because only a strictly shorter offset replaces
                // the current one.
                if (!minOffset.HasValue || getLength(offset) < getLength(minOffset.Value))
                    minOffset = offset;
            }

            return minOffset ?? Point.Empty;
        }

        /// <summary>
        /// Span of integers from Begin to End along one axis; Contract moves both ends inward by
        /// the given amount.
        /// </summary>
        internal struct Range
        {
            private int _begin;
            private int _end;

            public int Begin => _begin;

            public int End => _end;

            public int Length => _end - _begin;

            public Range(int begin, int end)
            {
                _begin = begin;
                _end = end;
            }

            public bool ContainsInclusively(int value)
            {
                return _begin <= value && value <= _end;
            }

            public void Contract(int value)
            {
                _begin = _begin + value;
                _end = _end - value;
            }

            public bool IntersectsWith(Range range)
            {
                // The comparison is strict, so ranges that only share an endpoint, like [0,10] and
                // [10,20], don't intersect.
                return _begin < range._end && range._begin < _end;
            }

            public override string ToString()
            {
                return $"Begin: {_begin}; End: {_end}";
            }
        }

        /// <summary>
        /// Returns how far to move the window range so it overlaps the screen range by at least one
        /// pixel. Its Begin may lie anywhere in [screen.Begin - Length + 1, screen.End - 1], and
        /// outside that it is moved to the nearer bound. Example: screen [0,1920] and window
        /// [2000,2100] give bounds [-99,1919], so the result is 1919 - 2000 = -81; window
        /// [-300,-200] gives -99 - (-300) = 201.
        /// </summary>
        private static int calculateRangeOffset(Range screen, Range window)
        {
            var effectiveScreenForWindowBegin = new Range(screen.Begin - window.Length, screen.End);
            effectiveScreenForWindowBegin.Contract(1);
            if (effectiveScreenForWindowBegin.ContainsInclusively(window.Begin))
                return 0;
            
            return window.Begin < effectiveScreenForWindowBegin.Begin ?
                effectiveScreenForWindowBegin.Begin - window.Begin :
                effectiveScreenForWindowBegin.End - window.Begin;
        }

        private static int getLength(Point offset)
        {
            // Manhattan length, used to rank candidate offsets; for example, (3, -4) gives 7.
            return Math.Abs(offset.X) + Math.Abs(offset.Y);
        }

        private static IPositioningData getPositioningData(Form window)
        {
            // Forms that implement IPositioningData supply their own rectangles; others get both
            // rectangles derived from Bounds.
            if (window is IPositioningData pos)
                return pos;
			
            // Min and Max keep mX at most Right - 1 and mX2 at least Left + 1 when the window is
            // narrower than twice MIN_VISIBLE_HEADER_WIDTH.
            var mX = Math.Min(window.Bounds.X + MIN_VISIBLE_HEADER_WIDTH, window.Bounds.Right - 1);
            var mX2 = Math.Max(window.Bounds.Right - MIN_VISIBLE_HEADER_WIDTH, window.Bounds.Left + 1);
            
            var testRect = Rectangle.FromLTRB(mX, window.Bounds.Y + CAPTION_HEIGHT - 1, mX2, window.Bounds.Y + 1);
            var visibleRect = Rectangle.FromLTRB(window.Bounds.Right - 1, window.Bounds.Y + CAPTION_HEIGHT - 1, window.Bounds.Left + 1, window.Bounds.Y + 1); 
            return new PositioningData(testRect, visibleRect);
        }

        /// <summary>
        /// Replaces the screen source; null is rejected, so _screenProvider never becomes null.
        /// </summary>
        internal void SetScreenProvider(IScreenProvider screenProvider)
        {
            if (screenProvider == null)
                throw new ArgumentNullException(nameof(screenProvider));
            _screenProvider = screenProvider;
        }

        /// <summary>
        /// Holder that getPositioningData returns for forms without their own IPositioningData.
        /// </summary>
        internal struct PositioningData : IPositioningData
        {
            private Rectangle _testRectangle;
            private Rectangle _visibleRectangle;

            public Rectangle TestVisibilityRectangle => _testRectangle;

            public Rectangle AlwaysVisibleRectangle => _visibleRectangle;

            public PositioningData(Rectangle testRectangle, Rectangle visibleRectangle)
            {
                _testRectangle = testRectangle;
                _visibleRectangle = visibleRectangle;
            }
        }
    }
}
