/*
 * Describes one displayed cell: its text, background and foreground colors, a request-in-progress
 * flag and a settable new-data flag.
 */
using System.Drawing;

namespace QUAREVIA.Options.OptionWindow.Controller.Contract {

  public interface IOptionWindowCell {

    string Text { get; }

    Color BackgroundColor { get; }

    Color ForegroundColor { get; }

    bool IsDataRequestInProgress { get; }

    bool HasNewData { get; set; }

  }

}
