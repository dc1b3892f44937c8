// Stands in for the DevExpress library: the data of the start of printing.
using System;
using System.Drawing.Printing;

namespace DevExpress.XtraPrinting
{
    /// <summary>Printing starts.</summary>
    public class PrintDocumentEventArgs : EventArgs
    {
        /// <summary>Creates the data for a print document.</summary>
        public PrintDocumentEventArgs(PrintDocument printDocument)
        {
            PrintDocument = printDocument;
        }

        /// <summary>The print document about to print; a handler may change its page settings.</summary>
        public PrintDocument PrintDocument { get; }
    }

    /// <summary>Handles the start of printing.</summary>
    public delegate void PrintDocumentEventHandler(object sender, PrintDocumentEventArgs e);
}
