/*
 * Presents one drawn Label, which is not a real control, to accessibility clients as read-only
 * static text. Its screen bounds come from the label's location and measured text size, converted
 * through the parent control. Its name is the override text when one is given, otherwise the
 * label's current text. Its description is the user-friendly name, and its accessible parent is
 * the parent control's accessibility object.
 */
using System.Drawing;
using QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.Controls
{
    internal sealed class LabelAcc : global::System.Windows.Forms.AccessibleObject
    {
        private readonly Label _owner;
        private readonly global::System.Windows.Forms.Control _parent;
        private readonly string _userFriendlyName;
        private readonly string _overridenText;

        /// <summary>
        /// Owner, parent and a non-empty userFriendlyName are checked by Guard before being stored;
        /// overridenText defaults to empty, which makes Name fall back to the label's live text.
        /// </summary>
        public LabelAcc(Label owner, global::System.Windows.Forms.Control parent, string userFriendlyName, string overridenText = "")
        {
            Guard.ArgumentNotNull(owner, "owner");
            Guard.ArgumentNotNull(parent, "parent");
            Guard.ArgumentNotNullOrEmpty(userFriendlyName, "userFriendlyName");

            _owner = owner;
            _parent = parent;
            _userFriendlyName = userFriendlyName;
            _overridenText = overridenText;
        }

        #region System.Windows.Forms.AccessibleObject members
        public override Rectangle Bounds
        {
            get
            {
                // The label location is in the parent's client coordinates, so RectangleToScreen
                // converts it; the size is the measured text, so bounds follow text changes.
                var rectInParent = new Rectangle(_owner.Location, _owner.MeasureTextSize());
                return _parent.RectangleToScreen(rectInParent);
            }
        }

        public override string Name
        {
            get
            {
                // For example, the connecting-to label passes "Connecting to Host", so readers get
                // a stable name instead of the changing formatted status line.
                if (!string.IsNullOrEmpty(_overridenText))
                    return _overridenText;

                return _owner.Text;
            }
        }

        public override global::System.Windows.Forms.AccessibleObject Parent
        {
            get
            {
                return _parent.AccessibilityObject;
            }
        }

        public override global::System.Windows.Forms.AccessibleRole Role
        {
            get
            {
                return global::System.Windows.Forms.AccessibleRole.StaticText;
            }
        }

        public override global::System.Windows.Forms.AccessibleStates State
        {
            get
            {
                return global::System.Windows.Forms.AccessibleStates.ReadOnly;
            }
        }

        public override string Description
        {
            get
            {
                return _userFriendlyName;
            }
        }
        #endregion
    }
}
