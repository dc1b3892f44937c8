namespace QUAREVIA.Options.OptionWindow.UI.Contract {

  /// <summary>
  /// A point in an item to position another item against.
  /// </summary>
  public enum ItemRelativePosition {

    /// <summary>
    /// Specifies the beginning of the item.
    /// </summary>
    Begin,

    /// <summary>
    /// Specifies the virtual center of the item.
    /// </summary>
    Center,

    /// <summary>
    /// Specifies the end of the item.
    /// </summary>
    End

  }

}
