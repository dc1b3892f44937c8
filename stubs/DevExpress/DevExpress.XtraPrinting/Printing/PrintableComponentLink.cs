// Stands in for the DevExpress library: builds a printable document from a component, with page header and footer.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting
{
    /// <summary>Builds the document of a printable component in a printing system: a picture of the component as it shows, with the page header and footer.</summary>
    public class PrintableComponentLink : IDisposable
    {
        /// <summary>The component printed.</summary>
        public IPrintable Component { get; set; }

        /// <summary>The page header and footer.</summary>
        public PageHeaderFooter PageHeaderFooter { get; set; }

        /// <summary>Builds the component's document in a printing system, replacing what it held.</summary>
        public void CreateDocument(PrintingSystem printingSystem)
        {
            if (printingSystem == null)
                throw new ArgumentNullException(nameof(printingSystem));
            Document document = printingSystem.Document;
            document.IsCreating = true;
            try
            {
                document.SetContent(drawComponent(Component as System.Windows.Forms.Control), PageHeaderFooter);
            }
            finally
            {
                document.IsCreating = false;
            }
            printingSystem.OnDocumentChanged();
        }

        /// <summary>Releases the link.</summary>
        public void Dispose()
        {
        }

        private static Image drawComponent(System.Windows.Forms.Control control)
        {
            if (control == null || control.Width <= 0 || control.Height <= 0)
                return null;
            var bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }
    }
}
