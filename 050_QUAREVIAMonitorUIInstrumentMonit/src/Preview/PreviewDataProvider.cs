/*
 * Builds a fixed sample VirtualTable for the instrument monitor preview: one symbol with a
 * thermometer quote, three bar-interval columns and one RSI row of active-output cells. The
 * private helpers only set captions and cell state, so the columns and root row must be added
 * before they are fetched by index.
 */
using System.Drawing;

using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.Preview {

  internal static class PreviewDataProvider {

    public static VirtualTable CreatePreviewVirtualTable() {
      var vt = new VirtualTable { SymbolSpecification = SymbolSpecification.CreateInState("EP", ResolveState.Resolved, null, new System.Guid[0], 0, false) };
      vt.ThermometerQuote = new ThermometerQuote { Current = 108400, Low = 108000, High = 109000, Open = 108000, NetChange = 1500, TickRange = TickRange.Downward };
      // Creates the columns that GetColumn(0) to GetColumn(2) read below.
      vt.AddColumns(3);
      initializeColumnHeader(vt.GetColumn(0), "Bar, 1 Min");
      initializeColumnHeader(vt.GetColumn(1), "Bar, 5 Min");
      initializeColumnHeader(vt.GetColumn(2), "Bar, 30 Min");
      vt.AddRootWithChildRows(0, false);
      // Row 0 is the root row added just above, and GetCell(0) to GetCell(2) below match the three
      // columns.
      var x = vt.GetRow(0);
      initializeRowHeader(x, "RSI:RSI(9)", "RSI:RSI", Color.Red);
      // Empty text still gets active-output status, so this cell draws no value.
      initializeActiveOutputCell(x.GetCell(0), string.Empty);
      initializeActiveOutputCell(x.GetCell(1), "50.00");
      initializeActiveOutputCell(x.GetCell(2), "50.00");
      return vt;
    }

    private static void initializeActiveOutputCell(VirtualTableCell vCell, string text) {
      vCell.Text = text;
      vCell.ToDrawText = true;
      vCell.TextColor = Color.Blue;
      vCell.Status = MonitorCellStatus.ActiveOutput;
      vCell.ToDrawModificationMarker = false;
    }

    /// <summary>
    /// Both the short and the long caption get the same text, and the parameterless pair drops the
    /// "(9)" part.
    /// </summary>
    private static void initializeRowHeader(VirtualTableRow vRow, string caption, string parameterlessCaption, Color captionColor) {
      vRow.ShortCaption = caption;
      vRow.LongCaption = caption;
      vRow.ParameterlessShortCaption = parameterlessCaption;
      vRow.ParameterlessLongCaption = parameterlessCaption;
      vRow.CaptionColor = captionColor;
    }

    private static void initializeColumnHeader(VirtualTableColumn vColumn, string caption) {
      vColumn.ShortCaption = caption;
      vColumn.LongCaption = caption;
    }

  }

}
