// Stands in for the DevExpress grid: the layout of a layout view, the cards it shows and its hit testing.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
    /// <summary>
    /// The layout of a layout view: the cards shown from the first visible record, arranged as
    /// the view mode says, each with its fields' rectangles, values and editor layouts. The
    /// vertical scroll bar shows when the cards do not fit, unless the view forbids it.
    /// </summary>
    public class LayoutViewInfo : BaseViewInfo
    {
        /// <summary>Creates the layout of a layout view.</summary>
        public LayoutViewInfo(LayoutView view)
            : base(view)
        {
        }

        /// <summary>The view laid out.</summary>
        public new LayoutView View => (LayoutView)base.View;

        /// <summary>The cards shown.</summary>
        public LayoutViewCardCollection VisibleCards { get; } = new LayoutViewCardCollection();

        /// <summary>The area the cards are laid out in.</summary>
        internal Rectangle ClientRect { get; private set; }

        /// <summary>The number of cards side by side.</summary>
        internal int CardsPerRow { get; private set; } = 1;

        /// <summary>The number of card rows that fit.</summary>
        internal int RowsPerPage { get; private set; } = 1;

        /// <summary>The number of card rows of all the rows.</summary>
        internal int TotalCardRows { get; private set; }

        /// <summary>Lays the view out in its bounds.</summary>
        public override void Calc(Graphics g, Rectangle bounds)
        {
            base.Calc(g, bounds);
            IsReady = false;
            LayoutView view = View;
            view.EnsureData();
            view.Template.Calc(g);
            Scrolling.ScrollInfo scroll = view.ScrollInfoCore;
            layOut(bounds, scroll.VScrollVisible);
            bool needScroll = view.OptionsBehavior.ScrollVisibility == ScrollVisibility.Always
                || (view.OptionsBehavior.ScrollVisibility == ScrollVisibility.Auto && TotalCardRows > RowsPerPage);
            if (needScroll != scroll.VScrollVisible)
            {
                scroll.VScrollVisible = needScroll;
                layOut(bounds, needScroll);
            }
            IsReady = true;
            scroll.Update(this);
        }

        /// <summary>What lies at a point of the grid.</summary>
        internal LayoutViewHitInfo CalcHitInfo(Point pt)
        {
            // This stub tests only the card, the field and whether the point is on the field's
            // value. It reports nothing else, such as a card caption, which the DevExpress layout
            // view also tells apart in its hit information.
            var hit = new LayoutViewHitInfo { HitPoint = pt };
            foreach (LayoutViewCard card in VisibleCards)
            {
                if (!card.Bounds.Contains(pt))
                    continue;
                hit.InCard = true;
                hit.RowHandle = card.RowHandle;
                foreach (LayoutViewCardField field in card.Fields)
                {
                    if (!field.Bounds.Contains(pt))
                        continue;
                    hit.InField = true;
                    hit.Column = field.Column;
                    hit.InFieldValue = field.ValueBounds.Contains(pt);
                    break;
                }
                break;
            }
            return hit;
        }

        private void layOut(Rectangle bounds, bool vScroll)
        {
            LayoutView view = View;
            VisibleCards.Clear();
            Rectangle client = bounds;
            if (vScroll)
                client.Width = Math.Max(0, client.Width - SystemInformation.VerticalScrollBarWidth);
            ClientRect = client;
            Size cardSize = view.Template.CardSize;
            if (view.OptionsMultiRecordMode.StretchCardToViewWidth)
                cardSize.Width = Math.Max(cardSize.Width, client.Width);
            if (view.OptionsMultiRecordMode.StretchCardToViewHeight)
                cardSize.Height = Math.Max(cardSize.Height, client.Height);
            int hGap = view.CardHorzInterval;
            int vGap = view.CardVertInterval;
            int count = view.RowCount;
            switch (view.OptionsView.ViewMode)
            {
                case LayoutViewMode.SingleRecord:
                    CardsPerRow = 1;
                    RowsPerPage = 1;
                    break;
                case LayoutViewMode.Row:
                    CardsPerRow = Math.Max(1, count);
                    RowsPerPage = 1;
                    break;
                case LayoutViewMode.Column:
                    CardsPerRow = 1;
                    RowsPerPage = Math.Max(1, (client.Height + vGap) / Math.Max(1, cardSize.Height + vGap));
                    break;
                default:
                    CardsPerRow = Math.Max(1, (client.Width + hGap) / Math.Max(1, cardSize.Width + hGap));
                    RowsPerPage = Math.Max(1, (client.Height + vGap) / Math.Max(1, cardSize.Height + vGap));
                    break;
            }
            TotalCardRows = (count + CardsPerRow - 1) / CardsPerRow;
            int firstRow = view.VisibleRecordIndex / CardsPerRow;
            int maxFirstRow = Math.Max(0, TotalCardRows - RowsPerPage);
            if (firstRow > maxFirstRow)
                firstRow = maxFirstRow;
            int handle = firstRow * CardsPerRow;
            int y = client.Y;
            while (handle < count && y < client.Bottom)
            {
                int x = client.X;
                for (int i = 0; i < CardsPerRow && handle < count; i++, handle++)
                {
                    VisibleCards.Add(createCard(handle, new Rectangle(new Point(x, y), cardSize)));
                    x += cardSize.Width + hGap;
                }
                if (view.OptionsView.ViewMode == LayoutViewMode.SingleRecord)
                    break;
                y += cardSize.Height + vGap;
            }
        }

        private LayoutViewCard createCard(int rowHandle, Rectangle bounds)
        {
            LayoutView view = View;
            var card = new LayoutViewCard { RowHandle = rowHandle, Location = bounds.Location, Bounds = bounds };
            foreach (LayoutViewField field in view.Template.ShownFields)
            {
                LayoutViewColumn column = field.Column;
                Rectangle fieldBounds = field.Bounds;
                fieldBounds.Offset(bounds.Location);
                Rectangle valueBounds = field.ValueBounds;
                valueBounds.Offset(bounds.Location);
                var cardField = new LayoutViewCardField(column) { Bounds = fieldBounds, ValueBounds = valueBounds };
                card.Fields.Add(cardField);
            }
            UpdateBeforePaint(card);
            return card;
        }

        /// <summary>Reads the values, texts and appearances of a card's fields again before the card is painted.</summary>
        internal void UpdateBeforePaint(LayoutViewCard card)
        {
            LayoutView view = View;
            int rowHandle = card.RowHandle;
            foreach (LayoutViewCardField cardField in card.Fields)
            {
                LayoutViewColumn column = cardField.Column;
                cardField.Value = view.GetRowCellValue(rowHandle, column);
                cardField.DisplayText = view.GetDisplayText(rowHandle, column, cardField.Value);
                cardField.Appearance = view.GetFieldValueAppearance(rowHandle, column);
                RepositoryItem item = view.GetFieldRepositoryItem(column);
                BaseEditViewInfo editInfo = item.CreateViewInfo();
                editInfo.Bounds = cardField.ValueBounds;
                editInfo.EditValue = cardField.Value;
                editInfo.SetPaintAppearance(cardField.Appearance);
                editInfo.CalcViewInfo(GridViewInfo.MeasureGraphics);
                editInfo.SetDisplayText(cardField.DisplayText);
                cardField.EditInfo = editInfo;
                cardField.EditPainter = item.CreatePainter();
            }
        }
    }
}
