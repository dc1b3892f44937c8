/*
 * Holds int.MinValue as the marker for an invalid strike.
 */
namespace QUAREVIA.Options.OptionWindow.Domain {

  internal static class Constants {

    public const int INVALID_STRIKE = int.MinValue;

  }

}
