using System;

using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Framework.UI.Charting.Services
{
  /// <summary>
  /// Provides ability to capture the mouse on the target listener or track events on the target listener.
  /// </summary>
  public interface IInteractionProvider
  {
    /// <summary>
    /// Captures the mouse on the target listener.
    /// </summary>
    /// <param name="listener">The target listener.</param>
    void Capture(IInteractionListener listener);
    /// <summary>
    /// Releases the mouse capture.
    /// </summary>
    void ReleaseCapture();

    /// <summary>
    /// Registers a events tracker on the target listener.
    /// </summary>
    /// <param name="listener">The target listener.</param>
    void RegisterEventsTracker(IInteractionListener listener);
    /// <summary>
    /// Removes the specified events tracker from the target listener.
    /// </summary>
    /// <param name="listener">The target listener</param>
    void UnregisterEventsTracker(IInteractionListener listener);
  }

  /// <summary>
  /// Represents a listener that could capture the mouse or track events.
  /// </summary>
  public interface IInteractionListener
  {
    /// <summary>
    /// Handles events fired from the input devices like mouse.
    /// </summary>
    /// <param name="e">UserInputEventArgs data.</param>
    /// <returns><b>True</b> in event was handled otherwise <b>False</b>.</returns>
    bool OnUserEvent(UserInputEventArgs e);
    /// <summary>
    /// Occurs when <see cref="QUAREVIA.Framework.UI.Charting.ChartElement">chart element</see> that has captured
    /// the mouse gets destroyed or releases capture.
    /// </summary>
    /// <param name="e">EventArgs that contains the event data.</param>
    void OnCaptureChanged(EventArgs e);
  }
}
