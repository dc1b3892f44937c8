// Stand-in for Syncfusion.Windows.Forms.Grid.GridStyleInfo (Syncfusion.Grid.Windows): the look and
// value of a cell. A style holds only what was set on it; the grid fills the rest from the named base
// style (BaseStyle, looked up in the grid's base styles), then from the table style.

using System;
using System.Drawing;
using System.Globalization;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// A cell style.
    /// </summary>
    public class GridStyleInfo
    {
        private readonly GridFontInfo _font = new GridFontInfo();
        private readonly GridBordersInfo _borders = new GridBordersInfo();
        private readonly GridMarginsInfo _textMargins = new GridMarginsInfo();
        private readonly GridCheckBoxCellInfo _checkBoxOptions = new GridCheckBoxCellInfo();
        private GridHorizontalAlignment? _horizontalAlignment;
        private GridVerticalAlignment? _verticalAlignment;
        private GridTextAlign? _textAlign;
        private GridMergeCellDirection? _mergeCell;
        private Color? _textColor;
        private bool? _enabled;
        private bool? _clickable;
        private bool? _readOnly;
        private bool? _wrapText;
        private object _cellValue;
        private bool _hasCellValue;

        public GridFontInfo Font
        {
            get { return _font; }
        }

        public GridBordersInfo Borders
        {
            get { return _borders; }
        }

        public GridMarginsInfo TextMargins
        {
            get { return _textMargins; }
        }

        public GridCheckBoxCellInfo CheckBoxOptions
        {
            get { return _checkBoxOptions; }
        }

        /// <summary>
        /// The name of the base style this style inherits from.
        /// </summary>
        public string BaseStyle { get; set; }

        /// <summary>
        /// The name of the cell model that draws the cell; cells whose type has no model registered
        /// in GridModel.CellModels show their text.
        /// </summary>
        public string CellType { get; set; }

        public BrushInfo Interior { get; set; }

        /// <summary>
        /// The colour of the interior; setting it replaces the interior with a solid fill.
        /// </summary>
        public Color BackColor
        {
            get { return Interior != null ? Interior.BackColor : Color.Empty; }
            set { Interior = new BrushInfo(value); }
        }

        public Color TextColor
        {
            get { return _textColor ?? Color.Empty; }
            set { _textColor = value; }
        }

        public GridHorizontalAlignment HorizontalAlignment
        {
            get { return _horizontalAlignment ?? GridHorizontalAlignment.Left; }
            set { _horizontalAlignment = value; }
        }

        public GridVerticalAlignment VerticalAlignment
        {
            get { return _verticalAlignment ?? GridVerticalAlignment.Middle; }
            set { _verticalAlignment = value; }
        }

        public GridTextAlign TextAlign
        {
            get { return _textAlign ?? GridTextAlign.Right; }
            set { _textAlign = value; }
        }

        public GridMergeCellDirection MergeCell
        {
            get { return _mergeCell ?? GridMergeCellDirection.RowsInColumn; }
            set { _mergeCell = value; }
        }

        public bool Enabled
        {
            get { return _enabled ?? true; }
            set { _enabled = value; }
        }

        public bool Clickable
        {
            get { return _clickable ?? true; }
            set { _clickable = value; }
        }

        public bool ReadOnly
        {
            get { return _readOnly ?? false; }
            set { _readOnly = value; }
        }

        public bool WrapText
        {
            get { return _wrapText ?? false; }
            set { _wrapText = value; }
        }

        /// <summary>
        /// The format string the value is shown with.
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// The type of the cell's value.
        /// </summary>
        public Type CellValueType { get; set; }

        /// <summary>
        /// The culture the value is shown in: the current culture.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get { return CultureInfo.CurrentCulture; }
        }

        /// <summary>
        /// The cell's value.
        /// </summary>
        public object CellValue
        {
            get { return _cellValue; }
            set
            {
                _cellValue = value;
                _hasCellValue = true;
            }
        }

        /// <summary>
        /// Takes every setting this style leaves unset from <paramref name="source"/>.
        /// </summary>
        internal void Inherit(GridStyleInfo source)
        {
            _font.Inherit(source._font);
            _borders.Inherit(source._borders);
            _textMargins.Inherit(source._textMargins);
            _checkBoxOptions.Inherit(source._checkBoxOptions);
            _horizontalAlignment = _horizontalAlignment ?? source._horizontalAlignment;
            _verticalAlignment = _verticalAlignment ?? source._verticalAlignment;
            _textAlign = _textAlign ?? source._textAlign;
            _mergeCell = _mergeCell ?? source._mergeCell;
            _textColor = _textColor ?? source._textColor;
            _enabled = _enabled ?? source._enabled;
            _clickable = _clickable ?? source._clickable;
            _readOnly = _readOnly ?? source._readOnly;
            _wrapText = _wrapText ?? source._wrapText;
            Interior = Interior ?? source.Interior;
            CellType = CellType ?? source.CellType;
            Format = Format ?? source.Format;
            CellValueType = CellValueType ?? source.CellValueType;
            if (!_hasCellValue && source._hasCellValue)
                CellValue = source._cellValue;
        }
    }
}
