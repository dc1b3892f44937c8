/*
 * Turns the snapping areas of a window that implements ISnappingWindow into snapping rectangles
 * computed from the window's current bounds. Each read of SnappingRectangles rebuilds the
 * rectangles. An area whose mode has both InnerSide and OuterSide set is split into two
 * rectangles, one outer-only and one inner-only, so each rectangle carries a single side.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    public class SnappingWindowRectanglesProvider : WindowAdapterBase, ISnappingRectanglesProvider
    {
        #region Fields
        private SnappingRectangle[] _snappingRectangles;
        #endregion

        #region Constructors
        public SnappingWindowRectanglesProvider(Form window)
            : base(window)
        {
            // The base constructor has already stored the window, so the reference is dropped
            // before throwing.
            if (!(window is ISnappingWindow))
            {
                ReleaseWindow();
                throw new ArgumentException("Window is not an ISnappingWindow", "window");
            }
        }
        #endregion

        #region Properties
        public SnappingRectangle[] SnappingRectangles
        {
            get
            {
                // Get access to prectangles of snapping areas
                SnappingArea[] areas = ((ISnappingWindow)Window).SnappingAreas;
                // Starts with one slot per area. A null areas array gives 0, and the loop then
                // returns an empty array.
                int count = areas == null ? 0 : areas.Length;

                // Expand snapping areas if necessary
                if (areas != null)
                {
                    foreach(SnappingArea area in areas)
                    {
                        // An area with both sides set needs one extra slot. Example: areas with
                        // modes BothSides and OuterSide give count 2 + 1 = 3.
                        if ((area.Mode & SnappingMode.BothSides) == SnappingMode.BothSides)
                        {
                            count++;
                        }
                    }
                }

                // Resize/create the array with the rectangles if necessary
                if (_snappingRectangles == null || _snappingRectangles.Length != count)
                {
                    // The array is reused whenever the count is unchanged, so every caller
                    // receives the same instance, overwritten in place on each read.
                    _snappingRectangles = new SnappingRectangle[count];
                }

                // Initialize the rectangles and return them
                int areaIndex = 0;
                // For a both-sides area the body also advances i, so each area fills one or two
                // slots while areaIndex moves by one.
                for (int i = 0; i < count; i++)
                {
                    SnappingArea area = areas[areaIndex];                           
                    // The rectangle comes from the window's bounds at the moment of the read and
                    // the area's padding.
                    Rectangle rect = MathUtilities.Contract(Window.Bounds, area.Padding);
                    if ((area.Mode & SnappingMode.BothSides) == SnappingMode.BothSides)
                    {
                        // Clears InnerSide and keeps every other flag (Active, Passive,
                        // Clustering). The next slot gets the inner-side copy with OuterSide
                        // cleared.
                        _snappingRectangles[i++] = new SnappingRectangle (
                                rect, 
                                (area.Mode & (~SnappingMode.InnerSide)));
                        _snappingRectangles[i] = new SnappingRectangle(
                                rect,
                                (area.Mode & (~SnappingMode.OuterSide)));
                    }
                    else
                    {
                        _snappingRectangles[i] = new SnappingRectangle(rect, areas[areaIndex].Mode);
                    }
                    areaIndex++;
                }

                return _snappingRectangles;
            }
        }
        #endregion
    }
}
