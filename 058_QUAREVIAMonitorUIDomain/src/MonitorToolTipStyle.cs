using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;

namespace QUAREVIA.Monitor.UI.Domain
{
  /// <summary>
  /// Implements the behavior of the tooltips created through a tooltip provider.
  /// </summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public sealed class MonitorToolTipStyle : ControlStyleBase
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the MonitorToolTipStyle class.
    /// </summary>
    public MonitorToolTipStyle(ControlStyleBase parentStyle)
      : base(parentStyle)
    {
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets the text color of the tooltip.
    /// </summary>
    public Color TextColor
    {
      [DebuggerStepThrough]
      get { return (_textColor); }
      set { UpdateProperty(ref _textColor, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="TextColor"/>  property.
    /// </summary>
    private Color _textColor = DefaultTextColor;

    /// <summary>
    /// Gets or sets the inactive text color of the tooltip.
    /// </summary>
    public Color InactiveTextColor
    {
      [DebuggerStepThrough]
      get { return (_inactiveTextColor); }
      set { UpdateProperty(ref _inactiveTextColor, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="InactiveTextColor"/>  property.
    /// </summary>
    private Color _inactiveTextColor = DefaultInactiveTextColor;

    /// <summary>
    /// Gets or sets the normal text font of the tooltip.
    /// </summary>
    public Font NormalTextFont
    {
      [DebuggerStepThrough]
      get { return (_normalTextFont); }
      set { UpdateProperty(ref _normalTextFont, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="NormalTextFont"/>  property.
    /// </summary>
    private Font _normalTextFont = DefaultNormalTextFont;

    /// <summary>
    /// Gets or sets the font used to draw a normal price text in the tooltip.
    /// </summary>
    public Font NormalPriceTextFont
    {
      [DebuggerStepThrough]
      get { return (_normalPriceTextFont); }
      set { UpdateProperty(ref _normalPriceTextFont, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="NormalPriceTextFont"/>  property.
    /// </summary>
    private Font _normalPriceTextFont = DefaultNormalPriceTextFont;

    /// <summary>
    /// Gets or sets the bold text font of tooltip.
    /// </summary>
    public Font BoldTextFont
    {
      [DebuggerStepThrough]
      get { return (_boldTextFont); }
      set { UpdateProperty(ref _boldTextFont, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="BoldTextFont"/>  property.
    /// </summary>
    private Font _boldTextFont = DefaultBoldTextFont;

    /// <summary>
    /// Gets or sets the cursive text font.
    /// </summary>
    public Font CursiveTextFont
    {
      [DebuggerStepThrough]
      get { return (_cursiveTextFont); }
      set { UpdateProperty(ref _cursiveTextFont, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="CursiveTextFont"/>  property.
    /// </summary>
    private Font _cursiveTextFont = DefaultCursiveTextFont;

    /// <summary>
    /// Gets or sets the color of the separator which is drawn after or before the custom header.
    /// </summary>
    public Color SeparatorColor
    {
      [DebuggerStepThrough]
      get { return (_separatorColor); }
      set { UpdateProperty(ref _separatorColor, value); }
    }
    /// <summary>
    /// Stores the value of the <see cref="SeparatorColor"/>  property.
    /// </summary>
    private Color _separatorColor = DefaultSeparatorColor;

    #endregion

    #region Public methods

    /// <summary>
    /// See <see cref="ControlStyleBase.Reset"/> for details.
    /// </summary>
    public override void Reset()
    {
      // Batches the seven assignments into one edit so listeners see a single change;
      // EndEdit(true) is the call that reports it.
      BeginEdit();
      TextColor = DefaultTextColor;
      InactiveTextColor = DefaultInactiveTextColor;
      SeparatorColor = DefaultSeparatorColor;
      // Fonts are reset to the shared static default instances, so every reset style holds the
      // same Font objects rather than new copies.
      NormalTextFont = DefaultNormalTextFont;
      NormalPriceTextFont = DefaultNormalPriceTextFont;
      BoldTextFont = DefaultBoldTextFont;
      CursiveTextFont = DefaultCursiveTextFont;
      EndEdit(true);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Creates the Tahoma 8.25pt fonts; 8.25 points is the standard Windows Forms default size, so
    /// tooltip text matches ordinary control text.
    /// </summary>
    private static Font createDefaultTextFont(FontStyle fontStyle)
    {
      return new Font("Tahoma", 8.25f, fontStyle);
    }

    /// <summary>
    /// Price text uses a different family at the same 8.25pt size so that prices line up in height
    /// with the surrounding text.
    /// </summary>
    private static Font createDefaultPriceTextFont(FontStyle fontStyle)
    {
      return new Font("QUAREVIA Swiss", 8.25f, fontStyle);
    }

    #endregion

    #region Constants

    /// <summary>
    /// See <see cref="TextColor"/> for details.
    /// </summary>
    public static readonly Color DefaultTextColor = Color.FromArgb(0, 0, 0);

    /// <summary>
    /// See <see cref="InactiveTextColor"/> for details.
    /// </summary>
    public static readonly Color DefaultInactiveTextColor = Color.FromArgb(200, 200, 200);

    /// <summary>
    /// See <see cref="NormalTextFont"/> for details.
    /// </summary>
    public static readonly Font DefaultNormalTextFont = createDefaultTextFont(FontStyle.Regular);

    /// <summary>
    /// See <see cref="NormalPriceTextFont"/> for details.
    /// </summary>
    public static readonly Font DefaultNormalPriceTextFont = createDefaultPriceTextFont(FontStyle.Regular);

    /// <summary>
    /// See <see cref="BoldTextFont"/> for details.
    /// </summary>
    public static readonly Font DefaultBoldTextFont = createDefaultTextFont(FontStyle.Bold);

    /// <summary>
    /// See <see cref="CursiveTextFont"/> for details.
    /// </summary>
    public static readonly Font DefaultCursiveTextFont = createDefaultTextFont(FontStyle.Italic);

    /// <summary>
    /// Private, unlike the other defaults, so callers cannot read the separator default from
    /// outside this class.
    /// </summary>
    private static readonly Color DefaultSeparatorColor = Color.FromArgb(0, 0, 0);

    /// <summary>
    /// Gets the tooltip max width.
    /// </summary>
    public const int TOOL_TIP_MAX_WIDTH = 285;
    
    #endregion
  }
}
