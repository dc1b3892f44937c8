/*
 * Records that one snapping rectangle is attached to a target rectangle at a fixed offset. A
 * Deleted mark lets the relation be flagged without removing it from its collection.
 */
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <summary>
    /// Target, Window and Offset are fixed by the constructor. Only Deleted can change afterwards.
    /// </summary>
    public class SnappingRelation
    {
        /// <summary>
        /// Both rectangles are struct copies taken at construction, so later changes to the
        /// originals do not reach the relation.
        /// </summary>
        private SnappingRectangle _target;
        private SnappingRectangle _window;
        private Point _offset;
        private bool _deleted;

        #region Properties
        public SnappingRectangle Target
        {
            get { return _target; }
        }

        public SnappingRectangle Window
        {
            get { return _window; }
        }

        public Point Offset
        {
            get { return _offset; }
        }

        public bool Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }
        #endregion

        public SnappingRelation(SnappingRectangle target, SnappingRectangle window, Point offset)
        {
            _target = target;
            _window = window;
            _offset = offset;
        }
    }
}
