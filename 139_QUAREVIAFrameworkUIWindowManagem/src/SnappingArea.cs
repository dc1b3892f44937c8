using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <summary>Represents an area of rectangle side's.</summary>
    public struct SnappingArea
	{
        #region Private Fields.
        /// <summary>
        /// A struct: copies returned by a property are independent, so modifying one does not
        /// change the stored area.
        /// </summary>
        private System.Windows.Forms.Padding _padding;
        private SnappingMode _mode;
        #endregion
        /// <summary>Gets or sets padding.</summary>
        public System.Windows.Forms.Padding Padding
		{
            get { return _padding; }
            set { _padding = value; }
		}
        /// <summary>Gets or sets snapping mode.</summary>
        public SnappingMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        /// <summary>Initializes a new instance of the <see cref="SnappingArea" /> class.</summary>
        /// <param name="mode">Snapping mode.</param>
		public SnappingArea(SnappingMode mode) : this(System.Windows.Forms.Padding.Empty, mode)
		{
        }
        /// <summary>Initializes a new instance of the <see cref="SnappingArea" /> class.</summary>
        /// <param name="padding">Side's padding.</param>
        /// <param name="mode">Snapping mode.</param>
        public SnappingArea(System.Windows.Forms.Padding padding, SnappingMode mode)
        {
            _padding = padding;
            _mode = mode;
        }
    }
}
