using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Styles;

namespace QUAREVIA.Monitor.UI.Domain
{
  /// <summary>
  /// Provides a style for the <see cref="WatchList"/> controls.
  /// </summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public sealed class WatchListStyle : MonitorPanelStyleBase, IBackColorProvider
  {
    #region	Constructor

    /// <summary>
    /// Initializes a new instance of the WatchListStyle class.
    /// </summary>
    public WatchListStyle(ControlStyleBase parentStyle)
      : base(parentStyle)
    {
    }

    /// <summary>
    /// See MSDN for details.
    /// </summary>
    public Color BackColor
    {
      // The panel reports its header color as its background color for IBackColorProvider.
      get { return (HeaderBackColor); }
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets the filter list back color.
    /// </summary>
    public Color FilterListBackColor
    {
      [DebuggerStepThrough]
      get { return (_filterListBackColor); }
      set { base.UpdateProperty(ref _filterListBackColor, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="FilterListBackColor"/> property.
    /// </summary>
    private Color _filterListBackColor = DefaultFilterListBackColor;

    #endregion

    #region Public methods

    /// <summary>
    /// See <see cref="ControlStyleBase.Reset"/> for details.
    /// </summary>
    public override void Reset()
    {
      // The outer edit merges the base reset and this class's own field into a single change
      // notification.
      base.BeginEdit();
      base.Reset();
      FilterListBackColor = DefaultFilterListBackColor;
      base.EndEdit(true);
    }

    /// <summary>
    /// Assigns other style to this class.
    /// </summary>
    /// <param name="other">Style to be assigned to this object.</param>
    public void Assign(WatchListStyle other)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(other, nameof(other));

      // Same batching as Reset, so the base assignment and the filter color raise one change
      // together.
      base.BeginEdit();
      base.Assign(other);
      FilterListBackColor = other.FilterListBackColor;
      base.EndEdit(true);
    }

    #endregion

    /// <summary>
    /// See <see cref="FilterListBackColor"/> for details.
    /// </summary>
    public static readonly Color DefaultFilterListBackColor = MonitorGridStyle.DefaultOddRowBackColor;
  }
}
