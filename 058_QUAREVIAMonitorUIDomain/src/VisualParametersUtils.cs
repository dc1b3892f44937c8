using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using DevExpress.Utils;
using AppearanceObjectEx = DevExpress.Utils.AppearanceObjectEx;
using static QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting.BasicFormattingGroup;

namespace QUAREVIA.Monitor.UI.Domain
{
  /// <summary>
  /// Implements the utils for visual parameters
  /// </summary>
  public static class VisualParametersUtils
  {
    /// <summary>
    /// Applies Basic formatting visual parameter to the supplied object.
    /// </summary>
    /// <param name="appearance">Appearance object.</param>
    /// <param name="group">Basic formatting parameters group.</param>
    /// <param name="fontStyle">Font creation style.</param>
    public static void ApplyBasicFormattingToRowAppearance(DevExpress.Utils.AppearanceObject appearance,
      BasicFormattingGroup group, FontSizingStyle fontStyle)
    {
      // The group itself is not checked for null here; whether null counts as not applied is left
      // to VisualParameters.IsGroupApplied.
      QUAREVIAUtils.VerifyArgumentNotNull(appearance, nameof(appearance));
      QUAREVIAUtils.VerifyArgumentNotNull(fontStyle, nameof(fontStyle));
      if (!VisualParameters.IsGroupApplied(group))
        return;

      // Only settings that are active are written; inactive ones leave any earlier row appearance
      // values as they were.
      appearance.BeginUpdate();
      if (group.IsBackColorActive)
      {
        appearance.BackColor = group.BackColor;
        appearance.Options.UseBackColor = true;
      }
      if (group.IsForeColorActive)
      {
        appearance.ForeColor = group.ForeColor;
        appearance.Options.UseForeColor = true;
      }
      if (group.HasActiveFontSetting)
      {
        appearance.Font = fontStyle.CreateFont(group);
        appearance.Options.UseFont = true;
      }
      appearance.EndUpdate();
    }

    /// <summary>
    /// Applies Basic formatting visual parameter to the supplied object.
    /// </summary>
    /// <param name="appearance">Appearance object.</param>
    /// <param name="context">Settings context.</param>
    /// <param name="fontStyle">Font creation style.</param>
    /// <param name="defaultAlignment">Content alignment used in the case basic formatting content
    /// alignment setting is not applied.</param>
    public static void ApplyBasicFormattingToColumnAppearance(AppearanceObjectEx appearance,
      IVisualParametersContext context, FontSizingStyle fontStyle, HorzAlignment defaultAlignment)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(appearance, nameof(appearance));
      QUAREVIAUtils.VerifyArgumentNotNull(fontStyle, nameof(fontStyle));

      // A null context or an unapplied group resets the column to the default alignment with no
      // font. This clears anything a previous formatting pass set.
      if ((context == null) || !VisualParameters.IsGroupApplied(context.Parameters.BasicFormatting))
      {
        appearance.BeginUpdate();
        appearance.TextOptions.HAlignment = defaultAlignment;
        appearance.Options.UseTextOptions = true;

        // Clearing the font and turning UseFont off makes the column go back to the font it
        // inherits.
        appearance.Font = null;
        appearance.Options.UseFont = false;
        appearance.EndUpdate();
        return;
      }
      BasicFormattingGroup basicFormatting = context.Parameters.BasicFormatting;
      appearance.BeginUpdate();
      // An alignment is always written on both branches, so UseTextOptions is always true when
      // this method returns.
      if (basicFormatting.IsContentAlignmentActive)
      {
        appearance.TextOptions.HAlignment =
          convertAlignmentToDevExpress(basicFormatting.ContentAlignment.Value);
        appearance.Options.UseTextOptions = true;
      }
      else
      {
        appearance.TextOptions.HAlignment = defaultAlignment;
        appearance.Options.UseTextOptions = true;
      }
      if (basicFormatting.HasActiveFontSetting)
      {
        appearance.Font = fontStyle.CreateFont(context.Parameters.BasicFormatting);
        appearance.Options.UseFont = true;
      }
      else
      {
        appearance.Font = null;
        appearance.Options.UseFont = false;
      }
      appearance.EndUpdate();
    }

    /// <summary>
    /// Gets the font (style applied or default supplied font).
    /// </summary>
    /// <param name="group">Basic formatting group.</param>
    /// <param name="fontStyle">Font style(used when style parameters are applied).</param>
    /// <returns>Returns font.</returns>
    /// <remarks>
    /// Please do not dispose the returned object, because lifetime of the object
    /// is controlled by the <see cref="FontSizingStyle"/> object.
    /// </remarks>
    public static Font GetFont(BasicFormattingGroup group, FontSizingStyle fontStyle)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(fontStyle, nameof(fontStyle));

      // The formatted font is used only when the group is applied and has an active font setting;
      // otherwise the style's base font is returned.
      return (VisualParameters.IsGroupApplied(group) && group.HasActiveFontSetting ?
        fontStyle.CreateFont(group) : fontStyle.Font);
    }

    /// <summary>
    /// Gets the font (style applied or default supplied font).
    /// </summary>
    /// <param name="context">Visual parameters context.</param>
    /// <param name="fontStyle">Font style(used when style parameters are applied).</param>
    /// <returns>Returns font.</returns>
    /// <remarks>
    /// Please do not dispose the returned object, because lifetime of the object
    /// is controlled by the <see cref="FontSizingStyle"/> object.
    /// </remarks>
    public static Font GetFont(IVisualParametersContext context, FontSizingStyle fontStyle)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(fontStyle, nameof(fontStyle));

      // A null context falls back to the style's base font.
      return (context == null) ? fontStyle.Font :
        GetFont(context.Parameters.BasicFormatting, fontStyle);
    }

    /// <summary>
    /// Converts DevExpress horizontal alignment to horizontal alignment.
    /// </summary>
    /// <param name="alignment">DevExpress horizontal alignment.</param>
    public static HorizontalAlignment ConvertAlignment(DevExpress.Utils.HorzAlignment
      alignment)
    {
      switch (alignment)
      {
        // Default is treated the same as Center.
        case DevExpress.Utils.HorzAlignment.Default:
        case DevExpress.Utils.HorzAlignment.Center:
          return HorizontalAlignment.Center;
        case DevExpress.Utils.HorzAlignment.Near:
          return HorizontalAlignment.Left;
        case DevExpress.Utils.HorzAlignment.Far:
          return HorizontalAlignment.Right;
        default:
          // Unknown values are reported through Verify, and Center is returned as a fallback.
          QUAREVIAUtils.Verify(false, "Not supported alignment value {0} is provided.", alignment);
          return HorizontalAlignment.Center;
      }
    }

    /// <summary>
    /// Gets histogram bar thickness percentage. 
    /// </summary>
    /// <param name="thickness">Histogram bar thickness.</param>
    /// <returns>Percentage(from 0 to 1).</returns>
    public static double GetHistogramBarsThicknessPercentage(HistogramBarsThickness thickness)
    {
      // Returns the fraction of the available bar height. For example, Medium gives 0.2, so a
      // 50-pixel cell gets a 10-pixel bar.
      switch (thickness)
      {
        case HistogramBarsThickness.Thin:
          return THICKNESS_THIN;
        case HistogramBarsThickness.Medium:
          return THICKNESS_MEDIUM;

        case HistogramBarsThickness.Thick:
          return THICKNESS_THICK;

        // Unknown values are logged and treated as Medium.
        default:
          Log.Error($"Incorrect histogram thickness: {thickness}");
          return THICKNESS_MEDIUM;
      }

    }

    /// <summary>
    /// This method checkes whether any of basic formatting visual parameters contain font style
    /// </summary>
    /// <param name="contexts">visual parameters contexts</param>
    /// <returns>true if any of visual parameters have font style</returns>
    public static bool IsFontStyleApplied(params IVisualParametersContext[] contexts)
    {
      foreach (IVisualParametersContext context in contexts)
      {
        // Null contexts are skipped. Returns true on the first context with a font style, and an
        // empty array returns false.
        if (context != null && BasicFormattingGroup.IsFontStyleApplied(context.Parameters.BasicFormatting)) return true;
      }
      return false;
    }

    #region Private methods

    private static DevExpress.Utils.HorzAlignment convertAlignmentToDevExpress(
      HorizontalAlignment alignment)
    {
      switch (alignment)
      {
        case HorizontalAlignment.Left:
          return DevExpress.Utils.HorzAlignment.Near;
        case HorizontalAlignment.Right:
          return DevExpress.Utils.HorzAlignment.Far;
        case HorizontalAlignment.Center:
          return DevExpress.Utils.HorzAlignment.Center;

        // Default is returned so the DevExpress appearance falls back to its own default
        // alignment.
        default:
          QUAREVIAUtils.Verify(false, "Not supported alignment value {0} is provided.", alignment);
          return DevExpress.Utils.HorzAlignment.Default;
      }
    }

    #endregion

    private const double THICKNESS_THIN = 0.1;
    private const double THICKNESS_MEDIUM = 0.2;
    /// <summary>
    /// Thick fills the whole available height.
    /// </summary>
    private const double THICKNESS_THICK = 1;

  }
}
