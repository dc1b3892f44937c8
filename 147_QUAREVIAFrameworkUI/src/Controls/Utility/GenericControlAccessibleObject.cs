using System.Collections.Generic;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// The accessible object of a control that exposes a given list of children, for controls
    /// that paint their parts themselves instead of hosting child controls.
    /// </summary>
    public class GenericControlAccessibleObject : Control.ControlAccessibleObject
    {
        private readonly List<AccessibleObject> _children;

        public GenericControlAccessibleObject(Control owner, List<AccessibleObject> children)
            : base(owner)
        {
            _children = children;
        }

        public override int GetChildCount()
        {
            return _children.Count;
        }

        public override AccessibleObject GetChild(int index)
        {
            return _children[index];
        }
    }
}
