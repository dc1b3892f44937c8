namespace QUAREVIA.Market.UI.ActiveRfq
{
    partial class ActiveRfqListControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.BaseGrid _grid;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle1 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle2 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle3 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle4 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridStyleInfo gridStyleInfo1 = new Syncfusion.Windows.Forms.Grid.GridStyleInfo();
            this._grid = new QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.BaseGrid();
            this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._rfqDataSet = new QUAREVIA.Market.UI.ActiveRfq.RfqDataSet();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._rfqDataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.AccelerateScrolling = Syncfusion.Windows.Forms.AccelerateScrollingBehavior.Both;
            this._grid.AllowDragSelectedCols = true;
            this._grid.AllowResizeToFit = false;
            this._grid.AllowSelection = ((Syncfusion.Windows.Forms.Grid.GridSelectionFlags)((Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Row | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.AlphaBlend)));
            this._grid.AlphaBlendSelectionColor = System.Drawing.Color.Transparent;
            gridBaseStyle1.StyleInfo.BaseStyle = "Header";
            gridBaseStyle1.StyleInfo.CellType = "RowHeaderCell";
            gridBaseStyle1.StyleInfo.Enabled = true;
            gridBaseStyle1.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            gridBaseStyle1.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(189)))), ((int)(((byte)(189))))));
            gridBaseStyle1.Name = "Row Header";
            gridBaseStyle2.StyleInfo.BaseStyle = "Header";
            gridBaseStyle2.StyleInfo.CellType = "ColumnHeaderCell";
            gridBaseStyle2.StyleInfo.Enabled = false;
            gridBaseStyle2.StyleInfo.Font.Bold = false;
            gridBaseStyle2.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            gridBaseStyle2.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(189)))), ((int)(((byte)(189))))));
            gridBaseStyle2.Name = "Column Header";
            gridBaseStyle3.StyleInfo.CheckBoxOptions.CheckedValue = "True";
            gridBaseStyle3.StyleInfo.CheckBoxOptions.UncheckedValue = "False";
            gridBaseStyle3.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(234)))), ((int)(((byte)(235))))));
            gridBaseStyle3.Name = "Standard";
            gridBaseStyle4.StyleInfo.Borders.Bottom = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.Borders.Left = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.Borders.Right = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.Borders.Top = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.Clickable = true;
            gridBaseStyle4.StyleInfo.Font.Bold = false;
            gridBaseStyle4.StyleInfo.Font.Facename = "Tahoma";
            gridBaseStyle4.StyleInfo.Font.Italic = false;
            gridBaseStyle4.StyleInfo.Font.Size = 8.25F;
            gridBaseStyle4.StyleInfo.Font.Strikeout = false;
            gridBaseStyle4.StyleInfo.Font.Underline = false;
            gridBaseStyle4.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(189)))), ((int)(((byte)(189))))));
            gridBaseStyle4.StyleInfo.TextMargins.Left = 4;
            gridBaseStyle4.StyleInfo.TextMargins.Right = 4;
            gridBaseStyle4.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
            gridBaseStyle4.Name = "Header";
            this._grid.BaseStylesMap.AddRange(new Syncfusion.Windows.Forms.Grid.GridBaseStyle[] {
            gridBaseStyle1,
            gridBaseStyle2,
            gridBaseStyle3,
            gridBaseStyle4});
            this._grid.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(132)))), ((int)(((byte)(132)))));
            this._grid.ControllerOptions = ((Syncfusion.Windows.Forms.Grid.GridControllerOptions)((Syncfusion.Windows.Forms.Grid.GridControllerOptions.ClickCells | Syncfusion.Windows.Forms.Grid.GridControllerOptions.SelectCells)));
            this._grid.DataMember = "";
            this._grid.DataSource = this._bindingSource;
            this._grid.DefaultColWidth = 100;
            this._grid.DefaultRowHeight = 18;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.DrawHeaderSeparators = true;
            this._grid.DrawVerticalBorders = true;
            this._grid.EnableAddNew = false;
            this._grid.EnableEdit = false;
            this._grid.EnableRemove = false;
            this._grid.ExpandButtonColumnWidth = 170;
            this._grid.ExpandButtonsOffsetFromLeftCellEdge = 5;
            this._grid.ExpandManager = null;
            this._grid.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._grid.HierarchyLevelOffset = 0;
            this._grid.HorizontalThumbTrack = true;
            this._grid.ListBoxSelectionMode = System.Windows.Forms.SelectionMode.One;
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.OffsetBetweenExpandButtonAndExpandButtonText = 0;
            this._grid.Properties.MarkColHeader = false;
            this._grid.Properties.MarkRowHeader = false;
            this._grid.Properties.PrintRowHeader = false;
            this._grid.Properties.RowHeaders = false;
            this._grid.ResizeColsBehavior = Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.None;
            this._grid.ResizeRowsBehavior = Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior.None;
            this._grid.RowsManager = null;
            this._grid.SeparateMasterRowsWithDarkBorder = false;
            this._grid.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.HideAlways;
            this._grid.Size = new System.Drawing.Size(564, 647);
            this._grid.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.None;
            this._grid.StartIndex = 1;
            this._grid.TabIndex = 3;
            gridStyleInfo1.Borders.Bottom = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridStyleInfo1.Borders.Left = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridStyleInfo1.Borders.Right = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridStyleInfo1.Borders.Top = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridStyleInfo1.CellType = "Static";
            gridStyleInfo1.Clickable = true;
            gridStyleInfo1.Enabled = true;
            gridStyleInfo1.Font.Bold = false;
            gridStyleInfo1.Font.Facename = "Tahoma";
            gridStyleInfo1.Font.Italic = false;
            gridStyleInfo1.Font.Size = 8.25F;
            gridStyleInfo1.Font.Strikeout = false;
            gridStyleInfo1.Font.Underline = false;
            gridStyleInfo1.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            gridStyleInfo1.MergeCell = Syncfusion.Windows.Forms.Grid.GridMergeCellDirection.RowsInColumn;
            gridStyleInfo1.ReadOnly = true;
            gridStyleInfo1.TextColor = System.Drawing.Color.Black;
            gridStyleInfo1.TextMargins.Left = 4;
            gridStyleInfo1.TextMargins.Right = 4;
            gridStyleInfo1.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
            gridStyleInfo1.WrapText = false;
            this._grid.TableStyle = gridStyleInfo1;
            this._grid.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._grid.VerticalThumbTrack = true;
            // 
            // _bindingSource
            // 
            this._bindingSource.AllowNew = false;
            this._bindingSource.DataMember = "RfqList";
            this._bindingSource.DataSource = this._rfqDataSet;
            // 
            // _rfqDataSet
            // 
            this._rfqDataSet.DataSetName = "RfqDataSet";
            this._rfqDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // ActiveRfqListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Name = "ActiveRfqList";
            this.Size = new System.Drawing.Size(564, 647);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._rfqDataSet)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.BindingSource _bindingSource;
        private RfqDataSet _rfqDataSet;
    }
}
