// Stands in for the DevExpress grid: a band of a banded grid view, a header over columns or over child bands.
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>
    /// A band: a header over its columns, or over its child bands. A band without child bands
    /// is as wide as its shown columns, or as its own width without columns; a band with child
    /// bands is as wide as its shown children.
    /// </summary>
    public class GridBand
    {
        private string _caption = string.Empty;
        private bool _visible = true;
        private int _width = 75;
        private FixedStyle _fixed;

        /// <summary>Creates a band without columns and children.</summary>
        public GridBand()
        {
            Children = new GridBandCollection(null, this);
            Columns = new GridBandColumnCollection(this);
            AppearanceHeader.Changed += (sender, e) => OnChanged();
        }

        /// <summary>The header text.</summary>
        public string Caption
        {
            get => _caption;
            set { _caption = value ?? string.Empty; OnChanged(); }
        }

        /// <summary>The band's name.</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>Whether the band shows.</summary>
        public bool Visible
        {
            get => _visible;
            set { _visible = value; OnChanged(); }
        }

        /// <summary>The width: of the shown children, else of the shown columns, else as set. Setting it on a band with columns scales them to it.</summary>
        public int Width
        {
            get
            {
                if (HasChildren)
                    return Children.Where(band => band.Visible).Sum(band => band.Width);
                var columns = Columns.Where(column => column.Visible).ToList();
                return columns.Count > 0 ? columns.Sum(column => column.Width) : _width;
            }
            set
            {
                _width = System.Math.Max(1, value);
                var columns = Columns.Where(column => column.Visible).ToList();
                if (!HasChildren && columns.Count > 0)
                {
                    int total = columns.Sum(column => column.Width);
                    int used = 0;
                    for (int i = 0; i < columns.Count; i++)
                    {
                        int width = i == columns.Count - 1 ? _width - used : (int)((long)columns[i].Width * _width / System.Math.Max(1, total));
                        columns[i].SetWidthCore(System.Math.Max(columns[i].MinWidth, width));
                        used += columns[i].Width;
                    }
                }
                View?.OnBandWidthChanged(this);
            }
        }

        /// <summary>The side the band stays at when the view scrolls sideways; only top bands count.</summary>
        public FixedStyle Fixed
        {
            get => _fixed;
            set { _fixed = value; OnChanged(); }
        }

        /// <summary>Data the code keeps with the band.</summary>
        public object Tag { get; set; }

        /// <summary>The parent band; null for a top band.</summary>
        public GridBand ParentBand { get; internal set; }

        /// <summary>The child bands.</summary>
        public GridBandCollection Children { get; }

        /// <summary>Whether the band has child bands.</summary>
        public bool HasChildren => Children.Count > 0;

        /// <summary>The columns shown under the band.</summary>
        public GridBandColumnCollection Columns { get; }

        /// <summary>The appearance of the header.</summary>
        public AppearanceObjectEx AppearanceHeader { get; } = new AppearanceObjectEx();

        /// <summary>What the user may do with the band.</summary>
        public OptionsBand OptionsBand { get; } = new OptionsBand();

        /// <summary>The depth of the band: 0 for a top band.</summary>
        public int BandLevel => ParentBand == null ? 0 : ParentBand.BandLevel + 1;

        /// <summary>The band's position among the shown bands of its collection; -1 when hidden.</summary>
        public int VisibleIndex => Collection == null || !_visible ? -1 : Collection.Where(band => band.Visible).ToList().IndexOf(this);

        /// <summary>The collection the band is in.</summary>
        internal GridBandCollection Collection { get; set; }

        /// <summary>The view of the band.</summary>
        internal BandedGridView View => Collection?.View;

        /// <summary>Whether the band and all its parents show.</summary>
        internal bool IsShown => _visible && (ParentBand == null ? Collection != null : ParentBand.IsShown);

        /// <summary>Lays the view out again after a change of the band.</summary>
        internal void OnChanged()
        {
            View?.LayoutChanged();
        }

        /// <summary>Lays the view out again after the band's columns changed.</summary>
        internal void OnColumnsChanged()
        {
            View?.OnColumnsChanged();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return _caption;
        }
    }
}
