/*
 * A tree-list grid that draws a price thermometer in the header of its first column and takes its
 * fonts, colors and header height from a MonitorGridStyle. Until AssignStyle is called, a shared
 * static default style supplies every setting; AssignStyle may run once, applies the whole style
 * and then subscribes to its four change events, each of which reapplies only the part it covers,
 * and Dispose unsubscribes them. The hit info stored on mouse-down moves focus to the clicked cell
 * and blocks non-input keys until mouse up or leave. Cell and header painting goes through
 * InstrumentMonitorPaintHelper, which calls back into DrawThermometer for the first column header.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract.Preferences;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.Table.TreeList;
using QUAREVIA.Framework.UI.Controls.Thermometer;
using QUAREVIA.Framework.UI.Controls.Utility.Thermometer;
using QUAREVIA.Monitor.UI.Domain;

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

using TreeList = QUAREVIA.Framework.UI.Controls.Table.TreeList.TreeListTable;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.InstrumentMonitorGrid
{
   /// <summary>
   /// Instrument Monitor Grid
   /// </summary>
   /// <remarks>
   /// Thread safety: classes in this namespace are not thread safe and must be
   /// used from a single, UI thread.
   /// </remarks>
   internal sealed class InstrumentMonitorGrid: TreeList
   {
      /// <summary>
      /// Shared by every grid and used whenever no style has been assigned; the grid never
      /// subscribes to its events, so later changes to it are not picked up.
      /// </summary>
      private static readonly MonitorGridStyle _defaultGridStyle = new MonitorGridStyle();
      /// <summary>
      /// Owned and disposed by this grid; the apply* methods set its colors and font, and
      /// DrawThermometer paints it into the first column header.
      /// </summary>
      private readonly ThermometerPainter _thermometer = new ThermometerPainter();
      /// <summary>
      /// Null until AssignStyle runs, and null again after releaseGridStyle during Dispose.
      /// </summary>
      private MonitorGridStyle _gridStyle;
      /// <summary>
      /// True only while OnMouseDown runs, including the base handler, so code raised from inside
      /// that handler can tell it is part of a mouse-down.
      /// </summary>
      private bool _isMouseDownProcessing;
      /// <summary>
      /// Hit info of the latest mouse-down, cleared on mouse up or mouse leave; while it is
      /// non-null OnKeyDown marks non-input keys as handled.
      /// </summary>
      private TreeListHitInfo _mouseDownHitInfo;
      /// <summary>
      /// Set when this control gives drag feedback as the drag source, kept only while the drag
      /// continues, and checked by OnDragOver.
      /// </summary>
      private bool _isDraggingOverSource;
      private System.ComponentModel.IContainer components;

      #region Construction and Destruction

      /// <summary>
      /// Constructor.
      /// </summary>
      public InstrumentMonitorGrid()
      {
         //
         // The InitializeComponent() call is required for Windows Forms designer support.
         //
         InitializeComponent();
         // TableStyle flags and the default style are applied before the paint helper is built
         // from the same TableStyle.
         initializeTreeListTableStyle();
         SetTablePaintHelper(new InstrumentMonitorPaintHelper(TableStyle));
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         // Managed members are released only on an explicit Dispose, not from a finalizer.
         if (disposing)
         {
            //Finalize/dispose managed resources, like calling Dispose() method of members, unsubscribing events, etc.
            if (components != null)
            {
               components.Dispose();
            }
            // Removes the four handlers so the assigned style no longer calls into this grid.
            releaseGridStyle();
            _thermometer.Dispose();
         }
         base.Dispose(disposing);
      }

      #endregion // Construction and Destruction

      #region Public Members

      /// <summary>
      /// Returns the assigned style or null; unlike ActiveGridStyle it has no fallback, so the
      /// paint helper checks it for null.
      /// </summary>
      public MonitorGridStyle Style
      {
         [DebuggerStepThrough]
         get
         {
            return _gridStyle;
         }
      }

      public ThermometerPainter ThermometerPainter
      {
         [DebuggerStepThrough]
         get
         {
            return _thermometer;
         }
      }

      public bool IsMouseDownProcessing
      {
         [DebuggerStepThrough]
         get
         {
            return _isMouseDownProcessing;
         }
      }

      public TreeListHitInfo MouseDownHitInfo
      {
         [DebuggerStepThrough]
         get
         {
            return _mouseDownHitInfo;
         }
      }

      /// <summary>
      /// Used for size and height calculations so they work before a style is assigned.
      /// </summary>
      private MonitorGridStyle ActiveGridStyle
      {
         get
         {
            return _gridStyle ?? _defaultGridStyle;
         }
      }

      /// <summary>
      /// A second call fails the Verify check and a null style is rejected; the style is applied in
      /// full before the handlers are attached.
      /// </summary>
      public void AssignStyle(MonitorGridStyle gridStyle)
      {
         QUAREVIAUtils.Verify(_gridStyle == null, "Instrument Monitor grid style could not be assigned to grid control more than once!");
         _gridStyle = QUAREVIAUtils.EnsureArgumentNotNull(gridStyle);
         //
         applyRootAndChildStyleSettings(_gridStyle);
         _gridStyle.Changed += gridStyleChanged;
         _gridStyle.FontSizingStyle.Changed += fontSizeStyleChanged;
         _gridStyle.PriceFontSizingStyle.Changed += priceFontSizingStyleChanged;
         _gridStyle.SystemWideColorsStyle.Changed += systemWideColorsStyleChanged;
      }

      /// <summary>
      /// The thermometer is drawn in the first column header, so only that header is repainted.
      /// </summary>
      public void UpdateThermometer(ThermometerQuote quote)
      {
         _thermometer.UpdateThermometer(quote);
         //
         InvalidateThermometer();
      }

      public void DrawThermometer(Graphics g, Rectangle bounds)
      {
         // Copied on every draw so the thermometer background matches the current table header
         // color.
         _thermometer.Style.BackColor = TableStyle.HeaderBackColor;
         _thermometer.Draw(g, bounds);
      }

      public void InvalidateThermometer()
      {
         // With no columns there is no header holding the thermometer, so nothing is repainted.
         if (Columns.Count > 0)
         {
            InvalidateColumnHeader(Columns[0]);
         }
      }

      /// <summary>
      /// The minimal size comes from the painter's minimum; otherwise the preferred size is asked
      /// for the current header row height; padding is added in both cases.
      /// </summary>
      public Size CalcThermometerSize(bool isMinimalSize = false)
      {
         return calcThermometerSize(ActiveGridStyle, isMinimalSize);
      }

      /// <summary>
      /// Returns the bytes the tree list writes in SaveLayoutToStream.
      /// </summary>
      public byte[] SerializeLayout()
      {
         using (var stream = new MemoryStream())
         {
            SaveLayoutToStream(stream);
            return stream.ToArray();
         }
      }

      public void DeserializeLayout(byte[] archive)
      {
         using (var stream = new MemoryStream(archive))
         {
            RestoreLayoutFromStream(stream);
         }
         // After the restore, the header height is recomputed so it matches the thermometer size
         // of the active style again.
         updateColumnPanelRowHeight(ActiveGridStyle);
      }

      /// <summary>
      /// Does nothing with no columns; otherwise every column is fitted to content and the first
      /// column is then only widened, never narrowed, to fit the thermometer: a fitted width of 60
      /// with a thermometer width of 90 gives 90.
      /// </summary>
      public override void BestFitColumns()
      {
         if (Columns.Count == 0)
         {
            return;
         }
         //
         // We should first resize the indirect column width
         // to accommodate the thermometer's preferred width.
         //
         base.BestFitColumns();
         var column = Columns[0];
         column.Width = Math.Max(CalcThermometerSize().Width, column.Width);
      }

      /// <summary>
      /// Width is the sum of column widths plus 2 for the border; height is the header height plus
      /// 2 plus one row per top-level node and one per child of each expanded node, so deeper
      /// levels are not counted. With header 40, row 20 and three nodes, one expanded with two
      /// children: 40 + 2 + 5 × 20 = 142.
      /// </summary>
      public Size CalculatePreferredSize()
      {
         var height = ColumnPanelRowHeight;
         var width = 0;
         foreach (TreeListColumn column in Columns)
         {
            width += column.Width;
         }
         //
         // Add control's border width.
         //
         width += 2;
         height += 2;
         //
         // Add row heights.
         //
         if (Nodes.Count > 0)
         {
            // All rows are counted at the height of the first laid-out row; if none has view info
            // this is 0 and rows add nothing.
            int rowHeight = getRowHeight();
            foreach (TreeListNode node in Nodes)
            {
               if (node.Expanded)
               {
                  height += node.Nodes.Count * rowHeight;
               }
               height += rowHeight;
            }
         }
         //
         return new Size(width, height);
      }

      #endregion // Public Members

      #region Protected and Private Members

      /// <summary>
      /// True from a mouse-down until the next mouse up or mouse leave.
      /// </summary>
      internal bool AreSubscribersNotAllowedToHandleKeyDown
      {
         get
         {
            return _mouseDownHitInfo != null;
         }
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
         // The flag is set before hit testing and cleared in the finally block even if the base
         // handler throws.
         _isMouseDownProcessing = true;
         try
         {
            _mouseDownHitInfo = CalcHitInfo(e.Location);
            if (_mouseDownHitInfo.HitInfoType == HitInfoType.Cell)
            {
               //
               // On mouse down over a cell, we move the focus from the indirect column
               // (first column with a thermometer) to the regular data column, since
               // 1) indirect column shouldn't be focusable;
               // 2) focus row affects the color scheme for data presentation, so we
               //    need to know, which data column has a focus.
               //
               if (!HasFocus)
               {
                  Focus();
               }
               // Selection clearing is turned off while the focused cell moves and turned back on
               // in the finally block, even on failure.
               ToClearSelectionOnFocusedCellChanged = false;
               try
               {
                  FocusedColumn = _mouseDownHitInfo.Column;
                  //
                  // We must use the BeginUpdate/CancelUpdate scope to allow prevent
                  // table repaint and to preserve multi-selection -- otherwise the right
                  // mouse button clicks would switch the selection to the focused node.
                  //
                  BeginUpdate();
                  FocusedNode = _mouseDownHitInfo.Node;
                  CancelUpdate();
               }
               finally
               {
                  ToClearSelectionOnFocusedCellChanged = true;
               }
            }
            // The base handler runs after focus has moved to the clicked cell, so it sees that
            // cell as focused.
            base.OnMouseDown(e);
         }
         finally
         {
            _isMouseDownProcessing = false;
         }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
         base.OnMouseUp(e);
         // Clearing the hit info ends the key blocking that started with the mouse-down.
         _mouseDownHitInfo = null;
      }

      protected override void OnMouseLeave(EventArgs e)
      {
         base.OnMouseLeave(e);
         // Leaving the control also ends the mouse-down state, because a mouse-up outside may
         // never arrive here.
         _mouseDownHitInfo = null;
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
         // Handled is set before the base call, so the base handler and its subscribers see the
         // key as already handled.
         e.Handled = shouldKeyDownBeCanceled(e);
         //
         base.OnKeyDown(e);
      }

      private bool shouldKeyDownBeCanceled(KeyEventArgs e)
      {
         //
         // We should ignore KeyDown messages, which are not input keys,
         // while the grid subscribers are busy playing with the thermometer
         // and the focus cell.
         //
         return AreSubscribersNotAllowedToHandleKeyDown
                   && (!IsInputKey(e.KeyData));
      }

      protected override void OnGotFocus(EventArgs e)
      {
         // Runs before the base handler, so by the time focus is reported the focused column is
         // one that allows focus.
         moveFocusToAllowedColumn();
         //
         base.OnGotFocus(e);
      }

      protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
      {
         base.OnGiveFeedback(e);
         _isDraggingOverSource = true;
      }

      protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
      {
         base.OnQueryContinueDrag(e);
         // Stays true only while the drag goes on; a drop or cancel clears it.
         _isDraggingOverSource = (e.Action == DragAction.Continue);
      }

      protected override void OnDragOver(DragEventArgs drgevent)
      {
         // Drags that this control did not start, or that are no longer active, skip the base
         // drag-over handling.
         if (_isDraggingOverSource)
         {
            base.OnDragOver(drgevent);
         }
      }

      protected override void OnResize(EventArgs e)
      {
         base.OnResize(e);
         // Scroll bar visibility is recomputed for the new size.
         CorrectScrollBarsVisibility();
      }

      private int getRowHeight()
      {
         foreach (TreeListNode node in Nodes)
         {
            // Only rows that have been laid out have view info; the first one found supplies the
            // height.
            var rowInfo = ViewInfo.RowsInfo[node];
            if (rowInfo != null)
            {
               var bounds = rowInfo.Bounds;
               return bounds.Height;
            }
         }
         return 0;
      }

      private void moveFocusToAllowedColumn()
      {
         // A focused column that allows focus is kept as it is.
         if ((FocusedColumn != null) && FocusedColumn.OptionsColumn.AllowFocus)
         {
            return;
         }
         // Otherwise the first visible column that allows focus is taken; if none allows it, the
         // focused column stays unchanged.
         foreach (TreeListColumn column in VisibleColumns)
         {
            if (column.OptionsColumn.AllowFocus)
            {
               FocusedColumn = column;
               break;
            }
         }
      }

      /// <summary>
      /// The thermometer size plus padding: a preferred 80×30 with horizontal padding 4 and
      /// vertical padding 6 gives 84×36. The preferred size is asked with the current header height
      /// as the height hint.
      /// </summary>
      private Size calcThermometerSize(MonitorGridStyle gridStyle, bool isMinimalSize = false)
      {
         Size costSize;
         if(isMinimalSize)
         {
            costSize = _thermometer.GetPreferredMinSize();
         }
         else
         {
            costSize = _thermometer.GetPreferredSize(new Size(0, ColumnPanelRowHeight));
         }
         costSize.Width += gridStyle.ThermometerPadding.Horizontal;
         costSize.Height += gridStyle.ThermometerPadding.Vertical;
         return costSize;
      }

      private void releaseGridStyle()
      {
         if (_gridStyle == null)
         {
            return;
         }
         // Handlers come off in reverse order of subscription; afterwards Style returns null and
         // the handlers would fail on the null field.
         _gridStyle.SystemWideColorsStyle.Changed -= systemWideColorsStyleChanged;
         _gridStyle.PriceFontSizingStyle.Changed -= priceFontSizingStyleChanged;
         _gridStyle.FontSizingStyle.Changed -= fontSizeStyleChanged;
         _gridStyle.Changed -= gridStyleChanged;
         _gridStyle = null;
      }

      /// <summary>
      /// Copies the style's colors into TableStyle and the thermometer, recomputes the header
      /// height and repaints the whole grid.
      /// </summary>
      private void applyStyle(MonitorGridStyle gridStyle)
      {
         TableStyle.RowColumnDividerColor = gridStyle.RowColumnDividerColor;
         TableStyle.OddRowBackColor = gridStyle.OddRowBackColor;
         TableStyle.EvenRowBackColor = gridStyle.EvenRowBackColor;
         TableStyle.NormalHeaderBackColor = gridStyle.HeaderBackColor;
         TableStyle.TableBorderColor = gridStyle.TableBorderColor;
         TableStyle.HeaderSplitterLeftColor = gridStyle.HeaderDividerColor;
         TableStyle.HeaderSplitterRightColor = gridStyle.HeaderDividerShadowColor;
         TableStyle.NormalHeaderTextColor = gridStyle.ActualHeaderTextColor;
         TableStyle.TextColor = gridStyle.TextColor;
         //
         _thermometer.Style.HighColor = gridStyle.ThermometerHighColor;
         _thermometer.Style.LowColor = gridStyle.ThermometerLowColor;
         _thermometer.Style.MarkColor = gridStyle.ThermometerOpenColor;
         _thermometer.Style.IsFastMarketHighlighted = true;
         _thermometer.Style.IsDailyNetChangeHighlighted = gridStyle.IsPriceColoringUsed;
         _thermometer.Style.IsNewHighLowIndicatorShown = true;
         // The style stores a percentage and the thermometer takes a fraction: 5 becomes 0.05.
         _thermometer.Style.NewHighLowPercentage = (float)(gridStyle.NewHiLoPercentageForDisplay / 100d);
         //
         updateColumnPanelRowHeight(gridStyle);
         Invalidate();
      }

      private void updateColumnPanelRowHeight(MonitorGridStyle gridStyle)
      {
         // The header row is exactly as tall as the padded thermometer.
         ColumnPanelRowHeight = calcThermometerSize(gridStyle).Height;
      }

      private void initializeTreeListTableStyle()
      {
        // The first column acts as the row header column and holds the thermometer in its header.
        TableStyle.FirstColumnAsRowHeaders = true;
        TableStyle.ToDrawSelectionAroundFocusedCell = true;
        #region OptionsMenu
        OptionsMenu.EnableColumnMenu = false;
        OptionsMenu.EnableFooterMenu = false;
        #endregion // OptionsMenu
        #region OptionsBehavior
        OptionsBehavior.Editable = false;
        OptionsBehavior.AllowExpandOnDblClick = false;
        // Node dragging drives the drag feedback that OnGiveFeedback and OnQueryContinueDrag
        // track.
        OptionsBehavior.DragNodes = true;
        OptionsBehavior.SmartMouseHover = false;
        #endregion // OptionsBehavior
        #region OptionsView
        //
        // The tree has a single column on the left representing a thermometer.
        // We want all manual changes to the column widths to persist across
        // table invalidation and refresh.
        // Therefore, we set .AutoWidth to false.
        //
        OptionsView.AutoWidth = false;
        OptionsView.ShowIndicator = false;
        OptionsView.ShowFocusedFrame = false;
        //
        // Disablind column tool tips, since we's like to display shorter header
        // captions insted of the longer ones, if the column header width is not
        // sufficient -- hence, there is not need in a tool tip, since the header
        //  already displays a caption about the starnard sized column of each type.
        //
        OptionsBehavior.ShowToolTips = false;
        OptionsBehavior.AllowCopyToClipboard = false;
        //
        // Selection highlighting is controlled by the table's paint helper.
        //
        OptionsSelection.MultiSelect = true;
        OptionsSelection.EnableAppearanceFocusedCell = false;
        OptionsSelection.EnableAppearanceFocusedRow = false;
        #endregion // OptionsView
        //
        // The data cell text trimming and the header text alignment
        // must be set for the best-fit text rendering.
        //
        Appearance.HeaderPanel.TextOptions.Trimming = Trimming.EllipsisCharacter;
        Appearance.HeaderPanel.TextOptions.HAlignment = HorzAlignment.Center;
        //
        // We must adjust the text color, based on the thermometer's fore color,
        // since they are in different cells, herefore, look different.
        //
        _thermometer.Style.IsTextColorBasedOnBackColor = true;
        //
        applyRootAndChildStyleSettings(_defaultGridStyle);
      }

      /// <summary>
      /// The price font is set on the thermometer before applyStyle, because applyStyle sizes the
      /// header from the thermometer.
      /// </summary>
      private void applyRootAndChildStyleSettings(MonitorGridStyle gridStyle)
      {
         applyFontSizeStyle(gridStyle.FontSizingStyle);
         applyPriceFontSizingStyle(gridStyle.PriceFontSizingStyle);
         applySystemWideColorsStyle(gridStyle.SystemWideColorsStyle);
         applyStyle(gridStyle);
      }

      private void gridStyleChanged(object sender, EventArgs e)
      {
         // These handlers are attached only in AssignStyle, so _gridStyle is non-null when they
         // run.
         applyStyle(_gridStyle);
      }

      private void fontSizeStyleChanged(object sender, EventArgs e)
      {
         // Only grid fonts change here; the header height depends on the thermometer font, so it
         // is left as it is.
         applyFontSizeStyle(_gridStyle.FontSizingStyle);
      }

      private void priceFontSizingStyleChanged(object sender, EventArgs e)
      {
         applyPriceFontSizingStyle(_gridStyle.PriceFontSizingStyle);
         // The thermometer font changes its preferred size, so the header height is recomputed as
         // well.
         updateColumnPanelRowHeight(_gridStyle);
      }

      private void systemWideColorsStyleChanged(object sender, EventArgs e)
      {
         applySystemWideColorsStyle(_gridStyle.SystemWideColorsStyle);
      }

      private void applyFontSizeStyle(FontSizingStyle fontSizingStyle)
      {
         // The begin/end pair makes the three font changes take effect together.
         Appearance.BeginUpdate();
         Appearance.HeaderPanel.Font = fontSizingStyle.Font;
         Appearance.OddRow.Font = fontSizingStyle.Font;
         Appearance.EvenRow.Font = fontSizingStyle.Font;
         Appearance.EndUpdate();
      }

      private void applyPriceFontSizingStyle(FontSizingStyle priceFontSizingStyle)
      {
         // The thermometer gets its own font from the price style, separate from the grid text
         // font.
         _thermometer.Font = priceFontSizingStyle.GetFontCopy();
      }

      private void applySystemWideColorsStyle(SystemWideColorsStyle style)
      {
         // Each system-wide quote-state color goes to the matching thermometer key, with the last
         // two keys taking the SemiOpen_Turned_Off colors; the header is then repainted.
         _thermometer.Style[QuoteStateColorKey.NewHighBackPricePlus] = style.GetValue(SystemWideColors.NewHighBackPricePlus);
         _thermometer.Style[QuoteStateColorKey.NewHighBackPriceMinus] = style.GetValue(SystemWideColors.NewHighBackPriceMinus);
         _thermometer.Style[QuoteStateColorKey.NewLowBackPricePlus] = style.GetValue(SystemWideColors.NewLowBackPricePlus);
         _thermometer.Style[QuoteStateColorKey.NewLowBackPriceMinus] = style.GetValue(SystemWideColors.NewLowBackPriceMinus);
         _thermometer.Style[QuoteStateColorKey.MarketClosedBackPricePlus] = style.GetValue(SystemWideColors.MarketClosedBackPricePlus);
         _thermometer.Style[QuoteStateColorKey.MarketClosedBackPriceMinus] = style.GetValue(SystemWideColors.MarketClosedBackPriceMinus);
         _thermometer.Style[QuoteStateColorKey.FastMarketBackPricePlus] = style.GetValue(SystemWideColors.FastMarketBackPricePlus);
         _thermometer.Style[QuoteStateColorKey.FastMarketBackPriceMinus] = style.GetValue(SystemWideColors.FastMarketBackPriceMinus);
         _thermometer.Style[QuoteStateColorKey.IceBilateral] = style.GetValue(SystemWideColors.IceBilateral_SemiOpen_Turned_Off);
         _thermometer.Style[QuoteStateColorKey.Iac] = style.GetValue(SystemWideColors.Iac_SemiOpen_Turned_Off);
         InvalidateThermometer();
      }

      #endregion // Protected and Private Members

      #region Dispose

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
      }

      #endregion // Dispose
   }
}
