using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.Managers.ColorManagers;
using Syncfusion.Windows.Forms.Grid;

namespace QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids
{
    /// <summary>
    /// The client's data-bound list grid: a <see cref="GridDataBoundGrid"/> whose data rows take their
    /// background from a <see cref="ColorManagerBase"/> and their text colour from
    /// <see cref="TextColor"/>, whose row-header column numbers the rows from <see cref="StartIndex"/>,
    /// and which draws its column borders and header separators in <see cref="BorderColor"/>.
    /// </summary>
    public class BaseGrid : GridDataBoundGrid
    {
        private ColorManagerBase _colorManager;
        private Color _borderColor = SystemColors.ControlDark;
        private Color _textColor = Color.Empty;
        private bool _drawHeaderSeparators;
        private bool _drawVerticalBorders;
        private int _startIndex = 1;
        private bool _resolvingBaseStyle;

        /// <summary>Creates an empty grid.</summary>
        public BaseGrid()
        {
            Model.QueryCellInfo += modelQueryCellInfo;
        }

        /// <summary>Decides the background of the data rows; null leaves them as their styles say.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ColorManagerBase ColorManager
        {
            get { return _colorManager; }
            set
            {
                _colorManager = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Expands and collapses the child rows of master rows. The client's lists are flat, so every
        /// grid has none and the expand settings below only keep their values.
        /// </summary>
        [Browsable(false)]
        public object ExpandManager { get; set; }

        /// <summary>Groups rows under master rows; none in the client's flat lists.</summary>
        [Browsable(false)]
        public object RowsManager { get; set; }

        /// <summary>Width of the column that holds the expand buttons of master rows.</summary>
        public int ExpandButtonColumnWidth { get; set; }

        /// <summary>Distance of an expand button from the left edge of its cell.</summary>
        public int ExpandButtonsOffsetFromLeftCellEdge { get; set; }

        /// <summary>Indent of each level of child rows.</summary>
        public int HierarchyLevelOffset { get; set; }

        /// <summary>Gap between an expand button and its text.</summary>
        public int OffsetBetweenExpandButtonAndExpandButtonText { get; set; }

        /// <summary>Whether master rows are set apart by a dark border.</summary>
        public bool SeparateMasterRowsWithDarkBorder { get; set; }

        /// <summary>Whether the column headers are separated by lines in <see cref="BorderColor"/>.</summary>
        public bool DrawHeaderSeparators
        {
            get { return _drawHeaderSeparators; }
            set
            {
                _drawHeaderSeparators = value;
                Invalidate();
            }
        }

        /// <summary>Whether the columns of the data rows are separated by lines in <see cref="BorderColor"/>.</summary>
        public bool DrawVerticalBorders
        {
            get { return _drawVerticalBorders; }
            set
            {
                _drawVerticalBorders = value;
                Invalidate();
            }
        }

        /// <summary>Colour of the column borders and header separators.</summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                Invalidate();
            }
        }

        /// <summary>Colour of the text of the data rows; empty leaves it to the cell styles.</summary>
        public Color TextColor
        {
            get { return _textColor; }
            set
            {
                _textColor = value;
                Invalidate();
            }
        }

        /// <summary>The number the row-header column shows for the first data row.</summary>
        public int StartIndex
        {
            get { return _startIndex; }
            set
            {
                _startIndex = value;
                Invalidate();
            }
        }

        /// <summary>The grid row index of the first selected row, or -1 when no row is selected.</summary>
        [Browsable(false)]
        public int SelectedRowIndex
        {
            get
            {
                for (int i = 0; i < Selections.Count; i++)
                {
                    GridRangeInfo range = Selections[i];
                    if (range.IsRows)
                    {
                        return range.Top;
                    }
                }
                return -1;
            }
        }

        /// <summary>Paints the grid, then the column borders and header separators.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!_drawVerticalBorders && !_drawHeaderSeparators)
            {
                return;
            }
            int headerHeight = Properties.ColHeaders ? DefaultRowHeight : 0;
            int dataHeight = DefaultRowHeight * Math.Max(0, Model.RowCount - Model.Rows.HeaderCount);
            using (var pen = new Pen(_borderColor))
            {
                int right = 0;
                for (int col = 0; col <= Model.ColCount; col++)
                {
                    int width = Model.ColWidths[col];
                    if (width <= 0)
                    {
                        continue;
                    }
                    right += width;
                    int x = right - 1;
                    if (_drawHeaderSeparators && headerHeight > 0)
                    {
                        e.Graphics.DrawLine(pen, x, 0, x, headerHeight - 1);
                    }
                    if (_drawVerticalBorders)
                    {
                        e.Graphics.DrawLine(pen, x, headerHeight, x, Math.Min(ClientSize.Height, headerHeight + dataHeight) - 1);
                    }
                }
                if (_drawHeaderSeparators && headerHeight > 0)
                {
                    e.Graphics.DrawLine(pen, 0, headerHeight - 1, right - 1, headerHeight - 1);
                }
            }
        }

        /// <summary>
        /// Gives each data cell the text colour and the row background of the colour manager, and the
        /// row-header cells their row numbers. Runs before the handlers the grid's owner adds, so they
        /// can still colour single rows.
        /// </summary>
        private void modelQueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
        {
            if (_resolvingBaseStyle || e.RowIndex <= Model.Rows.HeaderCount)
            {
                return;
            }
            int dataRowNumber = e.RowIndex - Model.Rows.HeaderCount - 1;
            if (e.ColIndex == 0)
            {
                e.Style.CellValue = dataRowNumber + _startIndex;
                return;
            }
            if (!_textColor.IsEmpty)
            {
                e.Style.TextColor = _textColor;
            }
            if (_colorManager != null)
            {
                e.Style.BackColor = _colorManager.GetRowBackColor(dataRowNumber, getBaseBackColor(e.RowIndex, e.ColIndex));
            }
        }

        /// <summary>The background the cell's styles give it without the colour manager.</summary>
        private Color getBaseBackColor(int rowIndex, int colIndex)
        {
            var style = new GridStyleInfo();
            _resolvingBaseStyle = true;
            try
            {
                Model.GetCellInfo(rowIndex, colIndex, style);
            }
            finally
            {
                _resolvingBaseStyle = false;
            }
            return style.BackColor.IsEmpty ? BackColor : style.BackColor;
        }
    }
}
