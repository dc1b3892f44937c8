/*
 * Lists order rows in a DevExpress grid and turns keyboard and mouse gestures into events for the
 * owning view. Typed size characters and stepped prices are written straight into the focused
 * row's Size and Price cells. When the user presses Enter, or focus moves off a row whose
 * IsModified is true, ModifyOrderRequested fires. New prices come from the OrderPriceRequested
 * handler rather than being computed here. The object passed to SetOrderGraphics parses typed
 * sizes and creates tooltip providers. A tooltip provider lives from the first content request
 * until the tooltip closes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.UI.Accessories.StackedOrders.Grid;
using QUAREVIA.Market.UI.AccessoriesContract;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

#endregion

namespace QUAREVIA.Market.UI.Accessories.StackedOrders
{
  #region OrdersGrid

  /// <summary>
  /// Owns the grid, its view, the column objects and the tooltip controller, all built in
  /// InitializeComponent.
  /// </summary>
  internal class OrdersGridControl : UserControl
  { 
    #region Private Defines

    /// <summary>
    /// Price distance for one Up/Down key press or one mouse wheel notch; SHIFT_SPIN_STEP replaces
    /// it while Shift is held.
    /// </summary>
    private const int DEFAULT_SPIN_STEP = 1;
    private const int SHIFT_SPIN_STEP = 10;

    #endregion

    #region OrdersGridControl implementation

    /// <summary>
    /// Row appearance is set before the handlers are hooked up. The handlers subscribed here are
    /// removed one for one in Dispose, so any new subscription needs a matching removal there.
    /// </summary>
    public OrdersGridControl()
    {
      InitializeComponent();
      _gridView.Appearance.Row.BackColor = OrdersGrid.ROW_COLOR;
      _gridView.Appearance.Row.BackColor2 = OrdersGrid.ROW_COLOR;
      _gridView.Appearance.Row.Options.UseBackColor = true;

      // The selected row keeps the plain row colours when the grid loses focus, so it is not drawn
      // differently from the other rows.
      _gridView.Appearance.HideSelectionRow.BackColor = OrdersGrid.ROW_COLOR;
      _gridView.Appearance.HideSelectionRow.BackColor2 = OrdersGrid.ROW_COLOR;
      _gridView.Appearance.HideSelectionRow.ForeColor = _gridView.Appearance.Row.ForeColor;
      _gridView.Appearance.HideSelectionRow.Options.UseBackColor = true;
      _gridView.Appearance.HideSelectionRow.Options.UseForeColor = true;

      _gridView.Appearance.FocusedRow.BackColor = OrdersGrid.ROW_SELECTED_COLOR;
      _gridView.Appearance.FocusedRow.BackColor2 = OrdersGrid.ROW_SELECTED_COLOR;
      _gridView.Appearance.FocusedRow.ForeColor = _gridView.Appearance.Row.ForeColor;
      _gridView.Appearance.FocusedRow.Options.UseBackColor = true;
      _gridView.Appearance.FocusedRow.Options.UseForeColor = true;

      // The cancel column is read-only, so its cell draws with this read-only appearance, giving
      // the cancel button its highlight colour.
      _repositoryItemButtonEdit.AppearanceReadOnly.BackColor = OrdersGrid.ROW_HIGHLIGHT_COLOR;
      _repositoryItemButtonEdit.AppearanceReadOnly.BackColor2 = OrdersGrid.ROW_HIGHLIGHT_COLOR;
      _repositoryItemButtonEdit.AppearanceReadOnly.Options.UseBackColor = true;
      _repositoryItemButtonEdit.AppearanceReadOnly.Options.UseForeColor = true;

      _repositoryItemButtonEdit.ButtonClick += onCancelButtonClick;
      _gridView.KeyPress += onGridKeyPress;
      _gridView.KeyDown += onGridKeyDown;
      _gridView.CustomColumnDisplayText += onCustomColumnDisplayText;
      _gridView.MouseUp += onGridViewMouseUp;
      _gridView.MouseDown += onGridViewMouseDown;
      _gridView.MouseMove += onGridViewMouseMove;
      _gridView.DoubleClick += onGridViewDoubleClick;
      _gridView.HiddenEditor += onGridViewHiddenEditor;
      _gridView.RowCellStyle += onGridViewRowCellStyle;
      _gridView.ShowingEditor += onGridViewShowingEditor;
      _gridView.FocusedRowChanged += onGridViewFocusedRowChanged;
      _gridView.MouseWheel += onGridViewMouseWheel;
      _toolTipController.Start();
    }

    /// <summary>
    /// Opens the size editor on the focused row and seeds it with one character. If ShowingEditor
    /// cancels for a non-editable row, ActiveEditor is null and nothing happens. For example, '5'
    /// leaves the text "5" with the caret at position 1.
    /// </summary>
    public void RelayCharToSizeEdit(char charToRelay)
    {
      _gridView.FocusedColumn = _colSize;
      _gridView.ShowEditor();
      TextEdit textEdit = _gridView.ActiveEditor as TextEdit;
      if (textEdit == null)
      {
        return;
      }
      string strCharToRelay = charToRelay.ToString();
      textEdit.Text = strCharToRelay;
      // The editor may refuse or alter the character, leaving Text different; the editor is then
      // closed rather than left holding other text.
      if (textEdit.Text != strCharToRelay)
      {
        _gridView.HideEditor();
      }
      else
      {
        textEdit.Focus();
        textEdit.SelectionStart = strCharToRelay.Length;
      }
    }

    public void SetOrderGraphics( IOrderGraphics orderGraphics )
    {
      // Used by onGridKeyPress to validate sizes and by the tooltip handler to create providers.
      _orderGraphics = orderGraphics.EnsureArgumentNotNull(); 
    }

    public void SetData( IList<OrderStateView> dataSource )
    {
      // Rows are read from this list; RefreshData must be called for later changes to show.
      _grid.DataSource = dataSource;
    }

    public void RefreshData()
    {
      // Closing the editor first fires onGridViewHiddenEditor, which drops any uncommitted
      // in-editor edit before the rows are reread.
      _gridView.HideEditor();
      _gridView.RefreshData();
    }

    /// <summary>
    /// Sums the widths of the visible columns after best-fit. It then asks the view how tall its
    /// rows are at that width, measured inside a rectangle as tall as the screen's working area.
    /// For example, visible widths 20, 20, 40, 60 and 19 give a width of 159.
    /// </summary>
    public Size AdjustForBestFit()
    {
      _gridView.BestFitColumns();
      GridViewInfo grdViewInfo = (GridViewInfo)_gridView.GetViewInfo();
      int autoWidth = 0;
      foreach ( GridColumn gdCol in _gridView.Columns )
      {
        if ( gdCol.Visible )
        {
          autoWidth += gdCol.Width;
        }
      }

      int realHeight = grdViewInfo.CalcRealViewHeight( new Rectangle( 0, 0, autoWidth, Screen.GetWorkingArea( this ).Height ) );
      return new Size( autoWidth, realHeight );
    }

    #endregion

    #region Public Events  

    /// <summary>
    /// Raised for the Delete key and for the cancel button, carrying the focused order's state, the
    /// gesture and whether Ctrl was held.
    /// </summary>
    public event EventHandler<CancelOrderEventArgs> CancelOrderRequested;

    public event DataEventHandler<OrderStateView> ModifyOrderRequested;

    /// <summary>
    /// The handler either sets FormattedPrice or sets Cancel; changeOrderPrice applies only a
    /// non-empty, non-cancelled result.
    /// </summary>
    public event EventHandler<RequestPriceByDistanceEventArgs> OrderPriceRequested;

    public event DataEventHandler<OrderStateView> OrderDragged;

    public event DataEventHandler<OrderStateView> OrderDoubleClicked;

    #endregion

    #region StackedOrsGridView events + InitializeComponent  

    private void onGridViewShowingEditor( object sender, CancelEventArgs e )
    {
      // Only the size column is guarded; the other columns are not checked here.
      if ( _gridView.FocusedColumn != _colSize )
      {
        return;
      }
      e.Cancel = !isRowEditable( _gridView.FocusedRowHandle );
    }

    private void onGridViewRowCellStyle( object sender, RowCellStyleEventArgs e )
    {
      // Rows whose order may not be modified are greyed out through a distinct fore colour. The
      // same test also blocks editing and typing on those rows.
      if ( !isRowEditable( e.RowHandle ) )
      {
        e.Appearance.ForeColor = OrdersGrid.ROW_NOT_ALLOW_ORDER_MODIFYING_FORE_COLOR;
      }
    }

    private void onGridViewHiddenEditor( object sender, EventArgs e )
    {
      // Any change still held by the editor is discarded whenever the editor closes. Size and
      // price edits made by the key handlers do not pass through the editor; they are written
      // straight to the cell.
      _gridView.CancelUpdateCurrentRow();
    }

    private void onCustomColumnDisplayText( object sender, CustomColumnDisplayTextEventArgs e )
    {
      if ( e.Column != _colSize )
      {
        return;
      }

      // The cell holds the raw typed size, which onGridKeyPress appends to, while the grid shows
      // the order's formatted SizeDisplay.
      OrderStateView orderState = (OrderStateView)_gridView.GetRow( e.RowHandle );
      if ( orderState != null )
      {
        e.DisplayText = orderState.SizeDisplay;
      }
    }

    private void onGridKeyPress( object sender, KeyPressEventArgs e )
    {
      string symbol = e.KeyChar.ToString().ToUpper();
      // Accepts digits, '.', and K, M or B in either case, since the symbol is upper-cased first.
      if ( char.IsDigit( e.KeyChar ) || symbol == "." || symbol == "K" || symbol == "M" || symbol == "B" )
      {
        if ( isRowEditable( _gridView.FocusedRowHandle ) )
        {
          OrderStateView orderState = _gridView.GetFocusedRow() as OrderStateView;
          object value = _gridView.GetFocusedRowCellValue( _colSize );
          if ( orderState != null && value != null )
          {
            var strSize = value.ToString();
            // The first key after an unmodified size replaces it, and later keys append. For
            // example, with "100" unmodified, '2' gives "2", and then 'k' gives "2K" if it parses.
            var strNewSize = orderState.IsSizeModified
                               ? strSize + symbol
                               : symbol;
            decimal size;

            // A string that does not parse is dropped, but the key is still marked handled, so the
            // grid does not process it either.
            if ( _orderGraphics.TryParseOrderSize( strNewSize, out size ) )
            {
              _gridView.SetFocusedRowCellValue( _colSize, strNewSize );
              // Raises this control's Resize event so listeners can refit to the new text width.
              OnResize( EventArgs.Empty );
            }
            e.Handled = true;
          }
          else
          {
            e.Handled = false;
          }
        }
        else
        {
          // Size keys on a row that may not be modified are swallowed.
          e.Handled = true;
        }
      }
      // Space is checked separately from the size keys and shows the tooltip at the focused data
      // row's price cell.
      if ( e.KeyChar == 32 )
      {
        var gridViewInfo = (GridViewInfo)_gridView.GetViewInfo();
        int rowHandle = _gridView.FocusedRowHandle;
        if ( _gridView.IsDataRow( rowHandle ) )
        {
          GridCellInfo cellInfo = gridViewInfo.GetGridCellInfo( rowHandle, _colPrice );
          if ( cellInfo != null )
          {
            _toolTipController.ShowToolTip( cellInfo.Bounds.Location );
            e.Handled = true;
          }
        }
      }
    }

    private void onGridKeyDown( object sender, KeyEventArgs e )
    {
      // Marked handled up front; only keys without a case fall back to the grid's own handling.
      e.Handled = true;
      switch ( e.KeyCode )
      {
        case Keys.Delete:
          raiseCancelFocusedOrder( StackedOrdersUserActions.DeleteKeyPressed );
          break;

        case Keys.Down:
          // Down lowers the price and Up raises it, by one step or ten with Shift held.
          changeOrderPrice( true );
          break;

        case Keys.Up:
          changeOrderPrice( false );
          break;

        case Keys.Enter:
          raiseModifyOrderRequested( _gridView.GetFocusedRow() );
          break;

        case Keys.Back:
          decreaseSizeOrder();
          break;

        default:
          e.Handled = false;
          break;
      }
    }

    private void raiseModifyOrderRequested( object row )
    {
      var rowOrderState = row as OrderStateView;
      // Only rows with pending changes are reported; Enter on an unchanged row, or a row of
      // another type, does nothing.
      if ( ModifyOrderRequested != null && rowOrderState != null && rowOrderState.IsModified )
      {
        ModifyOrderRequested( this, new DataEventArgs<OrderStateView>( rowOrderState ) );
      }
    }

    private void decreaseSizeOrder()
    {
      // Same editability rule as typing, so Backspace cannot shorten a size on a locked row.
      if ( !isRowEditable( _gridView.FocusedRowHandle ) )
      {
        return;
      }

      OrderStateView orderState = _gridView.GetFocusedRow() as OrderStateView;
      object value = _gridView.GetFocusedRowCellValue( _colSize );
      if ( orderState != null && value != null )
      {
        string strSize = value.ToString();
        if ( strSize == string.Empty )
        {
          Log.Error( "[OrdersGridControl.decreaseSizeOrder] Order with id {0} has empty size.", orderState.Id );
          return;
        }

        // Removes the last character and writes "0" once nothing is left. For example, "250"
        // becomes "25", and "5" becomes "0".
        string strNewSize = strSize.Substring( 0, strSize.Length - 1 );
        if ( strNewSize == string.Empty )
        {
          strNewSize = "0";
        }

        _gridView.SetFocusedRowCellValue( _colSize, strNewSize );
        OnResize( EventArgs.Empty );
      }
    }

    private void onGridViewMouseWheel( object sender, MouseEventArgs e )
    {
      // A negative delta, which is a wheel turn toward the user, lowers the price.
      bool fDecrease = e.Delta < 0;
      changeOrderPrice( fDecrease );
    }

    private void onGridViewFocusedRowChanged( object sender, FocusedRowChangedEventArgs e )
    {
      // Leaving a row commits that row's pending changes. raiseModifyOrderRequested ignores
      // anything that is not an OrderStateView.
      raiseModifyOrderRequested( _gridView.GetRow( e.PrevFocusedRowHandle ) );
    }

    private void onGridViewMouseUp( object sender, MouseEventArgs e )
    {
      GridHitInfo gridHitInfo = _gridView.CalcHitInfo( e.Location );
      bool isRightButtonClick = e.Button.ContainsAll( MouseButtons.Right );
      // The tooltip opens on a right click anywhere in the focused row, or on a left click on its
      // info icon; clicks on other rows are ignored.
      bool isLeftButtonClickOnInfoIcon = e.Button.ContainsAll( MouseButtons.Left ) && gridHitInfo.Column == _colInfoIcon;
      if ( ( isRightButtonClick || isLeftButtonClickOnInfoIcon ) && gridHitInfo.RowHandle == _gridView.FocusedRowHandle )
      {
        _toolTipController.ShowToolTip( e.Location );
      }
    }

    private void onCancelButtonClick( object sender, ButtonPressedEventArgs e )
    {
      raiseCancelFocusedOrder( StackedOrdersUserActions.XButtonClicked );
    }
    
    private void raiseCancelFocusedOrder( StackedOrdersUserActions cancelOrderUserAction )
    {
      if ( CancelOrderRequested == null )
      {
        return;
      }

      object focusedRow = _gridView.GetFocusedRow();
      if ( focusedRow != null )
      {
        // Ctrl held at the moment of the gesture sets the flag passed as fNotByMarket.
        bool fNotByMarket = ( ModifierKeys & Keys.Control ) == Keys.Control;
        CancelOrderRequested( this, new CancelOrderEventArgs( ( (OrderStateView)focusedRow ).OrderState, cancelOrderUserAction, fNotByMarket ) );
      }
    }

    private void onGridViewMouseDown( object sender, MouseEventArgs e )
    {
      // Cleared on every press, so only a plain left press on a data row can start a drag.
      _mouseDownHitInfo = null;
      GridHitInfo hitInfo = _gridView.CalcHitInfo( e.Location );
      if ( e.Button == MouseButtons.Left && Control.ModifierKeys == Keys.None && hitInfo.InRow && _gridView.IsDataRow( hitInfo.RowHandle ) )
      {
        _mouseDownHitInfo = hitInfo;
      }
    }

    private void onGridViewMouseMove( object sender, MouseEventArgs e )
    {
      if ( ( e.Button != MouseButtons.Left ) || ( _mouseDownHitInfo == null ) )
      {
        return;
      }
      if ( !_gridView.IsRowSelected( _mouseDownHitInfo.RowHandle ) )
      {
        return;
      }

      // A drag starts once the pointer leaves a system drag-size rectangle centred on the press
      // point. For a 4x4 drag size the offset is (2,2), so the rectangle spans from (x-2, y-2)
      // with size 4x4.
      var dragSize = SystemInformation.DragSize;
      var hotSpotOffset = new Size( dragSize.Width / 2, dragSize.Height / 2 );
      var hotSpotArea = new Rectangle( _mouseDownHitInfo.HitPoint - hotSpotOffset, dragSize );

      if ( hotSpotArea.Contains( e.Location ) )
      {
        return;
      }

      var orderState = _gridView.GetRow( _mouseDownHitInfo.RowHandle ) as OrderStateView;
      if ( orderState != null )
      {
        EventsHelper.SafeInvoke( OrderDragged, this, new DataEventArgs<OrderStateView>( orderState ) );
      }

      // Cleared after raising, so OrderDragged fires at most once per press.
      _mouseDownHitInfo = null;
    }

    private void onGridViewDoubleClick( object sender, EventArgs e )
    {
      var orderState = _gridView.GetFocusedRow() as OrderStateView;
      var column = _gridView.FocusedColumn;

      // Double clicks on the cancel column are left to the cancel button.
      if ( orderState != null && column != _colCancel )
      {
        EventsHelper.SafeInvoke( OrderDoubleClicked, this, new DataEventArgs<OrderStateView>( orderState ) );
        var mouseEventArgs = (DXMouseEventArgs)e;
        QUAREVIAUtils.VerifyNotNull( mouseEventArgs, "mouseEventArgs is null" );
        // Marking the mouse event handled keeps the grid from running its own double-click
        // handling once the order has been reported.
        mouseEventArgs.Handled = true;
      }
    }
    #endregion

    #region ToolTipController events  

    private void onToolTipControllerContentRequested( object sender, ContentRequestedEventArgs e )
    {
      var orderState = _gridView.GetRow( _gridView.CalcHitInfo( e.CursorPosition ).RowHandle ) as OrderStateView;
      if ( orderState != null && _orderGraphics != null )
      {
        // The provider is created for the row under the cursor and reused until the tooltip
        // closes. Later content requests use that same provider while the tooltip stays open.
        if ( _orderTooltipProvider == null )
        {
          _orderTooltipProvider = _orderGraphics.CreateTooltipProvider( orderState.OrderState );
        }
        _textToolTipItem.Text = _orderTooltipProvider.GetTooltipText();
      }
    }

    private void onToolTipControllerToolTipClosed( object sender, EventArgs e )
    {
      if ( _orderTooltipProvider != null )
      {
        // Disposed and cleared so that the next tooltip creates a fresh provider for whichever row
        // it opens on.
        _orderTooltipProvider.Dispose();
        _orderTooltipProvider = null;
      }
    }
    #endregion

    #region Private Methods

    private bool isRowEditable( int rowHandle )
    {
      var rowOrderState = _gridView.GetRow( rowHandle ) as OrderStateView;
      // A missing row, a grouping row or a row of another type all count as not editable.
      return rowOrderState != null && rowOrderState.IsAllowedToModifyOrder;
    }
    
    private void changeOrderPrice( bool decrease )
    {
      // For example, Shift with Down gives -10. The event then carries the order state, -10 and
      // the cell text, such as "1.25", and the handler returns the new formatted price.
      int step = ModifierKeys.ContainsAll( Keys.Shift ) ? SHIFT_SPIN_STEP : DEFAULT_SPIN_STEP;
      if ( decrease )
      {
        step = -step;
      }

      var focusedRawValue = _gridView.GetFocusedRowCellValue( _colPrice ) as string;
      var orderState = _gridView.GetFocusedRow() as OrderStateView;
      // A price is only requested when the cell holds text, the focused row is an order and
      // someone is subscribed.
      if ( !string.IsNullOrEmpty( focusedRawValue ) && orderState != null )
      {
        if ( OrderPriceRequested != null )
        {
          var priceByDistanceArgs = new RequestPriceByDistanceEventArgs( orderState.OrderState, step, focusedRawValue );
          OrderPriceRequested( this, priceByDistanceArgs );
          if ( !priceByDistanceArgs.Cancel && !string.IsNullOrEmpty( priceByDistanceArgs.FormattedPrice ) )
          {
            _gridView.SetFocusedRowCellValue( _colPrice, priceByDistanceArgs.FormattedPrice );
            OnResize( EventArgs.Empty );
          }
        }
      }
    }

    #endregion
   
    #region Component Designer generated code

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;
    private DevExpress.XtraGrid.Columns.GridColumn _colInfoIcon;
    private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit _repositoryItemButtonEdit;
    private DevExpress.XtraGrid.Columns.GridColumn _colCancel;
    private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit _repositoryItemPictureEdit;
    private SimpleToolTip _toolTip;
    private QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipController _toolTipController;
    private QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems.TextToolTipItem _textToolTipItem;
    private OrdersGrid _grid;
    private OrdersGridView _gridView;
    private DevExpress.XtraGrid.Columns.GridColumn _colIcon;
    private DevExpress.XtraGrid.Columns.GridColumn _colSide;
    private DevExpress.XtraGrid.Columns.GridColumn _colSize;
    private DevExpress.XtraGrid.Columns.GridColumn _colAt;
    private DevExpress.XtraGrid.Columns.GridColumn _colPrice;
    private DevExpress.XtraGrid.Columns.GridColumn _colType;
    private DevExpress.XtraGrid.Columns.GridColumn _colAccount;
    /// <summary>
    /// Press position kept from MouseDown for onGridViewMouseMove's drag test; null means no drag
    /// is possible.
    /// </summary>
    private GridHitInfo _mouseDownHitInfo;
    private IOrderGraphics _orderGraphics;
    /// <summary>
    /// Non-null only between the first content request and the tooltip closing.
    /// </summary>
    private IOrderTooltipProvider _orderTooltipProvider;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			DevExpress.Utils.SerializableAppearanceObject appearance1 = new DevExpress.Utils.SerializableAppearanceObject();
			this._grid = new QUAREVIA.Market.UI.Accessories.StackedOrders.Grid.OrdersGrid();
			this._gridView = new QUAREVIA.Market.UI.Accessories.StackedOrders.Grid.OrdersGridView();
			this._colInfoIcon = new DevExpress.XtraGrid.Columns.GridColumn();
			this._colIcon = new DevExpress.XtraGrid.Columns.GridColumn();
			this._repositoryItemPictureEdit = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
			this._colSide = new DevExpress.XtraGrid.Columns.GridColumn();
			this._colSize = new DevExpress.XtraGrid.Columns.GridColumn();
			this._colAt = new DevExpress.XtraGrid.Columns.GridColumn();
			this._colPrice = new DevExpress.XtraGrid.Columns.GridColumn();
			this._colType = new DevExpress.XtraGrid.Columns.GridColumn();
			this._colAccount = new DevExpress.XtraGrid.Columns.GridColumn();
			this._colCancel = new DevExpress.XtraGrid.Columns.GridColumn();
			this._repositoryItemButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this._toolTip = new QUAREVIA.Framework.UI.Controls.ToolTip.SimpleToolTip(this.components);
			this._toolTipController = new QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipController(this._grid, this._toolTip);
			this._textToolTipItem = new QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems.TextToolTipItem();
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._gridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._repositoryItemPictureEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._repositoryItemButtonEdit)).BeginInit();
			this.SuspendLayout();
			// 
			// _grid
			// 
			this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grid.Location = new System.Drawing.Point(0, 0);
			this._grid.LookAndFeel.SkinName = "QUAREVIABlack";
			this._grid.LookAndFeel.UseDefaultLookAndFeel = false;
			this._grid.MainView = this._gridView;
			this._grid.Margin = new System.Windows.Forms.Padding(0);
			this._grid.Name = "_grid";
			this._grid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._repositoryItemPictureEdit,
            this._repositoryItemButtonEdit});
			this._grid.Size = new System.Drawing.Size(549, 222);
			this._grid.TabIndex = 0;
			this._grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._gridView});
			// 
			// _gridView
			// 
			this._gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this._gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this._colInfoIcon,
            this._colIcon,
            this._colSide,
            this._colSize,
            this._colAt,
            this._colPrice,
            this._colType,
            this._colAccount,
            this._colCancel});
			this._gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
			this._gridView.GridControl = this._grid;
			this._gridView.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
			this._gridView.Name = "_gridView";
			this._gridView.OptionsFind.AllowFindPanel = false;
			this._gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this._gridView.OptionsSelection.UseIndicatorForSelection = false;
			this._gridView.OptionsView.ColumnAutoWidth = false;
			this._gridView.OptionsView.ShowColumnHeaders = false;
			this._gridView.OptionsView.ShowDetailButtons = false;
			this._gridView.OptionsView.ShowGroupPanel = false;
			this._gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
			this._gridView.OptionsView.ShowIndicator = false;
			this._gridView.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
			this._gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
			this._gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this._colSide, DevExpress.Data.ColumnSortOrder.Ascending)});
			this._gridView.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
			// 
			// _colInfoIcon
			// 
			this._colInfoIcon.Caption = "InfoIcon";
			this._colInfoIcon.ColumnEdit = this._repositoryItemPictureEdit;
			this._colInfoIcon.FieldName = "InfoIcon";
			this._colInfoIcon.MinWidth = 10;
			this._colInfoIcon.Name = "_colInfoIcon";
			this._colInfoIcon.OptionsColumn.AllowEdit = false;
			this._colInfoIcon.OptionsColumn.FixedWidth = true;
			this._colInfoIcon.Visible = true;
			this._colInfoIcon.VisibleIndex = 0;
			this._colInfoIcon.Width = 20;
			// 
			// _colIcon
			// 
			this._colIcon.Caption = "Icon";
			this._colIcon.ColumnEdit = this._repositoryItemPictureEdit;
			this._colIcon.FieldName = "Icon";
			this._colIcon.MinWidth = 10;
			this._colIcon.Name = "_colIcon";
			this._colIcon.OptionsColumn.AllowEdit = false;
			this._colIcon.OptionsColumn.FixedWidth = true;
			this._colIcon.Visible = true;
			this._colIcon.VisibleIndex = 0;
			this._colIcon.Width = 20;
			// 
			// _repositoryItemPictureEdit
			// 
			this._repositoryItemPictureEdit.Name = "_repositoryItemPictureEdit";
			this._repositoryItemPictureEdit.NullText = " ";
			// 
			// _colSide
			// 
			this._colSide.AppearanceCell.Options.UseTextOptions = true;
			this._colSide.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this._colSide.Caption = "Side";
			this._colSide.FieldName = "Side";
			this._colSide.MinWidth = 10;
			this._colSide.Name = "_colSide";
			this._colSide.OptionsColumn.AllowEdit = false;
			this._colSide.OptionsColumn.FixedWidth = true;
			this._colSide.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
			this._colSide.Visible = true;
			this._colSide.VisibleIndex = 1;
			this._colSide.Width = 40;
			// 
			// _colSize
			// 
			this._colSize.AppearanceCell.Options.UseTextOptions = true;
			this._colSize.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this._colSize.Caption = "Size";
			this._colSize.FieldName = "Size";
			this._colSize.Name = "_colSize";
			this._colSize.OptionsColumn.AllowEdit = false;
			this._colSize.OptionsColumn.FixedWidth = false;
			this._colSize.Visible = true;
			this._colSize.VisibleIndex = 2;
			// 
			// _colAt
			// 
			this._colAt.AppearanceCell.Options.UseTextOptions = true;
			this._colAt.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this._colAt.Caption = "At";
			this._colAt.FieldName = "At";
			this._colAt.Name = "_colAt";
			this._colAt.OptionsColumn.AllowEdit = false;
			this._colAt.OptionsColumn.FixedWidth = true;
			this._colAt.Visible = true;
			this._colAt.VisibleIndex = 3;
			this._colAt.Width = 20;
			// 
			// _colPrice
			// 
			this._colPrice.Caption = "Price";
			this._colPrice.FieldName = "Price";
			this._colPrice.Name = "_colPrice";
			this._colPrice.OptionsColumn.AllowEdit = false;
			this._colPrice.Visible = true;
			this._colPrice.VisibleIndex = 4;
			// 
			// _colType
			// 
			this._colType.AppearanceCell.Options.UseTextOptions = true;
			this._colType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this._colType.FieldName = "Type";
			this._colType.Name = "_colType";
			this._colType.OptionsColumn.AllowEdit = false;
			this._colType.OptionsColumn.FixedWidth = true;
			this._colType.Visible = true;
			this._colType.VisibleIndex = 5;
			this._colType.Width = 30;
			// 
			// _colAccount
			// 
			this._colAccount.AppearanceCell.Options.UseTextOptions = true;
			this._colAccount.Caption = "Account Name";
			this._colAccount.FieldName = "AccountName";
			this._colAccount.Name = "_colAccount";
			this._colAccount.OptionsColumn.AllowEdit = false;
			this._colAccount.OptionsColumn.FixedWidth = false;
			this._colAccount.Visible = true;
			this._colAccount.VisibleIndex = 6;
			// 
			// _colCancel
			// 
			this._colCancel.ColumnEdit = this._repositoryItemButtonEdit;
			this._colCancel.FieldName = "_colCancel";
			this._colCancel.MinWidth = 10;
			this._colCancel.Name = "_colCancel";
			this._colCancel.OptionsColumn.FixedWidth = true;
			this._colCancel.OptionsColumn.ReadOnly = true;
			this._colCancel.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
			this._colCancel.Visible = true;
			this._colCancel.VisibleIndex = 7;
			this._colCancel.Width = 19;
			// 
			// _repositoryItemButtonEdit
			// 
			this._repositoryItemButtonEdit.AutoHeight = false;
			appearance1.BackColor = System.Drawing.Color.Transparent;
			appearance1.BackColor2 = System.Drawing.Color.Transparent;
			appearance1.Options.UseBackColor = true;
			this._repositoryItemButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), appearance1)});
			this._repositoryItemButtonEdit.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
			this._repositoryItemButtonEdit.Name = "_repositoryItemButtonEdit";
			this._repositoryItemButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			// 
			// _toolTip
			// 
			this._toolTip.Padding = new System.Windows.Forms.Padding(6, 2, 8, 4);
			this._toolTip.ToolTipItems.Add(this._textToolTipItem);
			// 
			// _toolTipController
			// 
			this._toolTipController.Delay = 2147483647;
			this._toolTipController.Duration = 2147483647;
			this._toolTipController.IsToolTipTextUpdated = true;
			this._toolTipController.ContentRequested += new System.EventHandler<QUAREVIA.Framework.UI.Controls.ToolTip.ContentRequestedEventArgs>(this.onToolTipControllerContentRequested);
			this._toolTipController.ToolTipClosed += new System.EventHandler<System.EventArgs>(this.onToolTipControllerToolTipClosed);
			// 
			// OrdersGridControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._grid);
			this.Name = "OrdersGridControl";
			this.Size = new System.Drawing.Size(549, 222);
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._gridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._repositoryItemPictureEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._repositoryItemButtonEdit)).EndInit();
			this.ResumeLayout(false);
		}

  	#endregion

    /// <summary>
    /// The tooltip controller is stopped and unhooked before being disposed. The grid handlers are
    /// then removed to mirror the constructor, and the designer container is disposed last.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        if ( _toolTipController != null )
        {
          _toolTipController.Stop();
          _toolTipController.ContentRequested -= onToolTipControllerContentRequested;
          _toolTipController.ToolTipClosed -= onToolTipControllerToolTipClosed;
          _toolTipController.Dispose();
          _toolTipController = null;
        }
        if ( _textToolTipItem != null )
        {
          _textToolTipItem.Dispose();
          _textToolTipItem = null;
        }
        _gridView.KeyPress -= onGridKeyPress;
        _gridView.KeyDown -= onGridKeyDown;
        _gridView.CustomColumnDisplayText -= onCustomColumnDisplayText;
        _gridView.MouseUp -= onGridViewMouseUp;
        _gridView.MouseDown -= onGridViewMouseDown;
        _gridView.MouseMove -= onGridViewMouseMove;
        _gridView.DoubleClick -= onGridViewDoubleClick;
        _gridView.HiddenEditor -= onGridViewHiddenEditor;
        _gridView.RowCellStyle -= onGridViewRowCellStyle;
        _gridView.ShowingEditor -= onGridViewShowingEditor;
        _gridView.FocusedRowChanged -= onGridViewFocusedRowChanged;
        _gridView.MouseWheel -= onGridViewMouseWheel;  

        if ( components != null )
        {
            components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
  }

  #endregion
}
