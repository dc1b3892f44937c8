/*
 * Identifies which of the three bands a band is: call, strike or put.
 */
namespace QUAREVIA.Options.OptionWindow.Controller.Contract {

  public enum BandType {

    Call,

    Strike,

    Put
    
  }

}
