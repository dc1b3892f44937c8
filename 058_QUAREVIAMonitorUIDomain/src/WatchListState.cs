using System.Diagnostics;

namespace QUAREVIA.Monitor.UI.Domain
{
  /// <summary>
  /// Represents a state of the watch list.
  /// </summary>
  public struct WatchListState
  {
    #region	Constructor

    /// <summary>
    /// Initializes a new instance of the WatchListState class.
    /// </summary>
    public WatchListState(bool isVisible, bool isCollapsed, int width)
    {
      // A new state starts with no change recorded and unlocked, even though fields were set.
      _isVisible = isVisible;
      _isCollapsed = isCollapsed;
      _width = width;
      _isChanged = false;
      _isLocked = false;
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets whether the watch list is visible.
    /// </summary>
    public bool IsVisible
    {
      [DebuggerStepThrough]
      get { return (_isVisible); }
      set { setProperty(ref _isVisible, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="IsVisible"/> property.
    /// </summary>
    private bool _isVisible;

    /// <summary>
    /// Gets or sets whether the watch list is collapsed.
    /// </summary>
    public bool IsCollapsed
    {
      [DebuggerStepThrough]
      get { return (_isCollapsed); }
      set { setProperty(ref _isCollapsed, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="IsCollapsed"/> property.
    /// </summary>
    private bool _isCollapsed;

    /// <summary>
    /// Gets or sets the width of the watch list.
    /// </summary>
    public int Width
    {
      [DebuggerStepThrough]
      get { return (_width); }
      set { setProperty(ref _width, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="Width"/> property.
    /// </summary>
    private int _width;

    /// <summary>
    /// Gets whether the <see cref="IsVisible"/>, <see cref="IsCollapsed"/> or <see cref="Width"/>
    /// members were set to a new value after calling the <see cref="ResetChanged"/> method.
    /// </summary>
    public bool IsChanged
    {
      [DebuggerStepThrough]
      get { return (_isChanged); }
    }
    /// <summary>
    /// Stores the value of the <see cref="IsChanged"/> property.
    /// </summary>
    private bool _isChanged;

    /// <summary>
    /// Gets or sets whether the members are locked.
    /// </summary>
    public bool IsLocked
    {
      [DebuggerStepThrough]
      get { return (_isLocked); }
      [DebuggerStepThrough]
      set { _isLocked = value; }
    }
    /// <summary>
    /// Stores the value of the <see cref="IsLocked"/> property.
    /// </summary>
    private bool _isLocked;
    #endregion

    #region	Public methods

    /// <summary>
    /// Resets the <see cref="IsChanged"/> property.
    /// </summary>
    public void ResetChanged()
    {
      // Only the change flag is cleared; the values and the lock stay as they are.
      _isChanged = false;
    }

    /// <summary>
    /// Copies the state members from another instance.
    /// </summary>
    /// <param name="state">(in) State from which members will be copied.</param>
    public void CopyFrom(WatchListState state)
    {
      // Goes through the setters, so values are not copied while locked and IsChanged is set only
      // for values that differ.
      IsVisible = state.IsVisible;
      IsCollapsed = state.IsCollapsed;
      Width = state.Width;
    }

    /// <summary>
    /// Copies the current state and changes the visibility member on the new copy.
    /// </summary>
    public WatchListState CopyAndChangeVisibility(bool isVisible)
    {
      // Because this is a struct, MemberwiseClone boxes a copy of it, carrying over the IsChanged
      // and IsLocked flags too. If the copy is locked, the new visibility is ignored.
      WatchListState result = (WatchListState)MemberwiseClone();
      result.IsVisible = isVisible;
      return (result);
    }

    #endregion
    #region Private methods

    /// <summary>
    /// While locked, or when the value is the same, nothing is stored and IsChanged stays as it
    /// was.
    /// </summary>
    private void setProperty<T>(ref T curVal, T newVal)
    {
      if (_isLocked || Equals(curVal, newVal))
        return;
      curVal = newVal;
      _isChanged = true;
    }

    #endregion
  }
}
