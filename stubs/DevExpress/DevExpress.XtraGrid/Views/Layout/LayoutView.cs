// Stands in for the DevExpress grid: the card layout view, where each row is a card of fields.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Layout.Drawing;
using DevExpress.XtraGrid.Views.Layout.Events;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.XtraLayout;

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>
    /// A view that shows each row as a card of fields, one field a shown column, arranged as the
    /// fields' layout items say. Cards are painted with the card border painter of the paint
    /// style that the look and feel picks from the layout control implementor's paint styles;
    /// field values are painted by their editors unless a CustomDrawCardFieldValue handler draws them.
    /// </summary>
    public class LayoutView : ColumnView, ILayoutControlOwner, ISupportLookAndFeel, IPanelControlOwner
    {
        private readonly ScrollInfo _scrollInfo;
        private LayoutViewLayoutControlImplementor implementorCore;
        private int _visibleRecordIndex;
        private int _cardHorzInterval = 2;
        private int _cardVertInterval = 2;

        /// <summary>Creates a view.</summary>
        public LayoutView()
        {
            Template = new LayoutViewCardTemplate(this);
            _scrollInfo = new ScrollInfo(this);
            Appearance.Changed += (sender, e) => LayoutChanged();
        }

        /// <summary>Creates a view of a grid.</summary>
        public LayoutView(GridControl grid)
            : this()
        {
            GridControl = grid;
        }

        /// <summary>Raised before a card is painted; a handler may change its appearance.</summary>
        public event LayoutViewCardStyleEventHandler CustomCardStyle;

        /// <summary>Raised before a field value is drawn; a handler may draw it.</summary>
        public event RowCellCustomDrawEventHandler CustomDrawCardFieldValue;

        /// <summary>Raised before a field value is painted; a handler may change its appearance.</summary>
        public event LayoutViewFieldValueStyleEventHandler CustomFieldValueStyle;

        /// <summary>Raised when the first card shown changes.</summary>
        public event LayoutViewVisibleRecordIndexChangedEventHandler VisibleRecordIndexChanged;

        /// <inheritdoc />
        protected override string ViewName => "LayoutView";

        /// <summary>The columns.</summary>
        public new LayoutViewColumnCollection Columns => (LayoutViewColumnCollection)base.Columns;

        /// <summary>The appearances of the view's parts.</summary>
        public LayoutViewAppearances Appearance { get; } = new LayoutViewAppearances();

        /// <summary>When the scroll bar shows.</summary>
        public LayoutViewOptionsBehavior OptionsBehavior { get; } = new LayoutViewOptionsBehavior();

        /// <summary>What the user may change.</summary>
        public LayoutViewOptionsCustomization OptionsCustomization { get; } = new LayoutViewOptionsCustomization();

        /// <summary>The header panel's mode buttons.</summary>
        public LayoutViewOptionsHeaderPanel OptionsHeaderPanel { get; } = new LayoutViewOptionsHeaderPanel();

        /// <summary>The options of showing several cards.</summary>
        public LayoutViewOptionsMultiRecordMode OptionsMultiRecordMode { get; } = new LayoutViewOptionsMultiRecordMode();

        /// <summary>What the view shows.</summary>
        public LayoutViewOptionsView OptionsView { get; } = new LayoutViewOptionsView();

        /// <summary>The look and feel: the grid's.</summary>
        public UserLookAndFeel LookAndFeel => GridControl?.LookAndFeel ?? UserLookAndFeel.Default;

        /// <summary>The space between cards side by side.</summary>
        public int CardHorzInterval
        {
            get => _cardHorzInterval;
            set { _cardHorzInterval = Math.Max(0, value); LayoutChanged(); }
        }

        /// <summary>The space between cards one above the other.</summary>
        public int CardVertInterval
        {
            get => _cardVertInterval;
            set { _cardVertInterval = Math.Max(0, value); LayoutChanged(); }
        }

        /// <summary>The position of the first card shown; setting it scrolls.</summary>
        public int VisibleRecordIndex
        {
            get => _visibleRecordIndex;
            set
            {
                int index = Math.Max(0, Math.Min(value, Math.Max(0, RowCount - 1)));
                if (index == _visibleRecordIndex)
                    return;
                int previous = _visibleRecordIndex;
                _visibleRecordIndex = index;
                LayoutChanged();
                VisibleRecordIndexChanged?.Invoke(this, new LayoutViewVisibleRecordIndexChangedEventArgs(index, previous));
            }
        }

        /// <summary>The view's scroll bar state.</summary>
        protected ScrollInfo ScrollInfo => _scrollInfo;

        /// <summary>The arrangement of the fields of the cards.</summary>
        internal LayoutViewCardTemplate Template { get; }

        /// <summary>The layout control implementor, made on first use by <see cref="CreateILayoutControlImplementor"/>.</summary>
        internal LayoutViewLayoutControlImplementor Implementor
        {
            get
            {
                if (implementorCore == null)
                {
                    CreateILayoutControlImplementor();
                    if (implementorCore == null)
                        implementorCore = new LayoutViewLayoutControlImplementor(this);
                    implementorCore.Initialize();
                }
                return implementorCore;
            }
        }

        /// <summary>The scroll bar state, for the layout.</summary>
        internal ScrollInfo ScrollInfoCore => _scrollInfo;

        /// <summary>What lies at a point of the grid.</summary>
        public LayoutViewHitInfo CalcHitInfo(Point pt)
        {
            var viewInfo = GetViewInfo() as LayoutViewInfo;
            return viewInfo != null ? viewInfo.CalcHitInfo(pt) : new LayoutViewHitInfo { HitPoint = pt };
        }

        /// <summary>Repaints a card.</summary>
        public void InvalidateCard(int rowHandle)
        {
            LayoutViewCard card = findShownCard(rowHandle);
            if (card != null)
                InvalidateRect(card.Bounds);
        }

        /// <summary>Repaints a field of a card.</summary>
        public void InvalidateCardField(int rowHandle, LayoutViewColumn column)
        {
            LayoutViewCard card = findShownCard(rowHandle);
            LayoutViewCardField field = card?.Fields.FirstOrDefault(f => f.Column == column);
            if (field != null)
                InvalidateRect(field.Bounds);
        }

        /// <summary>Whether a card shows whole.</summary>
        public bool IsCardVisible(int rowHandle)
        {
            var viewInfo = GetViewInfo() as LayoutViewInfo;
            LayoutViewCard card = viewInfo?.VisibleCards.Find(c => c.RowHandle == rowHandle);
            return card != null && viewInfo.ClientRect.Contains(card.Bounds);
        }

        /// <summary>A screen point in the grid's coordinates.</summary>
        public Point PointToClient(Point screenPoint)
        {
            return GridControl != null ? GridControl.PointToClient(screenPoint) : screenPoint;
        }

        /// <summary>Opens the focused field's editor for a mouse click, handing the click to it.</summary>
        public virtual void ShowEditorByMouse()
        {
            ShowEditor();
            BaseEdit editor = ActiveEditor;
            if (editor == null || GridControl == null)
                return;
            Point p = GridControl.PointToClient(Control.MousePosition);
            editor.SendMouse(new MouseEventArgs(MouseButtons.Left, 1, p.X - editor.Left, p.Y - editor.Top, 0));
        }

        /// <summary>The object whose look and feel the card layout paints in: the view.</summary>
        public ISupportLookAndFeel GetISupportLookAndFeel()
        {
            return this;
        }

        /// <summary>Makes the layout control implementor, which holds the paint styles.</summary>
        protected virtual void CreateILayoutControlImplementor()
        {
            implementorCore = new LayoutViewLayoutControlImplementor(this);
        }

        /// <summary>Lays the card template out if the view changed.</summary>
        internal void EnsureTemplate()
        {
            Template.Calc(Grid.ViewInfo.GridViewInfo.MeasureGraphics);
        }

        /// <summary>The editor settings of a field.</summary>
        internal RepositoryItem GetFieldRepositoryItem(GridColumn column)
        {
            return GetRowCellRepositoryItem(GridControl.InvalidRowHandle, column, false);
        }

        /// <summary>The appearance a card is painted with: Card, then the CustomCardStyle handlers.</summary>
        internal AppearanceObject GetCardAppearance(int rowHandle)
        {
            var appearance = Grid.GridAppearanceDefaults.Layer(Grid.GridAppearanceDefaults.Create(Color.Empty, SystemColors.ControlText), Appearance.Card);
            if (Appearance.Card.BorderColor.IsEmpty)
                appearance.BorderColor = SystemColors.ControlDark;
            CustomCardStyle?.Invoke(this, new LayoutViewCardStyleEventArgs(rowHandle, appearance));
            return appearance;
        }

        /// <summary>The appearance a field value is painted with: FieldValue, the column's cell appearance, then the CustomFieldValueStyle handlers.</summary>
        internal AppearanceObject GetFieldValueAppearance(int rowHandle, GridColumn column)
        {
            var appearance = Grid.GridAppearanceDefaults.Layer(Grid.GridAppearanceDefaults.Row, Appearance.FieldValue, column.AppearanceCell);
            if (!Appearance.FieldValue.BorderColor.IsEmpty)
                appearance.BorderColor = Appearance.FieldValue.BorderColor;
            CustomFieldValueStyle?.Invoke(this, new LayoutViewFieldValueStyleEventArgs(rowHandle, column, appearance));
            return appearance;
        }

        /// <summary>Raises <see cref="CustomDrawCardFieldValue"/>.</summary>
        internal void RaiseCustomDrawCardFieldValue(RowCellCustomDrawEventArgs e)
        {
            CustomDrawCardFieldValue?.Invoke(this, e);
        }

        /// <inheritdoc />
        internal override GridColumnCollection CreateColumnCollection()
        {
            return new LayoutViewColumnCollection(this);
        }

        /// <inheritdoc />
        internal override GridColumn CreateColumn()
        {
            return new LayoutViewColumn();
        }

        /// <inheritdoc />
        internal override void OnColumnsChanged()
        {
            foreach (LayoutViewColumn column in Columns.Cast<LayoutViewColumn>())
                Template.Add(column.LayoutViewField);
            base.OnColumnsChanged();
        }

        /// <inheritdoc />
        internal override System.Collections.Generic.List<GridColumn> GetVisibleColumnsCore()
        {
            return Template.ShownFields.Select(field => (GridColumn)field.Column).Where(ShownColumns.Contains).ToList();
        }

        /// <inheritdoc />
        internal override Rectangle GetEditorBounds(int rowHandle, GridColumn column)
        {
            LayoutViewCard card = findShownCard(rowHandle) ?? (GetViewInfo() as LayoutViewInfo)?.VisibleCards.Find(c => c.RowHandle == rowHandle);
            LayoutViewCardField field = card?.Fields.FirstOrDefault(f => f.Column == column);
            return field?.ValueBounds ?? Rectangle.Empty;
        }

        /// <inheritdoc />
        internal override void MakeCellVisibleCore(int rowHandle, GridColumn column)
        {
            if (!IsCardVisible(rowHandle))
                VisibleRecordIndex = rowHandle;
        }

        /// <inheritdoc />
        internal override BaseInfoRegistrator CreateDefaultRegistrator()
        {
            return new LayoutViewInfoRegistrator();
        }

        /// <inheritdoc />
        internal override ViewDrawArgs CreateDrawArgs(GraphicsCache cache, BaseViewInfo viewInfo)
        {
            return new ViewDrawArgs(cache, viewInfo, viewInfo.Bounds);
        }

        /// <inheritdoc />
        internal override void OnVScroll(int value)
        {
            var viewInfo = ViewInfoCore as LayoutViewInfo;
            VisibleRecordIndex = value * Math.Max(1, viewInfo?.CardsPerRow ?? 1);
        }

        /// <inheritdoc />
        internal override void OnColumnRemovedCore(GridColumn column)
        {
            var layoutColumn = column as LayoutViewColumn;
            if (layoutColumn != null)
                Template.Remove(layoutColumn.LayoutViewField);
        }

        /// <inheritdoc />
        internal override void OnFocusedCellChanged()
        {
            if (IsValidRowHandle(FocusedRowHandle) && GridControl != null && ViewInfoCore.IsReady && !IsCardVisible(FocusedRowHandle))
                VisibleRecordIndex = FocusedRowHandle;
            base.OnFocusedCellChanged();
        }

        private LayoutViewCard findShownCard(int rowHandle)
        {
            var viewInfo = ViewInfoCore as LayoutViewInfo;
            return viewInfo != null && viewInfo.IsReady ? viewInfo.VisibleCards.Find(c => c.RowHandle == rowHandle) : null;
        }
    }
}
