/*
 * Identifies a row by the StrikeId it shows.
 */
using QUAREVIA.Options.OptionWindow.Domain;

namespace QUAREVIA.Options.OptionWindow.Controller.Contract {

  public interface IOptionWindowRow {

    StrikeId StrikeId { get; }

  }

}
