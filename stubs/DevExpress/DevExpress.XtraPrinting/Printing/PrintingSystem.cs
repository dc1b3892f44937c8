// Stands in for the DevExpress library: the document a printing link builds, its page settings and printing.
using System;
using System.Drawing.Printing;

namespace DevExpress.XtraPrinting
{
    /// <summary>A component that can be printed through a <see cref="PrintableComponentLink"/>.</summary>
    public interface IPrintable
    {
    }

    /// <summary>Holds the document built by a link, its page settings, and prints it.</summary>
    public class PrintingSystem : IDisposable
    {
        /// <summary>Raised when printing starts, with the print document about to print.</summary>
        public event PrintDocumentEventHandler StartPrint;

        /// <summary>The document built.</summary>
        public Document Document { get; } = new Document();

        /// <summary>Printer, paper and orientation.</summary>
        public XtraPageSettings PageSettings { get; } = new XtraPageSettings();

        /// <summary>Prints the document on the printer of the page settings.</summary>
        public void Print()
        {
            throw new NotImplementedException();
        }

        /// <summary>Releases the document.</summary>
        public void Dispose()
        {
        }

        internal void OnStartPrint(PrintDocumentEventArgs e)
        {
            StartPrint?.Invoke(this, e);
        }
    }

    /// <summary>The document built by a printing link.</summary>
    public class Document
    {
        /// <summary>The number of pages.</summary>
        public int PageCount { get; internal set; }

        /// <summary>Whether the document is still being built.</summary>
        public bool IsCreating { get; internal set; }
    }

    /// <summary>Printer, paper and orientation of a printing system.</summary>
    public class XtraPageSettings
    {
        /// <summary>The printer's name.</summary>
        public string PrinterName { get; set; }

        /// <summary>The paper.</summary>
        public PaperKind PaperKind { get; set; } = PaperKind.Letter;

        /// <summary>Whether pages are landscape.</summary>
        public bool Landscape { get; set; }
    }

    /// <summary>Printing starts.</summary>
    public class PrintDocumentEventArgs : EventArgs
    {
        /// <summary>Creates the data for a print document.</summary>
        public PrintDocumentEventArgs(PrintDocument printDocument)
        {
            PrintDocument = printDocument;
        }

        /// <summary>The print document about to print.</summary>
        public PrintDocument PrintDocument { get; }
    }

    /// <summary>Handles the start of printing.</summary>
    public delegate void PrintDocumentEventHandler(object sender, PrintDocumentEventArgs e);

    /// <summary>The page shown by a print preview changed.</summary>
    public class PageEventArgs : EventArgs
    {
        /// <summary>Creates the data for a page.</summary>
        public PageEventArgs(int pageIndex)
        {
            PageIndex = pageIndex;
        }

        /// <summary>The page's index.</summary>
        internal int PageIndex { get; }
    }

    /// <summary>Handles a page change.</summary>
    public delegate void PageEventHandler(object sender, PageEventArgs e);

    /// <summary>Commands of a print preview.</summary>
    public enum PrintingSystemCommand { Print, ShowNextPage, ShowPrevPage, ZoomIn, ZoomOut, ClosePreview }

    /// <summary>Alignment of header and footer lines.</summary>
    public enum BrickAlignment { None, Near, Center, Far }
}
