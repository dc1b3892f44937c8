using System.Drawing;

namespace QUAREVIA.Framework.UI.Charting.Layout
{
  /// <summary>
  /// Interface representing object, which has a point, which may be used to attach other objects, 
  /// like attaching indicator value as a line to a corresponding point of the price pane.
  /// </summary>
  public interface IHasSnapPoint
  {
    /// <summary>
    /// Gets or sets coordinates of the snap point.
    /// </summary>
    Point SnapPoint { get; set; }
    /// <summary>
    /// Gets point position that is preferred by the IHasSnapPoint object. 
    /// Usually it may be calculated basing on the current pane boundaries (for example, the horizontal line on the stochastics pane
    /// lies on the level 80, but we don't know the corresponding coordinate, so we get the ChartPane's coordinate of the level and send it
    /// to the indicator which itself will find the appropriate TimeSeries point and then the z coordinate.
    /// </summary>
    Point PreferredSnapPoint { get; }
  }
}
