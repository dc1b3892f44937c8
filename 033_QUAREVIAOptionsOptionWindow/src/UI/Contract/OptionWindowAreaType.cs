/*
 * Kinds of option window area: empty, default, cell, band or column.
 */
namespace QUAREVIA.Options.OptionWindow.UI.Contract {

  public enum OptionWindowAreaType {

    Empty,

    Default,

    Cell,

    Band,

    Column
    
  }

}
