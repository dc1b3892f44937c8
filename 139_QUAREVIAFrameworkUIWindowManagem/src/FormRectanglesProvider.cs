/*
 * Presents the adapted form as one BothSides snapping rectangle created in the constructor. Each
 * read copies the form's current bounds into that element and returns the same array.
 */
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    public class FormRectanglesProvider : WindowAdapterBase, ISnappingRectanglesProvider
    {
        #region Fields
        private SnappingRectangle[] _snappingRectangles;
        #endregion

        #region Constructor
        public FormRectanglesProvider(Form window)
            : base(window)
        {
            _snappingRectangles = new SnappingRectangle[] { 
                new SnappingRectangle(Window.Bounds, SnappingMode.BothSides)
                };
        }
        #endregion

        #region Properties
        public SnappingRectangle[] SnappingRectangles
        {
            get
            {
                // The array always exists here, so no null check is needed. Only the bounds are
                // refreshed; the mode stays as constructed whatever the window state.
                _snappingRectangles[0].Bounds = Window.Bounds;
                return _snappingRectangles;
            }
        }
        #endregion
    }
}
