using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Market.Service.VisualParameters.Properties;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;

namespace QUAREVIA.Market.Service.VisualParameters.Metadata
{
	/// <summary>
	/// Implementation of <see cref="BasicFormattingGroup"/> metadata.
	/// </summary>
	internal sealed class BasicFormattingGroupMetadata : VisualParametersGroupMetadataBase<BasicFormattingGroup,
		BasicFormattingGroupParameters>, IBasicFormattingGroupMetadata
	{
		#region Public methods

		/// <summary>
		/// Constructor
		/// </summary>
		public BasicFormattingGroupMetadata()
			: base(HELP_ID, Resources.BasicFormattingGroupCaption, string.Format(Resources.GroupTooltipPattern, Resources.BasicFormattingGroupCaption))
		{
		}

		/// <summary>
		/// Check if current object has at default values
		/// </summary>
		/// <param name="group">Object to check</param>
		/// <returns>True if object has default values</returns>
		public override bool IsDefault(BasicFormattingGroup group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
			// Every parameter must be marked known; a group with any unknown value is never
			// default, whatever its colours or font.
			if (!group.IsValueKnown(BasicFormattingGroupParameters.All))
				return false;

			// check flags for known values
			if (group.IsBackColorUsed || group.BackColor != DefaultColors.DefaultBackgroundColor)
				return false;
			// Default needs both the theme colour and the flag off; a used flag makes the group
			// non-default even when the colour itself matches.
			if (group.IsForeColorUsed || group.ForeColor != DefaultColors.DefaultForegroundColor)
				return false;

			// check flags for undefined (null) values
			if (string.IsNullOrEmpty(group.FontFamily) &&
				!group.FontStyle.HasValue &&
				!group.FontSize.HasValue &&
				!group.ContentAlignment.HasValue)
				return true;

			return false;
		}

		/// <summary>
		/// Returns object to default values
		/// </summary>
		/// <param name="group">Object to reset</param>
		public override void Reset(BasicFormattingGroup group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");

			group.ForeColor = DefaultColors.DefaultForegroundColor;
			group.IsForeColorUsed = false;
			group.BackColor = DefaultColors.DefaultBackgroundColor;
			group.IsBackColorUsed = false;

			group.FontFamily = null;
			group.FontStyle = null;
			group.FontSize = null;
			group.ContentAlignment = null;

			// Marking all values known must come last so that IsDefault, which checks this first,
			// accepts the reset group.
			group.SetValueKnownState(BasicFormattingGroupParameters.All, true);
		}

		/// <summary>
		/// Returns the metadata of the requested parameter
		/// </summary>
		/// <param name="parameter">The <see cref="BasicFormattingGroupParameters"/> whose metadata is requested.</param>
		/// <param name="group">The <see cref="BasicFormattingGroup"/> that metadata will be determined in context of.
		/// <remarks>Passed value can be null.</remarks></param>
		/// <returns>The requested metadata.
		/// <remarks>If there is no metadata for the given parameter then empty one will be returned.</remarks></returns>
		public override IVisualParametersMetadata GetParameterMetadata(BasicFormattingGroupParameters parameter,
			BasicFormattingGroup group)
		{
			switch (parameter)
			{
				case BasicFormattingGroupParameters.None:
					// None carries no caption or tooltip and yields null instead of empty
					// metadata.
					return null;
				case BasicFormattingGroupParameters.ForeColor:
					return new VisualParametersMetadataBase(string.Empty, Resources.BasicFormattingGroupForegroundLabelTooltip);
				case BasicFormattingGroupParameters.BackColor:
					return new VisualParametersMetadataBase(string.Empty, Resources.BasicFormattingGroupBackgroundLabelTooltip);
				case BasicFormattingGroupParameters.BasicColoring:
					return new VisualParametersMetadataBase(Resources.BasicFormattingGroupColoringLabel,
						Resources.BasicFormattingGroupColoringLabelTooltip);
				case BasicFormattingGroupParameters.FontHeader:
					return new VisualParametersMetadataBase(Resources.BasicFormattingGroupFontHeaderLabel, string.Empty);
				case BasicFormattingGroupParameters.FontFamily:
					return new VisualParametersMetadataBase(Resources.BasicFormattingGroupFontFamilyLabel,
						Resources.BasicFormattingGroupFontFamilyLabelTooltip);
				case BasicFormattingGroupParameters.FontStyle:
					return new VisualParametersMetadataBase(Resources.BasicFormattingGroupFontStyleLabel,
						Resources.BasicFormattingGroupFontStyleLabelTooltip);
				case BasicFormattingGroupParameters.FontSize:
					return new VisualParametersMetadataBase(Resources.BasicFormattingGroupFontSizeLabel,
						Resources.BasicFormattingGroupFontSizeLabelTooltip);
				case BasicFormattingGroupParameters.ContentAlignment:
					return new VisualParametersMetadataBase(Resources.BasicFormattingGroupContentAlignmentLabel, string.Empty);
			}
			// Any value not listed above, including one added to the enum later, fails argument
			// verification here.
			QUAREVIAUtils.VerifyArgument(false, "Unsupported Parameter: {0}", parameter);
			return null;
		}

		#endregion

		#region IBasicFormattingGroupMetadata Members

		/// <summary>
		/// Returns dual map of caption/font size pairs available for <see cref="BasicFormattingGroup"/>.
		/// </summary>
		IReadOnlyDualMap<string, FontSize?> IBasicFormattingGroupMetadata.FontSizeCaptions
		{
			get { return _fontSizeMap; }
		}

		/// <summary>
		/// Determines font style captions for given font family name
		/// </summary>
		/// <param name="fontFamilyName">Name of font family to get font styles supported by</param>
		/// <returns>Dual map of caption/font style pairs</returns>
		public IReadOnlyDualMap<string, FontStyle?> GetFontStyleCaptions(string fontFamilyName)
		{
			// return map with all styles if family is not specified
			if (string.IsNullOrEmpty(fontFamilyName))
				return _fontStyleMap;

			// create new map form subset of existing
			DualMap<string, FontStyle?> map = new DualMap<string, FontStyle?>();
			// A family name that is not installed makes this constructor throw, so callers should
			// pass names from FontFamilies.
			FontFamily fontFamily = new FontFamily(fontFamilyName);
			foreach (FontStyle? style in _fontStyleMap.Values)
			{
				// The null "None" entry is always kept so the picker can still clear the style for
				// any family.
				if (style == null || fontFamily.IsStyleAvailable(style.Value))
				{
					// Captions are looked up from the shared map, so the subset keeps the same
					// labels and order as the full list.
					map.Add(_fontStyleMap.GetKey(style), style);
				}
			}
			return map;
		}

		/// <summary>
		/// Gets the string representing the None drop down value for picker elements.
		/// </summary>
		string IBasicFormattingGroupMetadata.NoneValueCaption
		{
			get { return Resources.NoneDropDownValueText; }
		}

		/// <summary>
		/// Gets the collection of strings representing the available font families.
		/// </summary>
		IEnumerable<string> IBasicFormattingGroupMetadata.FontFamilies
		{
			get { return _fontFamilyList; }
		}

		#endregion

		#region Private
		private static IReadOnlyDualMap<string, FontSize?> createFontSizeMap()
		{
			DualMap<string, FontSize?> map = new DualMap<string, FontSize?>();
			// The caption for null is the same text as NoneValueCaption, letting the editor map
			// that entry back to "no size".
			map.Add(Resources.NoneDropDownValueText, null);
			map.Add(Resources.ExtraSmallFontCaption, FontSize.ExtraSmall);
			map.Add(Resources.SmallFontCaption, FontSize.Small);
			map.Add(Resources.MediumFontCaption, FontSize.Medium);
			map.Add(Resources.LargeFontCaption, FontSize.Large);
			map.Add(Resources.ExtraLargeFontCaption, FontSize.ExtraLarge);
			map.Add(Resources.WallboardFontCaption, FontSize.Wallboard);

			return map;
		}

		private static IReadOnlyDualMap<string, FontStyle?> createFontStyleMap()
		{
			DualMap<string, FontStyle?> map = new DualMap<string, FontStyle?>();
			map.Add(Resources.NoneDropDownValueText, null);
			map.Add(Resources.RegularFontCaption, FontStyle.Regular);
			map.Add(Resources.BoldFontCaption, FontStyle.Bold);
			map.Add(Resources.ItalicFontCaption, FontStyle.Italic);
			// Bold and Italic are flags, so their combination is offered as its own entry and
			// checked as one style by IsStyleAvailable.
			const FontStyle boldItalic = FontStyle.Bold | FontStyle.Italic;
			map.Add(Resources.BoldItalicFontCaption, boldItalic);
			return map;
		}

		private static IList<string> createFontFamilyList()
		{
			List<string> list = new List<string>();
			InstalledFontCollection installedFontCollection = new InstalledFontCollection();
			foreach (FontFamily family in installedFontCollection.Families)
			{
				if (!family.IsStyleAvailable(FontStyle.Regular))
				{
					// Families without Regular are left out of the list shown to the user.
					continue; // at least "Regular" has to be available as any other style builds on it
				}
				list.Add(family.Name);
			}
			// The list is built once per process in a static field, so fonts installed after
			// start-up do not appear.
			return list.AsReadOnly();
		}

		private const int HELP_ID = 167402;
		private static readonly IReadOnlyDualMap<string, FontSize?> _fontSizeMap = createFontSizeMap();
		private static readonly IReadOnlyDualMap<string, FontStyle?> _fontStyleMap = createFontStyleMap();
		private static readonly IList<string> _fontFamilyList = createFontFamilyList();
		#endregion //Private
	}
}
