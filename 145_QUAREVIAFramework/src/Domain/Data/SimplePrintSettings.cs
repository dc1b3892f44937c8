using System.Drawing.Printing;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Print settings given by the host as plain numbers in the Windows printing (DEVMODE) codes:
    /// orientation 1 portrait / 2 landscape, the paper size kind, the number of copies, the
    /// resolution kind (negative) or dots per inch, and color 1 monochrome / 2 color.
    /// </summary>
    public sealed class SimplePrintSettings
    {
        private const int LANDSCAPE_ORIENTATION = 2;
        private const int COLOR = 2;

        private readonly string _printerName;
        private readonly int _orientation;
        private readonly int _paperSize;
        private readonly int _copies;
        private readonly int _quality;
        private readonly int _color;

        /// <summary>
        /// Creates the settings.
        /// </summary>
        public SimplePrintSettings(string printerName, int orientation, int paperSize, int copies, int quality, int color)
        {
            _printerName = printerName;
            _orientation = orientation;
            _paperSize = paperSize;
            _copies = copies;
            _quality = quality;
            _color = color;
        }

        /// <summary>
        /// Builds the page settings of the printer: orientation, color, and the paper size and
        /// resolution the printer offers with the given codes. An empty printer name means the
        /// default printer.
        /// </summary>
        public PageSettings GetPageSettings()
        {
            var printerSettings = new PrinterSettings();
            if (!string.IsNullOrEmpty(_printerName))
                printerSettings.PrinterName = _printerName;
            if (_copies > 0)
                printerSettings.Copies = (short)_copies;

            var pageSettings = new PageSettings(printerSettings)
            {
                Landscape = _orientation == LANDSCAPE_ORIENTATION,
                Color = _color == COLOR,
            };

            if (printerSettings.IsValid)
            {
                foreach (PaperSize paperSize in printerSettings.PaperSizes)
                {
                    if (paperSize.RawKind == _paperSize)
                    {
                        pageSettings.PaperSize = paperSize;
                        break;
                    }
                }

                foreach (PrinterResolution resolution in printerSettings.PrinterResolutions)
                {
                    if ((_quality < 0 && (int)resolution.Kind == _quality) || (_quality > 0 && resolution.X == _quality))
                    {
                        pageSettings.PrinterResolution = resolution;
                        break;
                    }
                }
            }
            return pageSettings;
        }
    }
}
