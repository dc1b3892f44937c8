// Stands in for the DevExpress library: the document a printing link builds.
using System;
using System.Drawing;

namespace DevExpress.XtraPrinting
{
    /// <summary>
    /// The document a printing link builds: the picture of the printed component with the page
    /// header and footer. It is cut into pages for the paper and margins it is printed on; the
    /// picture is shrunk to the page width when it is wider. Page coordinates are hundredths of
    /// an inch.
    /// </summary>
    public class Document
    {
        private const float FontSize = 12.5f;
        private const int Gap = 10;
        private readonly PrintingSystem _printingSystem;
        private Image _content;
        private PageHeaderFooter _headerFooter;
        private bool _created;

        internal Document(PrintingSystem printingSystem)
        {
            _printingSystem = printingSystem;
        }

        /// <summary>The number of pages on the paper of the printing system's page settings; 0 before a document is built.</summary>
        public int PageCount => IsCreating || !_created ? 0 : GetPageCount(MarginBounds);

        /// <summary>Whether the document is being built.</summary>
        public bool IsCreating { get; internal set; }

        /// <summary>The printable area of a page with the printing system's page settings.</summary>
        internal Rectangle MarginBounds
        {
            get
            {
                XtraPageSettings settings = _printingSystem.PageSettings;
                Size page = settings.PageSize;
                return Rectangle.FromLTRB(settings.Margins.Left, settings.Margins.Top,
                    page.Width - settings.Margins.Right, page.Height - settings.Margins.Bottom);
            }
        }

        /// <summary>Holds a new picture and header and footer, replacing the old ones.</summary>
        internal void SetContent(Image content, PageHeaderFooter headerFooter)
        {
            Clear();
            _content = content;
            _headerFooter = headerFooter;
            _created = true;
        }

        /// <summary>Forgets the document.</summary>
        internal void Clear()
        {
            _content?.Dispose();
            _content = null;
            _headerFooter = null;
            _created = false;
        }

        /// <summary>The number of pages the document takes in a printable area.</summary>
        internal int GetPageCount(Rectangle marginBounds)
        {
            if (!_created)
                return 0;
            float scale;
            int areaHeight = contentArea(marginBounds, out scale).Height;
            if (_content == null || areaHeight <= 0)
                return 1;
            float height = _content.Height * scale;
            return Math.Max(1, (int)Math.Ceiling(height / areaHeight - 0.001f));
        }

        /// <summary>Draws a page inside a printable area; the Graphics measures in hundredths of an inch.</summary>
        internal void DrawPage(Graphics g, int pageIndex, Rectangle marginBounds)
        {
            if (!_created)
                return;
            int pageCount = GetPageCount(marginBounds);
            using (var font = new Font("Tahoma", FontSize, GraphicsUnit.Pixel))
            {
                string[] header = lines(_headerFooter?.Header, pageIndex + 1, pageCount);
                string[] footer = lines(_headerFooter?.Footer, pageIndex + 1, pageCount);
                float lineHeight = LineHeight;
                drawLines(g, font, header, new RectangleF(marginBounds.X, marginBounds.Y, marginBounds.Width, header.Length * lineHeight), _headerFooter?.Header);
                drawLines(g, font, footer, new RectangleF(marginBounds.X, marginBounds.Bottom - footer.Length * lineHeight, marginBounds.Width, footer.Length * lineHeight), _headerFooter?.Footer);
                float scale;
                Rectangle area = contentArea(marginBounds, out scale);
                if (_content == null || area.Height <= 0 || scale <= 0)
                    return;
                float sourceTop = pageIndex * area.Height / scale;
                float sourceHeight = Math.Min(area.Height / scale, _content.Height - sourceTop);
                if (sourceHeight <= 0)
                    return;
                var source = new RectangleF(0, sourceTop, _content.Width, sourceHeight);
                var target = new RectangleF(area.X, area.Y, _content.Width * scale, sourceHeight * scale);
                g.DrawImage(_content, target, source, GraphicsUnit.Pixel);
            }
        }

        /// <summary>The height of a header or footer line.</summary>
        private static float LineHeight => FontSize * 1.25f;

        private Rectangle contentArea(Rectangle marginBounds, out float scale)
        {
            int headerLines = lines(_headerFooter?.Header, 1, 1).Length;
            int footerLines = lines(_headerFooter?.Footer, 1, 1).Length;
            int top = marginBounds.Y + (headerLines > 0 ? (int)Math.Ceiling(headerLines * LineHeight) + Gap : 0);
            int bottom = marginBounds.Bottom - (footerLines > 0 ? (int)Math.Ceiling(footerLines * LineHeight) + Gap : 0);
            var area = Rectangle.FromLTRB(marginBounds.X, top, marginBounds.Right, Math.Max(top, bottom));
            // The picture is in screen pixels (96 per inch); a page counts hundredths of an inch.
            scale = 100f / 96f;
            if (_content != null && _content.Width * scale > area.Width && _content.Width > 0)
                scale = (float)area.Width / _content.Width;
            return area;
        }

        private static string[] lines(PageArea area, int pageNumber, int pageCount)
        {
            return area == null ? new string[0] : area.GetLines(pageNumber, pageCount);
        }

        private static void drawLines(Graphics g, Font font, string[] text, RectangleF bounds, PageArea area)
        {
            if (text.Length == 0)
                return;
            using (var format = new StringFormat())
            {
                format.Alignment = area.LineAlignment == BrickAlignment.Center ? StringAlignment.Center
                    : area.LineAlignment == BrickAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;
                float lineHeight = LineHeight;
                for (int i = 0; i < text.Length; i++)
                    g.DrawString(text[i], font, Brushes.Black, new RectangleF(bounds.X, bounds.Y + i * lineHeight, bounds.Width, lineHeight + 1), format);
            }
        }
    }
}
