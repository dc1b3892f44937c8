// Stands in for the DevExpress grid: the card layout view, where each row is a card of fields.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout.Events;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>A view that shows each row as a card of fields.</summary>
    public class LayoutView : ColumnView, ILayoutControlOwner, ISupportLookAndFeel
    {
        public event LayoutViewCardStyleEventHandler CustomCardStyle;
        public event RowCellCustomDrawEventHandler CustomDrawCardFieldValue;
        public event LayoutViewFieldValueStyleEventHandler CustomFieldValueStyle;
        public event LayoutViewVisibleRecordIndexChangedEventHandler VisibleRecordIndexChanged;

        public LayoutView() { }

        public LayoutView(GridControl grid) { GridControl = grid; }

        /// <inheritdoc />
        protected override string ViewName => "LayoutView";

        public new LayoutViewColumnCollection Columns { get; } = new LayoutViewColumnCollection();
        public LayoutViewAppearances Appearance { get; } = new LayoutViewAppearances();
        public LayoutViewOptionsBehavior OptionsBehavior { get; } = new LayoutViewOptionsBehavior();
        public LayoutViewOptionsCustomization OptionsCustomization { get; } = new LayoutViewOptionsCustomization();
        public LayoutViewOptionsHeaderPanel OptionsHeaderPanel { get; } = new LayoutViewOptionsHeaderPanel();
        public LayoutViewOptionsMultiRecordMode OptionsMultiRecordMode { get; } = new LayoutViewOptionsMultiRecordMode();
        public LayoutViewOptionsView OptionsView { get; } = new LayoutViewOptionsView();
        public UserLookAndFeel LookAndFeel => GridControl?.LookAndFeel;
        public int CardHorzInterval { get; set; }
        public int CardVertInterval { get; set; }
        public int VisibleRecordIndex { get; set; }

        /// <summary>The scroll bars of the view.</summary>
        protected ScrollInfo ScrollInfo => throw new NotImplementedException();

        public LayoutViewHitInfo CalcHitInfo(Point pt) { throw new NotImplementedException(); }
        public void InvalidateCard(int rowHandle) { throw new NotImplementedException(); }
        public void InvalidateCardField(int rowHandle, LayoutViewColumn column) { throw new NotImplementedException(); }
        public bool IsCardVisible(int rowHandle) { throw new NotImplementedException(); }
        public Point PointToClient(Point screenPoint) { throw new NotImplementedException(); }
        public virtual void ShowEditorByMouse() { throw new NotImplementedException(); }
        protected virtual void CreateILayoutControlImplementor() { throw new NotImplementedException(); }
        public ISupportLookAndFeel GetISupportLookAndFeel() { return this; }
    }

    public enum LayoutViewMode { SingleRecord, Row, Column, MultiRow, MultiColumn, Carousel }

    public enum ScrollBarOrientation { Default, Horizontal, Vertical }

    public class LayoutViewColumn : GridColumn
    {
        public LayoutViewField LayoutViewField { get; } = new LayoutViewField();
    }

    public class LayoutViewColumnCollection : Collection<LayoutViewColumn>
    {
        public LayoutViewColumn this[string fieldName] => ColumnByFieldName(fieldName);
        public LayoutViewColumn AddField(string fieldName) { throw new NotImplementedException(); }

        public LayoutViewColumn ColumnByFieldName(string fieldName)
        {
            foreach (LayoutViewColumn column in this)
            {
                if (column.FieldName == fieldName)
                    return column;
            }
            return null;
        }
    }

    /// <summary>The place of a column in the card layout.</summary>
    public class LayoutViewField : BaseLayoutItem
    {
        public Point Location { get; internal set; }
        public Padding Padding { get; set; }
        public ContentAlignment ControlAlignment { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public bool TextVisible { get; set; } = true;
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public LayoutRepositoryItemViewInfo ViewInfo { get; } = new LayoutRepositoryItemViewInfo();
    }

    /// <summary>One card of a layout view.</summary>
    public class LayoutViewCard
    {
        public int RowHandle { get; internal set; }
        public Point Location { get; internal set; }
    }

    public class LayoutViewAppearances
    {
        public AppearanceObject Card { get; } = new AppearanceObject();
        public AppearanceObject CardCaption { get; } = new AppearanceObject();
        public AppearanceObject FocusedCardCaption { get; } = new AppearanceObject();
        public AppearanceObject SelectedCardCaption { get; } = new AppearanceObject();
        public AppearanceObject FieldValue { get; } = new AppearanceObject();
        public AppearanceObject FieldEditingValue { get; } = new AppearanceObject();
        public AppearanceObject SelectionFrame { get; } = new AppearanceObject();
    }

    public class LayoutViewOptionsBehavior
    {
        public ScrollVisibility ScrollVisibility { get; set; } = ScrollVisibility.Auto;
    }

    public class LayoutViewOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    public class LayoutViewOptionsHeaderPanel
    {
        public bool EnableCarouselModeButton { get; set; } = true;
        public bool EnableColumnModeButton { get; set; } = true;
        public bool EnableMultiColumnModeButton { get; set; } = true;
        public bool EnableMultiRowModeButton { get; set; } = true;
        public bool EnableRowModeButton { get; set; } = true;
        public bool EnableSingleModeButton { get; set; } = true;
    }

    public class LayoutViewOptionsMultiRecordMode
    {
        public ScrollBarOrientation MultiRowScrollBarOrientation { get; set; }
        public bool StretchCardToViewHeight { get; set; }
        public bool StretchCardToViewWidth { get; set; }
    }

    public class LayoutViewOptionsView
    {
        public bool AllowHotTrackFields { get; set; } = true;
        public ContentAlignment ContentAlignment { get; set; }
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public bool ShowCardCaption { get; set; } = true;
        public bool ShowHeaderPanel { get; set; } = true;
        public LayoutViewMode ViewMode { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Layout.Events
{
    public class LayoutViewCardStyleEventArgs : EventArgs
    {
        public LayoutViewCardStyleEventArgs(int rowHandle, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Appearance = appearance;
        }

        public int RowHandle { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void LayoutViewCardStyleEventHandler(object sender, LayoutViewCardStyleEventArgs e);

    public class LayoutViewFieldValueStyleEventArgs : EventArgs
    {
        public LayoutViewFieldValueStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = appearance;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void LayoutViewFieldValueStyleEventHandler(object sender, LayoutViewFieldValueStyleEventArgs e);

    public class LayoutViewVisibleRecordIndexChangedEventArgs : EventArgs
    {
        public LayoutViewVisibleRecordIndexChangedEventArgs(int visibleRecordIndex, int prevVisibleRecordIndex)
        {
            VisibleRecordIndex = visibleRecordIndex;
            PrevVisibleRecordIndex = prevVisibleRecordIndex;
        }

        public int VisibleRecordIndex { get; }
        public int PrevVisibleRecordIndex { get; }
    }

    public delegate void LayoutViewVisibleRecordIndexChangedEventHandler(object sender, LayoutViewVisibleRecordIndexChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
    using DevExpress.XtraEditors.ViewInfo;
    using DevExpress.XtraGrid.Views.Base.ViewInfo;

    /// <summary>The layout of a layout view: the cards shown.</summary>
    public class LayoutViewInfo : BaseViewInfo
    {
        public LayoutViewInfo(LayoutView view) : base(view) { }

        public LayoutViewCardCollection VisibleCards { get; } = new LayoutViewCardCollection();
    }

    public class LayoutViewCardCollection : List<LayoutViewCard>
    {
    }

    public class LayoutViewHitInfo
    {
        public Point HitPoint { get; internal set; }
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public LayoutViewColumn Column { get; internal set; }
        public bool InCard { get; internal set; }
        public bool InField { get; internal set; }
        public bool InFieldValue { get; internal set; }
    }

    /// <summary>The layout of a field's editor.</summary>
    public class LayoutRepositoryItemViewInfo
    {
        public BaseEditViewInfo RepositoryItemViewInfo { get; internal set; }
        public void CalculateViewInfo() { throw new NotImplementedException(); }
    }
}

namespace DevExpress.XtraGrid.Views.Layout.Drawing
{
    using DevExpress.XtraGrid.Views.Layout.PaintStyles;

    /// <summary>The flat paint style of a layout view.</summary>
    public class LayoutViewFlatPaintStyle : LayoutViewPaintStyle
    {
        public LayoutViewFlatPaintStyle(ISupportLookAndFeel owner, LayoutView view) : base(owner, view) { }

        /// <summary>Creates the painter of card borders.</summary>
        public virtual GroupObjectPainter CreateCardBorderPainter(IPanelControlOwner owner, LayoutView view)
        {
            return new FlatCardObjectPainter(owner, view);
        }
    }

    /// <summary>Lays out the fields of the cards and holds the paint styles.</summary>
    public class LayoutViewLayoutControlImplementor
    {
        protected ILayoutControlOwner owner;

        public LayoutViewLayoutControlImplementor(ILayoutControlOwner owner)
        {
            this.owner = owner;
        }

        protected LayoutView View => owner as LayoutView;
        protected List<LayoutViewPaintStyle> PaintStyles { get; } = new List<LayoutViewPaintStyle>();

        protected virtual void InitializePaintStyles() { throw new NotImplementedException(); }
    }
}

namespace DevExpress.XtraGrid.Views.Layout.PaintStyles
{
    /// <summary>A paint style of a layout view.</summary>
    public abstract class LayoutViewPaintStyle
    {
        protected LayoutViewPaintStyle(ISupportLookAndFeel owner, LayoutView view)
        {
            Owner = owner;
            View = view;
        }

        public ISupportLookAndFeel Owner { get; }
        public LayoutView View { get; }
    }

    public class LayoutViewSkinPaintStyle : LayoutViewPaintStyle { public LayoutViewSkinPaintStyle(ISupportLookAndFeel owner, LayoutView view) : base(owner, view) { } }
    public class LayoutViewWindowsXPPaintStyle : LayoutViewPaintStyle { public LayoutViewWindowsXPPaintStyle(ISupportLookAndFeel owner, LayoutView view) : base(owner, view) { } }
    public class LayoutViewMixedXPPaintStyle : LayoutViewPaintStyle { public LayoutViewMixedXPPaintStyle(ISupportLookAndFeel owner, LayoutView view) : base(owner, view) { } }
    public class LayoutViewOffice2003PaintStyle : LayoutViewPaintStyle { public LayoutViewOffice2003PaintStyle(ISupportLookAndFeel owner, LayoutView view) : base(owner, view) { } }
    public class LayoutViewStyle3DPaintStyle : LayoutViewPaintStyle { public LayoutViewStyle3DPaintStyle(ISupportLookAndFeel owner, LayoutView view) : base(owner, view) { } }
    public class LayoutViewUltraFlatPaintStyle : LayoutViewPaintStyle { public LayoutViewUltraFlatPaintStyle(ISupportLookAndFeel owner, LayoutView view) : base(owner, view) { } }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Paints the border and background of a card.</summary>
    public class FlatCardObjectPainter : GroupObjectPainter
    {
        public FlatCardObjectPainter(IPanelControlOwner owner, XtraGrid.Views.Layout.LayoutView view)
        {
            Owner = owner;
            View = view;
        }

        public IPanelControlOwner Owner { get; }
        public XtraGrid.Views.Layout.LayoutView View { get; }
    }
}

namespace DevExpress.XtraGrid.Scrolling
{
    /// <summary>The scroll bars of a view.</summary>
    public class ScrollInfo
    {
        public bool VScrollVisible { get; set; }
        public bool HScrollVisible { get; set; }
    }
}
