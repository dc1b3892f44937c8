using System.Windows.Forms;

using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Rendering;


namespace QUAREVIA.Market.UI.Widget.CurveBase.Printing
{
  public partial class PrintPreviewDialog : Form
  {
    /// <summary>
    /// Each zoom click scales by 10 percent.
    /// </summary>
    private double _zoomStep = 0.1;
    /// <summary>
    /// Lowest zoom that Zoom Out allows, captured on load and resize.
    /// </summary>
    private double _defaultZoom = 1;
    private Chart _chartElement;
    private IRenderer _renderer;

    public PrintPreviewDialog()
    {
      InitializeComponent();
    }

    public void ShowDialog(System.Drawing.Printing.PageSettings pageSettings, IRenderer printRenderer,
      Chart previewChart, bool preview)
    {
      _renderer = printRenderer;
      _chartElement = previewChart;
      _printDocument.PrinterSettings = pageSettings.PrinterSettings;
      _printDocument.DefaultPageSettings = pageSettings;
      // With preview false, the dialog is never shown and only the print job runs.
      if (preview)
      {
        ShowDialog();
        return;
      }
      _printDocument.Print();
    }

    private void printDocumentPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
      string copyright_text = PrintTemplates.CopyrightText;
      IRenderPropertiesProvider properties = _chartElement.GetService<IRenderPropertiesProvider>();
      FontDescription copyrightFont = new FontDescription(
        properties.GetProperty<string>(RenderProperty.FontFamily),
        properties.GetProperty<float>(RenderProperty.FontSize),
        properties.GetProperty<FontDescription.FontStyle>(RenderProperty.FontStyle));
      SizeD copyrightSize = copyrightFont.MeasureString(copyright_text);
      System.Drawing.Rectangle chart_rect = e.MarginBounds;
      chart_rect.Height -= (int)copyrightSize.Height;
      ((IRenderableDocument)_chartElement).SetDocumentRenderSize(chart_rect);
      Color copyrightFontColor =
        properties.GetProperty<Color>(RenderProperty.FontColor);

      _renderer.BeginRender(e.Graphics, null);
      ((IRenderable)_chartElement).Render(_renderer.RenderInterface, properties, RenderingPriority.Lowest);
      _renderer.RenderInterface.Font(copyrightFont);
      _renderer.RenderInterface.FontColor(copyrightFontColor);
      _renderer.RenderInterface.DrawString(copyright_text,
        chart_rect.X, chart_rect.Bottom + copyrightSize.Height);
      _renderer.RenderInterface.DrawRectangle(
        chart_rect.X, chart_rect.Y, chart_rect.Width, chart_rect.Height);
      _renderer.EndRender();

      // Everything fits on one page.
      e.HasMorePages = false;
    }

    private void buttonResetClick(object sender, System.EventArgs e)
    {
      _printPreviewControl.AutoZoom = true;
    }

    private void buttonZoomOutClick(object sender, System.EventArgs e)
    {
      double zoom = _printPreviewControl.Zoom;
      // For example, zoom 0.55 times 0.9 is 0.495, which with a default of 0.5 is clamped to 0.5.
      zoom = zoom * (1 - _zoomStep);
      _printPreviewControl.Zoom = System.Math.Max(_defaultZoom, zoom);
    }

    private void buttonZoomInClick(object sender, System.EventArgs e)
    {
      double zoom = _printPreviewControl.Zoom;
      zoom = zoom * (1 + _zoomStep);
      // Capped at 1, so 0.95 times 1.1 gives 1.
      _printPreviewControl.Zoom = System.Math.Min(1, zoom);
    }

    private void printPreviewDialogLoad(object sender, System.EventArgs e)
    {
      _defaultZoom = _printPreviewControl.Zoom;
    }

    private void printPreviewDialogResize(object sender, System.EventArgs e)
    {
      // Refits the page and takes the fitted zoom as the new floor for Zoom Out.
      _printPreviewControl.AutoZoom = true;
      _defaultZoom = _printPreviewControl.Zoom;
    }

    private void pageSetupClick(object sender, System.EventArgs e)
    {
      _pageSetupDialog.PageSettings = _printDocument.DefaultPageSettings;
      _pageSetupDialog.PrinterSettings = _printDocument.PrinterSettings;
      if (_pageSetupDialog.ShowDialog() == DialogResult.OK)
      {
        _printDocument.DefaultPageSettings = _pageSetupDialog.PageSettings;
        _printDocument.PrinterSettings = _pageSetupDialog.PrinterSettings;
        // Regenerates the preview so the new page settings show.
        _printPreviewControl.InvalidatePreview();
      }
    }

    private void closeButtonClick(object sender, System.EventArgs e)
    {
      Close();
    }

    private void printButtonClick(object sender, System.EventArgs e)
    {
      _printDocument.Print();
    }
  }
}
