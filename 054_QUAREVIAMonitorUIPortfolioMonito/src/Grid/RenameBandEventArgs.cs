using System;
using QUAREVIA.Framework.Core.Utility;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
  /// <summary>
  /// Event data for renaming a grid band; the band is required, the new name is stored as given and
  /// may be null.
  /// </summary>
  internal sealed class RenameBandEventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="RenameBandEventArgs"/> class.
    /// </summary>
    /// <param name="newName">Name of the new band.</param>
    /// <param name="band">The band.</param>
    public RenameBandEventArgs(String newName, GridBand band)
    {
      NewName = newName;
      // Throws for a null band, so handlers can use Band without checking it.
      Band = QUAREVIAUtils.EnsureArgumentNotNull(band, "band");
    }

    /// <summary>
    /// Gets the name of the new band.
    /// </summary>
    /// <value>The name of the new band.</value>
    public String NewName { get; private set; }

    /// <summary>
    /// Gets the band that is renaming.
    /// </summary>
    /// <value>The band that is renaming.</value>
    public GridBand Band { get; private set; }
  }
}
