/*
 * Describes a column by its key, owning band key, long and short captions, and sortability.
 */
namespace QUAREVIA.Options.OptionWindow.Controller.Contract {

  public interface IOptionWindowColumn {

    string Key { get; }

    string BandKey { get; }

    string LongCaption { get; }

    string ShortCaption { get; }

    bool IsSortable { get; }

  }

}
