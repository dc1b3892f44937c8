using System.Drawing;

namespace QUAREVIA.Framework.UI.Nugget
{
    /// <summary>
    /// Per-paint options passed to a view.
    /// </summary>
    public class NuggetRenderFlags
    {
        private bool _drawBackground = false;
        /// <summary>
        /// Empty until the host sets it, so views should not assume a usable size.
        /// </summary>
        private Size _size = Size.Empty;

        /// <summary>
        /// Specifies whether nugget must draw background or not.
        /// </summary>
        /// <remarks>
        /// You should use <see cref="DrawBackground"/> flag to optimize performance of the nugget rendering.
        /// For instance if <see cref="DrawBackground"/> isn't set nugget could omit drawing background.
        /// </remarks>
        public bool DrawBackground
        {
            get { return _drawBackground; }
            set { _drawBackground = value; }
        }

        public Size Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }
    }
}
