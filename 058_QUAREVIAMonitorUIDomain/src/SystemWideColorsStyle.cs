/*
 * Holds one Color per SystemWideColors value, with defaults chosen by key in
 * CreateDefaultItemValue. The TypeConverter attribute has property grids ask
 * PropertyCollectionConverter for this object's properties. That converter builds one descriptor
 * for each value EnumUtil.GetValues returns, and each descriptor reads and writes its color
 * through the base collection's GetValue and SetValue.
 */
using System.ComponentModel;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract.Preferences;

namespace QUAREVIA.Monitor.UI.Domain
{
  /// <summary>
  /// Represents the collection of system-wide colors.
  /// </summary>
  [TypeConverter(typeof(PropertyCollectionConverter<SystemWideColors, Color>))]
  public sealed class SystemWideColorsStyle : PropertyCollectionBase<SystemWideColors, Color>
  {
    #region	Constructor

    /// <summary>
    /// Initializes a new instance of the SystemWideColorsStyle class.
    /// </summary>
    public SystemWideColorsStyle()
    {
    }

    /// <summary>
    /// Initializes a new instance of the SystemWideColorsStyle class.
    /// </summary>
    public SystemWideColorsStyle(ControlStyleBase parentStyle)
      : base(parentStyle)
    {
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// See MSDN for details.
    /// </summary>
    /// <param name="colorIndex">See MSDN for details.</param>
    /// <returns>See MSDN for details.</returns>
    protected override Color CreateDefaultItemValue(SystemWideColors colorIndex)
    {
      // Keys that share a default color are grouped as stacked case labels that fall through to
      // one return, so adding a key to a group changes only its default.
      switch (colorIndex)
      {
        case SystemWideColors.Dark:
        case SystemWideColors.DarkShadow:
        case SystemWideColors.MenuText:
        case SystemWideColors.ControlText:
        case SystemWideColors.WindowText:
          {
            return (Color.FromArgb(0, 0, 0));
          }
        case SystemWideColors.White:
        case SystemWideColors.Light:
        case SystemWideColors.LightHighlight:
        case SystemWideColors.MenuHighlight:
        case SystemWideColors.Window:
          {
            return (Color.FromArgb(255, 255, 255));
          }
        // UpTick and HighlightText get the same pure red (255, 0, 0) as Red.
        case SystemWideColors.Red:
        case SystemWideColors.UpTick:
        case SystemWideColors.HighlightText:
          {
            return (Color.FromArgb(255, 0, 0));
          }
        case SystemWideColors.Green:
          {
            return (Color.FromArgb(0, 255, 0));
          }
        case SystemWideColors.Yellow:
          {
            return (Color.FromArgb(255, 255, 0));
          }
        // Orange keeps full red and only 204 green, so it stays distinct from Yellow (255, 255,
        // 0).
        case SystemWideColors.Orange:
          {
            return (Color.FromArgb(255, 204, 0));
          }
        case SystemWideColors.DarkGreen:
          {
            return (Color.FromArgb(0, 128, 0));
          }
        case SystemWideColors.Marker:
          {
            return (Color.FromArgb(255, 128, 128));
          }
        // Any key not listed above takes the base class default, which is not set in this method.
        default:
          {
            return base.CreateDefaultItemValue(colorIndex);
          }
      }
    }
  }
  #endregion
}
