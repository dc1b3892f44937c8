/*
 * Holds one set of cell formatting (fore and back colors, font family, style, size and content
 * alignment) together with two masks over BasicFormattingGroupParameters. VisibleElements says
 * which parameters the group exposes, and UnknownValues marks parameters whose value is unknown.
 * Each Is...Active property combines a set value with a known flag. Merge and
 * GetCombinedAppliedFormatting use these masks to decide which values pass from one group to
 * another. Serialize writes format version 2 and Deserialize reads versions 0 to 2; after every
 * read, adjustFontFamily clears a font family that is not installed on this machine.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting
{
  public sealed class BasicFormattingGroup : VisualParametersGroupBase
  {
    /// <summary>
    /// Version byte written by Serialize; Deserialize must keep a case for this value and for every
    /// older one, since earlier archives carry their own version.
    /// </summary>
    private const byte SERIALIZATION_VERSION = 2;

    /// <summary>
    /// Starts with no visible parameters and every value known, so Merge from this group copies
    /// nothing until VisibleElements comes from the other constructor or from deserialization.
    /// </summary>
    public BasicFormattingGroup()
    {
      VisibleElements = BasicFormattingGroupParameters.None;
      UnknownValues = BasicFormattingGroupParameters.None;
    }

    public BasicFormattingGroup(BasicFormattingGroupParameters visibleElements)
    {
      VisibleElements = visibleElements;
      UnknownValues = BasicFormattingGroupParameters.None;
    }

    public BasicFormattingGroupParameters VisibleElements { get; private set; }

    public Color ForeColor { get; set; }
    public bool IsForeColorUsed { get; set; }

    public Color BackColor { get; set; }
    public bool IsBackColorUsed { get; set; }

    public string FontFamily { get; set; }
    public FontStyle? FontStyle { get; set; }
    public FontSize? FontSize { get; set; }
    public HorizontalAlignment? ContentAlignment { get; set; }

    /// <summary>
    /// A set bit means that parameter's value is unknown; None means every value is known, and All,
    /// set by ResetToUnknownValues, means none is.
    /// </summary>
    public BasicFormattingGroupParameters UnknownValues { get; set; }

    /// <summary>
    /// Tests the BackColorUsed known flag rather than the BackColor flag, so an unknown BackColor
    /// alone does not make this false.
    /// </summary>
    public bool IsBackColorActive
    {
      get { return IsBackColorUsed && IsValueKnown(BasicFormattingGroupParameters.BackColorUsed); }
    }

    public bool IsForeColorActive
    {
      get { return IsForeColorUsed && IsValueKnown(BasicFormattingGroupParameters.ForeColorUsed); }
    }

    /// <summary>
    /// A null or empty FontFamily counts as not set, which is the state adjustFontFamily leaves
    /// behind for a font that is not installed.
    /// </summary>
    public bool IsFontFamilyActive
    {
      get { return !string.IsNullOrEmpty(FontFamily) && IsValueKnown(BasicFormattingGroupParameters.FontFamily); }
    }

    public bool IsFontStyleActive
    {
      get { return FontStyle.HasValue && IsValueKnown(BasicFormattingGroupParameters.FontStyle); }
    }

    public bool IsFontSizeActive
    {
      get { return FontSize.HasValue && IsValueKnown(BasicFormattingGroupParameters.FontSize); }
    }

    public bool IsContentAlignmentActive
    {
      get { return ContentAlignment.HasValue && IsValueKnown(BasicFormattingGroupParameters.ContentAlignment); }
    }

    /// <summary>
    /// True when any one of family, style or size is active; GetCombinedAppliedFormatting treats
    /// the three as one block on this basis.
    /// </summary>
    public bool HasActiveFontSetting
    {
      get { return IsFontFamilyActive || IsFontStyleActive || IsFontSizeActive; }
    }

    /// <summary>
    /// Copies into destinationGroup each parameter that sourceGroup both shows and knows, and marks
    /// it known there; all other destination values and known flags stay as they were, and the
    /// destination's VisibleElements is not touched. Example: a source with VisibleElements =
    /// ForeColor | FontSize and UnknownValues = FontSize passes only ForeColor. Nothing happens
    /// when either group is null or the source is not initialized.
    /// </summary>
    public static void Merge(BasicFormattingGroup sourceGroup, BasicFormattingGroup destinationGroup)
    {
      if (sourceGroup == null || destinationGroup == null || sourceGroup.IsInitialized == false)
        return;

      if (sourceGroup.IsVisibleAndKnown(BasicFormattingGroupParameters.ForeColor))
      {
        destinationGroup.ForeColor = sourceGroup.ForeColor;
        destinationGroup.SetValueKnownState(BasicFormattingGroupParameters.ForeColor, isKnown: true);
      }
      if (sourceGroup.IsVisibleAndKnown(BasicFormattingGroupParameters.BackColor))
      {
        destinationGroup.BackColor = sourceGroup.BackColor;
        destinationGroup.SetValueKnownState(BasicFormattingGroupParameters.BackColor, isKnown: true);
      }
      if (sourceGroup.IsVisibleAndKnown(BasicFormattingGroupParameters.ForeColorUsed))
      {
        destinationGroup.IsForeColorUsed = sourceGroup.IsForeColorUsed;
        destinationGroup.SetValueKnownState(BasicFormattingGroupParameters.ForeColorUsed, isKnown: true);
      }
      if (sourceGroup.IsVisibleAndKnown(BasicFormattingGroupParameters.BackColorUsed))
      {
        destinationGroup.IsBackColorUsed = sourceGroup.IsBackColorUsed;
        destinationGroup.SetValueKnownState(BasicFormattingGroupParameters.BackColorUsed, isKnown: true);
      }
      if (sourceGroup.IsVisibleAndKnown(BasicFormattingGroupParameters.FontFamily))
      {
        destinationGroup.FontFamily = sourceGroup.FontFamily;
        destinationGroup.SetValueKnownState(BasicFormattingGroupParameters.FontFamily, isKnown: true);
      }
      if (sourceGroup.IsVisibleAndKnown(BasicFormattingGroupParameters.FontStyle))
      {
        destinationGroup.FontStyle = sourceGroup.FontStyle;
        destinationGroup.SetValueKnownState(BasicFormattingGroupParameters.FontStyle, isKnown: true);
      }
      if (sourceGroup.IsVisibleAndKnown(BasicFormattingGroupParameters.FontSize))
      {
        destinationGroup.FontSize = sourceGroup.FontSize;
        destinationGroup.SetValueKnownState(BasicFormattingGroupParameters.FontSize, isKnown: true);
      }
      if (sourceGroup.IsVisibleAndKnown(BasicFormattingGroupParameters.ContentAlignment))
      {
        destinationGroup.ContentAlignment = sourceGroup.ContentAlignment;
        destinationGroup.SetValueKnownState(BasicFormattingGroupParameters.ContentAlignment, isKnown: true);
      }
      // A null ActiveState in the source leaves the destination's state in place rather than
      // clearing it.
      if (sourceGroup.ActiveState != null)
        destinationGroup.ActiveState = sourceGroup.ActiveState;

      // The destination counts as initialized after any merge from an initialized source, even
      // when no parameter was copied.
      destinationGroup.IsInitialized = true;
    }

    /// <summary>
    /// Gives firstGroup priority. Returns null if neither group is applied per
    /// VisualParameters.IsGroupApplied, and returns the applied instance itself if only one is.
    /// Otherwise it returns a copy of firstGroup, filled from secondGroup wherever the copy lacks
    /// an active setting.
    /// </summary>
    public static BasicFormattingGroup GetCombinedAppliedFormatting(BasicFormattingGroup firstGroup, BasicFormattingGroup secondGroup)
    {
      bool isFirst = VisualParameters.IsGroupApplied(firstGroup);
      bool isSecond = VisualParameters.IsGroupApplied(secondGroup);
      if (!(isFirst || isSecond))
        return null;
      if (!isFirst)
        return secondGroup;
      if (!isSecond)
        return firstGroup;

      // Worked case: first has only an active back color, and second has an active fore color and
      // font size. The result keeps first's back color, takes second's fore color, and takes
      // second's family, size and style together.
      BasicFormattingGroup group = VisualParametersGroupBase.Copy(firstGroup);

      if (!group.IsBackColorActive && secondGroup.IsBackColorActive)
      {
        // The used flag is set on because the second group's color was active, which requires it
        // to be used; the known state copied is the one for the BackColor flag.
        group.IsBackColorUsed = true;
        group.BackColor = secondGroup.BackColor;
        group.CopyValueKnownState(BasicFormattingGroupParameters.BackColor, secondGroup);
      }
      if (!group.IsForeColorActive && secondGroup.IsForeColorActive)
      {
        group.IsForeColorUsed = true;
        group.ForeColor = secondGroup.ForeColor;
        group.CopyValueKnownState(BasicFormattingGroupParameters.ForeColor, secondGroup);
      }
      // Fonts move as a block: when the copy has no active font setting at all, all three values
      // and their known states come from secondGroup, including any that are null there.
      if (!group.HasActiveFontSetting && secondGroup.HasActiveFontSetting)
      {
        group.FontFamily = secondGroup.FontFamily;
        group.CopyValueKnownState(BasicFormattingGroupParameters.FontFamily, secondGroup);
        group.FontSize = secondGroup.FontSize;
        group.CopyValueKnownState(BasicFormattingGroupParameters.FontSize, secondGroup);
        group.FontStyle = secondGroup.FontStyle;
        group.CopyValueKnownState(BasicFormattingGroupParameters.FontStyle, secondGroup);
      }
      if (!group.IsContentAlignmentActive && secondGroup.IsContentAlignmentActive)
      {
        group.ContentAlignment = secondGroup.ContentAlignment;
        group.CopyValueKnownState(BasicFormattingGroupParameters.ContentAlignment, secondGroup);
      }
      return group;
    }

    /// <summary>
    /// Calls VisualParameters.IsGroupApplied first and reads IsFontStyleActive only when that
    /// returns true, because of the short-circuit.
    /// </summary>
    public static bool IsFontStyleApplied(BasicFormattingGroup group)
    {
      return VisualParameters.IsGroupApplied(group) && group.IsFontStyleActive;
    }

    /// <summary>
    /// Copies one known flag from sourceGroup, which must not be null; for a composite flag, this
    /// group is marked known only if every bit of it is known in the source.
    /// </summary>
    public void CopyValueKnownState(BasicFormattingGroupParameters parametersFlag, BasicFormattingGroup sourceGroup)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(sourceGroup, "sourceGroup");
      bool isKnown = sourceGroup.IsValueKnown(parametersFlag);
      SetValueKnownState(parametersFlag, isKnown);
    }

    /// <summary>
    /// Every bit of the flag must be visible; with a composite such as FontSettings, hiding
    /// FontSize alone makes the whole test false.
    /// </summary>
    public bool IsVisible(BasicFormattingGroupParameters parametersFlag)
    {
      return (VisibleElements & parametersFlag) == parametersFlag;
    }

    /// <summary>
    /// Known only if none of the flag's bits is set in UnknownValues: with UnknownValues =
    /// FontStyle (8), IsValueKnown(FontSettings = 28) gives 28 &amp; 8 = 8, so false.
    /// </summary>
    public bool IsValueKnown(BasicFormattingGroupParameters parametersFlag)
    {
      return (UnknownValues & parametersFlag) == 0;
    }

    public bool IsInvisibleOrKnown(BasicFormattingGroupParameters parametersFlag)
    {
      return !IsVisible(parametersFlag) || IsValueKnown(parametersFlag);
    }

    public bool IsVisibleAndKnown(BasicFormattingGroupParameters parametersFlag)
    {
      return IsVisible(parametersFlag) && IsValueKnown(parametersFlag);
    }

    /// <summary>
    /// Passes the inverse of isKnown because a set bit in UnknownValues means unknown, which is
    /// what IsValueKnown tests.
    /// </summary>
    public void SetValueKnownState(BasicFormattingGroupParameters parametersFlag, bool isKnown)
    {
      UnknownValues = EnumUtil.SetFlag(UnknownValues, parametersFlag, !isKnown);
    }

    /// <summary>
    /// All sets every bit, so after this call every parameter is unknown, including those declared
    /// after All, and no Is...Active property is true.
    /// </summary>
    public override void ResetToUnknownValues()
    {
      base.ResetToUnknownValues();
      UnknownValues = BasicFormattingGroupParameters.All;
    }

    /// <summary>
    /// Field order here must match deserializeVersion1 followed by the trailing UnknownValues that
    /// deserializeVersion2 reads; reordering breaks the reading of existing archives.
    /// </summary>
    public override void Serialize(IBitWriter archive)
    {
      base.Serialize(archive);
      archive.WriteByte(SERIALIZATION_VERSION);
      archive.WriteUInt32((uint)VisibleElements);
      archive.WriteColor(ForeColor);
      archive.WriteBool(IsForeColorUsed);
      archive.WriteColor(BackColor);
      archive.WriteBool(IsBackColorUsed);
      archive.WriteNullableString(FontFamily);
      archive.WriteNullableInt32((int?)FontStyle);
      // FontSize goes through byte into a nullable integer, so the enum's numeric value is stored,
      // for example Medium as 2.
      archive.WriteNullableInt32((byte?)FontSize);
      archive.WriteNullableInt32((int?)ContentAlignment);
      archive.WriteUInt32((uint)UnknownValues);
    }

    /// <summary>
    /// Reads the base data first, then the version byte, and dispatches to the matching reader; any
    /// other version is passed to Verify as a failed check.
    /// </summary>
    public override void Deserialize(IBitReader archive)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
      base.Deserialize(archive);
      byte version = archive.ReadByte();
      switch (version)
      {
        case 0:
          deserializeVersion0(archive);
          break;
        case 1:
          deserializeVersion1(archive);
          break;
        case 2:
          deserializeVersion2(archive);
          break;
        default:
          QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, typeof(BasicFormattingGroup));
          break;
      }
      // Runs after every version, so a deserialized font family afterwards either names an
      // installed font or is null or empty.
      adjustFontFamily();
    }

    public override bool Equals(VisualParametersGroupBase group)
    {
      return VisualParametersGroupBase.Equals(this, group as BasicFormattingGroup);
    }

    public override object Clone()
    {
      return VisualParametersGroupBase.Copy(this);
    }

    /// <summary>
    /// Version 0 stored ForeColor as a nullable color, and a null keeps the current ForeColor.
    /// Versions 0 and 1 have no known-state mask, so every value is treated as known.
    /// </summary>
    private void deserializeVersion0(IBitReader archive)
    {
      VisibleElements = (BasicFormattingGroupParameters)archive.ReadUInt32();
      var color = archive.ReadNullableColor();
      ForeColor = color ?? ForeColor;
      IsForeColorUsed = archive.ReadBool();
      BackColor = archive.ReadColor();
      IsBackColorUsed = archive.ReadBool();
      FontFamily = archive.ReadNullableString();
      int? intValue = archive.ReadNullableInt32();
      FontStyle = intValue == null ? (FontStyle?)null : (FontStyle)intValue;
      intValue = archive.ReadNullableInt32();
      // Stored integers are narrowed to byte before becoming FontSize, mirroring the byte cast in
      // Serialize.
      FontSize = intValue == null ? (FontSize?)null : (FontSize?)(byte)intValue;
      intValue = archive.ReadNullableInt32();
      ContentAlignment = intValue == null ? (HorizontalAlignment?)null : (HorizontalAlignment?)intValue;
      UnknownValues = BasicFormattingGroupParameters.None;
    }

    private void deserializeVersion1(IBitReader archive)
    {
      VisibleElements = (BasicFormattingGroupParameters)archive.ReadUInt32();
      ForeColor = archive.ReadColor();
      IsForeColorUsed = archive.ReadBool();
      BackColor = archive.ReadColor();
      IsBackColorUsed = archive.ReadBool();
      FontFamily = archive.ReadNullableString();
      int? intValue = archive.ReadNullableInt32();
      FontStyle = intValue == null ? (FontStyle?)null : (FontStyle)intValue;
      intValue = archive.ReadNullableInt32();
      FontSize = intValue == null ? (FontSize?)null : (FontSize?)(byte)intValue;
      intValue = archive.ReadNullableInt32();
      ContentAlignment = intValue == null ? (HorizontalAlignment?)null : (HorizontalAlignment?)intValue;
      UnknownValues = BasicFormattingGroupParameters.None;
    }

    /// <summary>
    /// Version 2 is version 1 with the UnknownValues mask appended at the end.
    /// </summary>
    private void deserializeVersion2(IBitReader archive)
    {
      deserializeVersion1(archive);
      UnknownValues = (BasicFormattingGroupParameters)archive.ReadUInt32();
    }

    /// <summary>
    /// Compares installed family names case-insensitively under the invariant culture. When none
    /// matches, the name is logged and FontFamily is cleared and marked known, so it reads as unset
    /// rather than unknown.
    /// </summary>
    private void adjustFontFamily()
    {
      if (string.IsNullOrEmpty(FontFamily))
        return;
      using (var installedFontCollection = new InstalledFontCollection())
      {
        if (installedFontCollection.Families.Any(fontFamily => string.Equals(fontFamily.Name, FontFamily, System.StringComparison.InvariantCultureIgnoreCase)))
          return;

        Log.Warn("[BasicFormattingGroup.adjustFontFamily] Font {0} is not installed on this system, using default instead.", FontFamily);
        FontFamily = null;
        SetValueKnownState(BasicFormattingGroupParameters.FontFamily, isKnown: true);
      }
    }
  }
}
