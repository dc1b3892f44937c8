// Stands in for the DevExpress library: what lies under a point of an editor.
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>Parts of an editor a point can hit.</summary>
    public enum EditHitTest { None, MaskBox, Button }

    /// <summary>What lies under a point of an editor.</summary>
    public class EditHitInfo
    {
        /// <summary>Creates a hit on nothing at a point.</summary>
        public EditHitInfo(Point hitPoint)
        {
            HitPoint = hitPoint;
        }

        internal EditHitInfo(EditHitTest hitTest, Point hitPoint, object hitObject)
            : this(hitPoint)
        {
            HitTest = hitTest;
            HitObject = hitObject;
        }

        /// <summary>The point tested.</summary>
        public Point HitPoint { get; }

        /// <summary>The part hit.</summary>
        public EditHitTest HitTest { get; private set; }

        /// <summary>The object hit, such as the paint data of a button.</summary>
        public object HitObject { get; private set; }

        /// <summary>Sets the part hit.</summary>
        protected internal void SetHitTest(EditHitTest hitTest)
        {
            HitTest = hitTest;
        }

        /// <summary>Sets the object hit.</summary>
        protected internal void SetHitObject(object hitObject)
        {
            HitObject = hitObject;
        }
    }

    /// <summary>The laid out buttons of one side of a button editor.</summary>
    public class EditorButtonObjectCollection : Collection<EditorButtonObjectInfoArgs>
    {
    }
}
