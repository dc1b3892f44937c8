/*
 * Describes a band by its caption data, its band type and a settable new-data flag.
 */
namespace QUAREVIA.Options.OptionWindow.Controller.Contract {

  public interface IOptionWindowBand {

    bool HasNewData { get; set; }
    
    BandCaptionData BandCaptionData { get; }

    BandType BandType { get; }

  }

}
