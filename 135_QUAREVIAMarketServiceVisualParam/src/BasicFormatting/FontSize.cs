/*
 * Named font size steps, stored in archives by their byte value.
 */
namespace QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting
{
  public enum FontSize : byte
  {
    ExtraSmall = 0,    
    Small,
    Medium,
    Large,
    ExtraLarge,    
    Wallboard,
    Smaller
  }
}
