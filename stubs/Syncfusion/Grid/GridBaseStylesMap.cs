// Stand-in for Syncfusion.Windows.Forms.Grid.GridBaseStylesMap (Syncfusion.Grid.Windows): the base
// styles of a grid, by name.

using System;
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// The named base styles of a grid.
    /// </summary>
    public sealed class GridBaseStylesMap
    {
        private readonly Dictionary<string, GridBaseStyle> _styles = new Dictionary<string, GridBaseStyle>(StringComparer.OrdinalIgnoreCase);
        private readonly Action _changed;

        internal GridBaseStylesMap(Action changed)
        {
            _changed = changed;
        }

        /// <summary>
        /// Adds the styles, each replacing one of the same name.
        /// </summary>
        public void AddRange(GridBaseStyle[] styles)
        {
            foreach (GridBaseStyle style in styles)
                _styles[style.Name ?? string.Empty] = style;
            _changed();
        }

        /// <summary>
        /// The style named <paramref name="name"/>, or null.
        /// </summary>
        internal GridStyleInfo Find(string name)
        {
            GridBaseStyle style;
            return name != null && _styles.TryGetValue(name, out style) ? style.StyleInfo : null;
        }
    }
}
