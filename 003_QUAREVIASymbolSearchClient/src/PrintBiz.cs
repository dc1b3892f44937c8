/*
 * Builds DevExpress print documents for an IPrintable component, with a fixed header and footer,
 * then previews or prints them. ShowPrintPreview and Print each create a fresh PrintingSystem and
 * link, call CreateDocumentAndAssignPageSettings, then preview or print, and dispose both
 * afterwards. The page settings are kept in an instance field, and the StartPrint handler applies
 * them to the underlying print document. Failures that are not fatal are logged rather than
 * thrown.
 */
using System;
using System.Globalization;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.UI.BrandingContract;
using DevExpress.XtraPrinting;
using TimeZoneInfo = QUAREVIA.Framework.Domain.Data.TimeZoneInfo;

namespace QUAREVIA.SymbolSearch.Client
{
    /// <summary>
    /// Utilities for printing
    /// </summary>
    public sealed class PrintBiz
    {
        #region Constants

        const String PAGE_HEADER_FORMAT = "{0} {1} (Line Time)";
        const String PAGE_FOOTER_FORMAT = "Page [Page # of Pages #]  Printed: {0}";

        const String HEADER_DATE_FORMAT = "MMMM dd, yyyy";
        const String HEADER_TIME_FORMAT = "t";
        const String FOOTER_DATETIME_FORMAT = "f";
        /// <summary>
        /// A fixed culture means month names and time patterns do not follow the user's locale.
        /// </summary>
        static readonly CultureInfo DEFAULT_CULTURE = new CultureInfo("en-US");

        #endregion

        /// <summary/>
        public static readonly PrintBiz Default = new PrintBiz();

        /// <summary>
        /// Holds the settings from the latest CreateDocumentAndAssignPageSettings call, which
        /// printStarting reads later.
        /// </summary>
        System.Drawing.Printing.PageSettings _settings;

        internal void ShowPrintPreview(IPrintable component, SimplePrintSettings settings)
        {
            using (var ps = new PrintingSystem())
            using (var pcl = CreatePrintLink(component))
            {
                CreateDocumentAndAssignPageSettings(ps, pcl, settings.GetPageSettings());        
                
                PrintPreviewForm.ShowPrintPreview(ps);
            }
        }

        internal void Print(IPrintable component, SimplePrintSettings settings)
        {
            using (var ps = new PrintingSystem())
            using (var pcl = CreatePrintLink(component))
            {
                CreateDocumentAndAssignPageSettings(ps, pcl, settings.GetPageSettings());

                print(ps);
            }
        }

        internal void CreateDocumentAndAssignPageSettings(PrintingSystem printingSystem,
                                                          PrintableComponentLink printLink,
                                                          System.Drawing.Printing.PageSettings settings)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(printingSystem, "printingSystem");
            QUAREVIAUtils.VerifyArgumentNotNull(printLink, "printLink");
            QUAREVIAUtils.VerifyArgumentNotNull(settings, "settings");

            try
            {
                // Stored before the handler is attached, so printStarting finds it when printing
                // starts.
                _settings = settings;

                // The document is created first. Printer name, paper kind and orientation are then
                // copied onto the printing system.
                printLink.CreateDocument(printingSystem);
                printingSystem.PageSettings.PrinterName = settings.PrinterSettings.PrinterName;
                printingSystem.PageSettings.PaperKind = settings.PaperSize.Kind;
                printingSystem.PageSettings.Landscape = settings.Landscape;

                // Each call uses a new PrintingSystem, so each one gets a single subscription.
                printingSystem.StartPrint += printStarting;
            }
            catch (Exception e)
            {
                // After a non-fatal failure the caller still goes on to preview or print.
                QUAREVIAUtils.RethrowIfFatal(e);
                Log.Error(e, "Failed to create print document.");
            }
        }

        static void print(PrintingSystem printingSystem)
        {
            try
            {
                printingSystem.Print();
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                Log.Error(e, "Failed to print component.");
            }
        }

        /// <summary>
        /// Applies the whole stored PageSettings object to the real print job, not only the three
        /// values copied earlier.
        /// </summary>
        void printStarting(Object sender, PrintDocumentEventArgs e)
        {
            if (_settings != null)
                e.PrintDocument.DefaultPageSettings = _settings;
        }

        internal static PrintableComponentLink CreatePrintLink(IPrintable component)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(component, "component");
            
            // The header and footer are built here, so their timestamps show when the link was
            // created.
            var printableComponentLink = new PrintableComponentLink
            {
                Component = component,
                PageHeaderFooter = createPageHeaderFooter()
            };

            return printableComponentLink;
        }

        static PageHeaderFooter createPageHeaderFooter()
        {
            var pageHeaderArea = new PageHeaderArea();
            var sb = new StringBuilder();
            sb.AppendLine("Symbol Search");
            // The header time starts from UTC and uses the zone with id "Central Standard Time".
            // The footer uses the machine's local DateTime.Now, so the two can differ.
            var lineTime = TimeZoneInfo.ConvertTimeFromUtc(
                DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time"));
            // Fills the header format with an en-US long date ("MMMM dd, yyyy") and a short time
            // ("t").
            sb.AppendLine(String.Format(PAGE_HEADER_FORMAT,
                                              lineTime.ToString(HEADER_DATE_FORMAT, DEFAULT_CULTURE),
                                              lineTime.ToString(HEADER_TIME_FORMAT, DEFAULT_CULTURE)));
            sb.AppendLine(BrandingHelper.Instance.CopyrightNotice);
            pageHeaderArea.Content.Add(sb.ToString());
            pageHeaderArea.LineAlignment = BrickAlignment.Center;

            var pageFooterArea = new PageFooterArea();
            // String.Format fills only {0}, with the "f" full date and short time. The bracketed
            // page-number text is left as written.
            pageFooterArea.Content.Add(String.Format(PAGE_FOOTER_FORMAT,
                                               DateTime.Now.ToString(FOOTER_DATETIME_FORMAT, DEFAULT_CULTURE)));
            pageFooterArea.LineAlignment = BrickAlignment.Center;

            return new PageHeaderFooter(pageHeaderArea, pageFooterArea);
        }
    }
}
