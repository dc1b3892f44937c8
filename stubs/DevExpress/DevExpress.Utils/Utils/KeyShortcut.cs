// Stands in for the DevExpress library: a key combination bound to an editor button.
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>A key combination.</summary>
    public class KeyShortcut
    {
        /// <summary>Creates a shortcut for a key combination; <see cref="Keys.None"/> is no shortcut.</summary>
        public KeyShortcut(Keys key)
        {
            Key = key;
        }

        /// <summary>The key combination.</summary>
        internal Keys Key { get; }
    }
}
