// Part of the stand-in for Syncfusion.Windows.Forms.Grid.GridModel (Syncfusion.Grid.Windows): which
// bound columns are hidden, by mapping name; a hidden column has width 0.

using System;
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Hidden columns of a grid model.
    /// </summary>
    public sealed class GridModelHideColsIndexer
    {
        private readonly HashSet<string> _hidden = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Action _changed;

        internal GridModelHideColsIndexer(Action changed)
        {
            _changed = changed;
        }

        /// <summary>
        /// Whether the column bound to <paramref name="mappingName"/> is hidden.
        /// </summary>
        public bool this[string mappingName]
        {
            get { return mappingName != null && _hidden.Contains(mappingName); }
            set
            {
                if (value)
                    _hidden.Add(mappingName);
                else
                    _hidden.Remove(mappingName);
                _changed();
            }
        }
    }
}
