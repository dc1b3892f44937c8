// Stands in for the DevExpress library: the printer, paper and orientation of a printing system.
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace DevExpress.XtraPrinting
{
    /// <summary>Printer, paper and orientation of a printing system.</summary>
    public class XtraPageSettings
    {
        private PaperKind _paperKind = PaperKind.Letter;
        private bool _landscape;

        /// <summary>Raised when the paper or orientation changes, so that the pages are cut anew.</summary>
        internal event EventHandler Changed;

        /// <summary>The printer's name; empty for the default printer.</summary>
        public string PrinterName { get; set; }

        /// <summary>The paper.</summary>
        public PaperKind PaperKind
        {
            get => _paperKind;
            set { _paperKind = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Whether pages are landscape.</summary>
        public bool Landscape
        {
            get => _landscape;
            set { _landscape = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>The margins in hundredths of an inch.</summary>
        internal Margins Margins { get; } = new Margins(50, 50, 50, 50);

        /// <summary>The page size in hundredths of an inch, turned for landscape.</summary>
        internal Size PageSize
        {
            get
            {
                Size size = PaperSizeOf(_paperKind);
                return _landscape ? new Size(size.Height, size.Width) : size;
            }
        }

        /// <summary>The size of a paper kind in hundredths of an inch; Letter for a kind not listed.</summary>
        internal static Size PaperSizeOf(PaperKind kind)
        {
            switch (kind)
            {
                case PaperKind.Legal: return new Size(850, 1400);
                case PaperKind.Executive: return new Size(725, 1050);
                case PaperKind.Tabloid: return new Size(1100, 1700);
                case PaperKind.A3: return new Size(1169, 1654);
                case PaperKind.A4: return new Size(827, 1169);
                case PaperKind.A5: return new Size(583, 827);
                case PaperKind.B5: return new Size(717, 1012);
                default: return new Size(850, 1100);
            }
        }
    }
}
