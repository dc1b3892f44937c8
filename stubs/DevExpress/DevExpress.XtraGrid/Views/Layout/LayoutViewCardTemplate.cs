// Stands in for the DevExpress grid: the arrangement of the fields every card of a layout view shares.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>
    /// The arrangement of the fields of a card: rows from top to bottom, each holding fields from
    /// left to right. A new field gets a row of its own at the bottom; a field moved vertically
    /// gets a row of its own above or below its base field's row, and one moved horizontally
    /// joins its base field's row before or after it. Laying out gives each field its size and
    /// place: a fixed extent is kept, a zero width shares what the widest row leaves.
    /// </summary>
    internal sealed class LayoutViewCardTemplate
    {
        private const int CardBorder = 1;
        private readonly LayoutView _view;
        private readonly List<List<LayoutViewField>> _rows = new List<List<LayoutViewField>>();

        public LayoutViewCardTemplate(LayoutView view)
        {
            _view = view;
        }

        /// <summary>The size of a card.</summary>
        public Size CardSize { get; private set; }

        /// <summary>The height of the card caption; 0 without it.</summary>
        public int CaptionHeight { get; private set; }

        /// <summary>The shown fields, row by row.</summary>
        public IEnumerable<LayoutViewField> ShownFields => _rows.SelectMany(row => row).Where(item => item.Column.Visible);

        /// <summary>Gives a field a row of its own at the bottom.</summary>
        public void Add(LayoutViewField field)
        {
            if (find(field, out _, out _))
                return;
            _rows.Add(new List<LayoutViewField> { field });
        }

        /// <summary>Takes a field out of the arrangement.</summary>
        public void Remove(LayoutViewField field)
        {
            if (!find(field, out int row, out int index))
                return;
            _rows[row].RemoveAt(index);
            if (_rows[row].Count == 0)
                _rows.RemoveAt(row);
        }

        /// <summary>Moves a field beside, above or below another.</summary>
        public void Move(LayoutViewField field, LayoutItemDragController controller)
        {
            var baseField = controller.BaseItem as LayoutViewField;
            if (baseField == null || baseField == field || !find(baseField, out _, out _))
                return;
            Remove(field);
            find(baseField, out int row, out int index);
            bool after = controller.InsertLocation == InsertLocation.After;
            if (controller.LayoutType == LayoutType.Vertical)
                _rows.Insert(after ? row + 1 : row, new List<LayoutViewField> { field });
            else
                _rows[row].Insert(after ? index + 1 : index, field);
            _view.LayoutChanged();
        }

        /// <summary>Lays out the fields and works out the card size.</summary>
        public void Calc(Graphics g)
        {
            Font captionFont = _view.Appearance.CardCaption.GetFont();
            CaptionHeight = _view.OptionsView.ShowCardCaption ? captionFont.Height + 6 : 0;
            Font valueFont = _view.Appearance.FieldValue.GetFont();
            var shownRows = _rows.Select(row => row.Where(item => item.Column.Visible).ToList()).Where(row => row.Count > 0).ToList();
            int contentWidth = 0;
            foreach (List<LayoutViewField> row in shownRows)
            {
                int width = 0;
                foreach (LayoutViewField field in row)
                {
                    field.TextWidth = field.TextVisible ? TextRenderer.MeasureText(g, field.Column.HeaderText + ":", valueFont).Width + 4 : 0;
                    width += fixedWidth(field);
                }
                contentWidth = Math.Max(contentWidth, width);
            }
            int y = CardBorder + CaptionHeight;
            foreach (List<LayoutViewField> row in shownRows)
            {
                int height = row.Max(item => fieldHeight(item, valueFont));
                int stretchCount = row.Count(isStretched);
                int spare = contentWidth - row.Sum(fixedWidth);
                int x = CardBorder;
                int stretched = 0;
                foreach (LayoutViewField field in row)
                {
                    int width = fixedWidth(field);
                    if (isStretched(field) && stretchCount > 0)
                    {
                        int share = ++stretched == stretchCount ? spare - (spare / stretchCount) * (stretchCount - 1) : spare / stretchCount;
                        width += Math.Max(0, share);
                    }
                    field.Location = new Point(x, y);
                    field.Size = new Size(width, height);
                    x += width;
                }
                y += height;
            }
            CardSize = new Size(contentWidth + 2 * CardBorder, y + CardBorder);
        }

        private bool find(LayoutViewField field, out int row, out int index)
        {
            for (row = 0; row < _rows.Count; row++)
            {
                index = _rows[row].IndexOf(field);
                if (index >= 0)
                    return true;
            }
            row = -1;
            index = -1;
            return false;
        }

        private static bool isStretched(LayoutViewField field)
        {
            return field.SizeConstraintsType != SizeConstraintsType.Custom || (field.MaxSize.Width <= 0 && field.MinSize.Width <= 0);
        }

        /// <summary>The width a field keeps: a custom extent, or the least width of a stretched field.</summary>
        private static int fixedWidth(LayoutViewField field)
        {
            if (field.SizeConstraintsType == SizeConstraintsType.Custom)
            {
                int width = field.MaxSize.Width > 0 ? field.MaxSize.Width : field.MinSize.Width;
                if (width > 0)
                    return width;
            }
            return Math.Max(field.MinSize.Width, field.Padding.Width + field.TextWidth + 20);
        }

        private static int fieldHeight(LayoutViewField field, Font font)
        {
            int height = field.SizeConstraintsType == SizeConstraintsType.Custom && field.MaxSize.Height > 0 ? field.MaxSize.Height : field.MinSize.Height;
            return height > 0 ? height : Math.Max(field.MinSize.Height, font.Height + 6 + field.Padding.Height);
        }
    }
}
