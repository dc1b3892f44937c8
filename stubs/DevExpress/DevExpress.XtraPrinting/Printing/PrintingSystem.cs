// Stands in for the DevExpress library: holds a printable document and prints it through System.Drawing.Printing.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace DevExpress.XtraPrinting
{
    /// <summary>Holds the document built by a link and its page settings, and prints it on a <see cref="PrintDocument"/>.</summary>
    public class PrintingSystem : IDisposable
    {
        /// <summary>Creates an empty printing system.</summary>
        public PrintingSystem()
        {
            Document = new Document(this);
            PageSettings.Changed += (sender, e) => OnDocumentChanged();
        }

        /// <summary>Raised when printing starts, with the print document about to print.</summary>
        public event PrintDocumentEventHandler StartPrint;

        /// <summary>Raised when the document or its pages change.</summary>
        internal event EventHandler DocumentChanged;

        /// <summary>The document built.</summary>
        public Document Document { get; }

        /// <summary>Printer, paper and orientation.</summary>
        public XtraPageSettings PageSettings { get; } = new XtraPageSettings();

        /// <summary>
        /// Prints the document on the printer of the page settings. <see cref="StartPrint"/>
        /// handlers get the print document first and may change its page settings; the pages are
        /// cut for the margins it prints with.
        /// </summary>
        public void Print()
        {
            using (var printDocument = new PrintDocument())
            {
                if (!string.IsNullOrEmpty(PageSettings.PrinterName))
                    printDocument.PrinterSettings.PrinterName = PageSettings.PrinterName;
                printDocument.DefaultPageSettings.Landscape = PageSettings.Landscape;
                foreach (PaperSize size in printDocument.PrinterSettings.PaperSizes)
                {
                    if (size.Kind == PageSettings.PaperKind)
                    {
                        printDocument.DefaultPageSettings.PaperSize = size;
                        break;
                    }
                }
                StartPrint?.Invoke(this, new PrintDocumentEventArgs(printDocument));
                int pageIndex = 0;
                printDocument.PrintPage += (sender, e) =>
                {
                    GraphicsState state = e.Graphics.Save();
                    try
                    {
                        // Draws in hundredths of an inch, whatever the printer's resolution.
                        e.Graphics.PageUnit = GraphicsUnit.Pixel;
                        e.Graphics.ScaleTransform(e.Graphics.DpiX / 100f, e.Graphics.DpiY / 100f);
                        Document.DrawPage(e.Graphics, pageIndex, e.MarginBounds);
                    }
                    finally
                    {
                        e.Graphics.Restore(state);
                    }
                    pageIndex++;
                    e.HasMorePages = pageIndex < Document.GetPageCount(e.MarginBounds);
                };
                printDocument.Print();
            }
        }

        /// <summary>Releases the document.</summary>
        public void Dispose()
        {
            Document.Clear();
        }

        /// <summary>Tells the previews that the document changed.</summary>
        internal void OnDocumentChanged()
        {
            DocumentChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
