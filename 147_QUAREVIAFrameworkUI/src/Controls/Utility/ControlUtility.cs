using System.Collections.Generic;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Helpers for the properties of self-painting controls.
    /// </summary>
    public static class ControlUtility
    {
        /// <summary>
        /// Stores <paramref name="value"/> in <paramref name="field"/> and repaints
        /// <paramref name="control"/>, when the value differs from the stored one.
        /// </summary>
        /// <returns>Whether the value changed.</returns>
        public static bool UpdateVisualProperty<T>(ref T field, T value, Control control)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            if (control != null)
            {
                control.Invalidate();
            }
            return true;
        }
    }
}
