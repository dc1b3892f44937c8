using System;
using QUAREVIA.Monitor.UI.Domain;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
  /// <summary> The interface represents color theme. </summary>
  internal interface IColorTheme : IThemeColors
  {
    /// <summary>  Gets the if custom theme: can be renamed and removed.. </summary>
    /// <value> Value of if this theme is custom. </value>
    bool IsCustomTheme { get; }

    /// <summary> Gets the name. </summary> <value> The name. </value>
    string Name { get; set; }

    /// <summary> Gets the identifier. </summary> <value> The identifier. </value>
    Guid Id { get; }
  }
}
