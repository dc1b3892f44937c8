/*
 * Builds a preferences preview: an instrument monitor control filled with sample table data, set
 * to the large font size and with all columns fitted to their content. The interface exposes that
 * control and passes the indicator-parameter toggle through to the preview table.
 */
using System.Diagnostics;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.Domain.Preferences;
namespace QUAREVIA.Monitor.UI.InstrumentMonitor.Preview
{
   /// <remarks>
   /// Thread safety: classes in this namespace are not thread safe and must be
   /// used from a single, UI thread.
   /// </remarks>
   public sealed class InstrumentMonitorPreviewController: IPreferencesPreviewController
   {
      private readonly InstrumentMonitorControl _previewControl;
      private readonly VirtualTable _previewVirtualTable;
      //
      public InstrumentMonitorPreviewController()
      {
         // The column fit comes after the table and font are set, so widths match the large
         // preview content.
         _previewControl = new InstrumentMonitorControl(false);
         //
         _previewVirtualTable = PreviewDataProvider.CreatePreviewVirtualTable();
         _previewControl.Initialize(_previewVirtualTable, true);
         _previewControl.Style.FontSize = Market.UI.Accessories.Preferences.FontSize.Large;
         _previewControl.SizeAllColumnsToFit();
      }


      MonitorControlBase IPreferencesPreviewController.PreviewControl
      {
         [DebuggerStepThrough]
         get
         {
            return _previewControl;
         }
      }

      bool IPreferencesPreviewController.AreIndicatorParametersShown
      {
         get
         {
            // Reads and writes go straight to the preview table.
            return _previewVirtualTable.AreIndicatorParametersShown;
         }
         set
         {
            _previewVirtualTable.AreIndicatorParametersShown = value;
         }
      }
   }
}
