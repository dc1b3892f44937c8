/*
 * Grid view that draws centered italic text over an empty grid and trims the column header's
 * context menu. That menu keeps only the two size-to-fit entries, with captions from resources,
 * and drops their separators and icons. The view also refuses column drags onto a negative drop
 * index. The empty-grid text is drawn only when no other handler of the empty-foreground event has
 * marked it handled and the text is non-empty. Its color defaults to Gray and its size to 10.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraGrid.Columns;
using System.Drawing;
using QUAREVIA.SymbolSearch.Client.Properties;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace QUAREVIA.SymbolSearch.Client
{
    internal sealed class CustomizedGridView : GridView
    {
        private const string DEFAULT_EMPTY_FOREGROUND_TEXT_COLOR = "Gray";
        private const int DEFAULT_EMPTY_FOREGROUND_TEXT_SIZE = 10;

        private Color _emptyForegroundTextColor;
        private string _emptyForegroundText;
        private int _emptyForegroundTextSize = DEFAULT_EMPTY_FOREGROUND_TEXT_SIZE;

        public CustomizedGridView()
        {
            // The color name is parsed with the invariant-culture converter, matching the
            // DefaultValue attribute below.
            _emptyForegroundTextColor = (Color) TypeDescriptor.GetConverter(typeof (Color)).
                                                   ConvertFromInvariantString(DEFAULT_EMPTY_FOREGROUND_TEXT_COLOR);
            _emptyForegroundTextSize = DEFAULT_EMPTY_FOREGROUND_TEXT_SIZE;
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), DEFAULT_EMPTY_FOREGROUND_TEXT_COLOR)]
        public Color EmptyForegroundTextColor
        {
            get
            {
                return _emptyForegroundTextColor;
            }
            set
            {
                _emptyForegroundTextColor = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(DEFAULT_EMPTY_FOREGROUND_TEXT_SIZE)]
        public int EmptyForegroundTextSize
        {
            get
            {
                return _emptyForegroundTextSize;
            }
            set
            {
                _emptyForegroundTextSize = value;
            }
        }

        [Category("Appearance")]
        public string EmptyForegroundText
        {
            get
            {
                return _emptyForegroundText;
            }
            set
            {
                _emptyForegroundText = value;
                // The grid is redrawn at once so the new text appears, except in the designer.
                if (!DesignMode)
                {
                    GridControl.Refresh();
                }
            }
        }
        

        protected override void RaiseCustomDrawEmptyForeground(CustomDrawEventArgs e)
        {
            base.RaiseCustomDrawEmptyForeground(e);
            // Other handlers of the event take precedence; the text is drawn only if none of them
            // handled it.
            if (!e.Handled)
            {
                drawEmptyForegroundText(e);
            }
        }

        protected override string ViewName
        {
            get { return "CustomizedGridView"; }
        }

        protected override void RaisePopupMenuShowing(PopupMenuShowingEventArgs e)
        {
            base.RaisePopupMenuShowing(e);
            // Only column-header menus are changed, and only when they will be shown.
            if(e.Menu != null && e.MenuType == GridMenuType.Column && e.Allow)
            {
                foreach(DXMenuItem menuItem in e.Menu.Items)
                {
                    if(Equals(menuItem.Tag, GridStringId.MenuColumnBestFit))
                    {
                        menuItem.Caption = Resources.SizeColumnToFit;
                    }
                    else if(Equals(menuItem.Tag, GridStringId.MenuColumnBestFitAllColumns))
                    {
                        menuItem.Caption = Resources.SizeAllColumnsToFit;
                    }
                    else
                    {
                        menuItem.Visible = false;
                    }
                    // Separators and icons are removed from the entries that stay visible.
                    if(menuItem.Visible)
                    {
                        menuItem.BeginGroup = false;
                        menuItem.Image = null;
                    }
                }
            }
        }

        protected override void RaiseDragObjectOver(DevExpress.XtraGrid.Views.Base.DragObjectOverEventArgs e)
        {
            base.RaiseDragObjectOver(e);
            // A column drag whose drop target has a negative index is marked invalid, so the
            // column cannot be dropped there.
            if(e.DragObject is GridColumn && e.DropInfo.Index < 0)
            {
                e.DropInfo.Valid = false;
            }
        }

        /// <summary>
        /// Nothing is drawn for null or empty text, and the event then stays unhandled.
        /// </summary>
        private void drawEmptyForegroundText(CustomDrawEventArgs e)
        {
            if(!string.IsNullOrEmpty(EmptyForegroundText))
            {
                Rectangle r = e.Bounds;
                // The brush comes from the event's cache, while the font is created here and
                // disposed after drawing.
                var shadowBrush = e.Cache.GetSolidBrush(EmptyForegroundTextColor);

                var format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;

                // The appearance's font family is used with the configured size and an italic
                // style.
                using(var font = new Font(e.Appearance.GetFont().FontFamily.Name, EmptyForegroundTextSize, FontStyle.Italic))
                {
                    e.Graphics.DrawString(EmptyForegroundText, font, shadowBrush, r, format);
                }
                e.Handled = true;
            }
        }
    }
}
