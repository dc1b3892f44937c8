/*
 * Builds and drives the grid rows for the basic formatting group: fore and back colors, a font
 * header with family, style and size drop-downs, and a content alignment button strip.
 * InitializeGridRows creates the rows and subscribes to their value changes. InitializeGridCells
 * then applies metadata to the cells, and DestroyGridRows unsubscribes and releases the rows and
 * image lists. DoAttachToData copies Data into the cells and sets row visibility, while
 * DoUpdateDataFromGrid writes cell values back into Data together with each parameter's known
 * state. The font style list depends on the font family, so correctFontStyle refills it when the
 * family is loaded or changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
  public sealed class BasicFormattingGroupBuilder :
    SuperGroupBuilderBase<
      BasicFormattingGroup,
      IBasicFormattingGroupMetadata,
      BasicFormattingGroupParameters>
  {
    /// <summary>
    /// Maps button strip indexes to alignments in both directions: -1 to null, 0 to Left, 1 to
    /// Center and 2 to Right. Indexes 0 to 2 match the order in which createAlignmentImages adds
    /// the left, center and right images.
    /// </summary>
    private static readonly IReadOnlyDualMap<int, HorizontalAlignment?> _alignmentMap =
      createAlignmentMap();

    private const string ALIGNMENT_RIGHT_BUTTON_IMAGE_RESOURCE =
      "QUAREVIA.Market.UI.VisualParameters.Resources.alignment_right.png";
    private const string ALIGNMENT_LEFT_BUTTON_IMAGE_RESOURCE =
      "QUAREVIA.Market.UI.VisualParameters.Resources.alignment_left.png";
    private const string ALIGNMENT_CENTER_BUTTON_IMAGE_RESOURCE =
      "QUAREVIA.Market.UI.VisualParameters.Resources.alignment_center.png";

    /// <summary>
    /// Set in InitializeGridRows; the cell properties below read data cells from these rows, so
    /// they can only be used after that call.
    /// </summary>
    private Row _basicColoringRow;
    private Row _contentAlignmentRow;
    private Row _fontHeaderRow;
    private Row _fontFamilyRow;
    private Row _fontStyleRow;
    private Row _fontSizeRow;

    /// <summary>
    /// Created on each grid build and disposed in DestroyGridRows; the indeterminate list holds the
    /// same three images as the normal one.
    /// </summary>
    private ImageList _alignmentImages;
    private ImageList _indeterminateAlignmentImages;

    private ButtonStripCell ContentAlignmentCell
    {
      get
      {
        return GetDataCell<ButtonStripCell>(_contentAlignmentRow, 0);
      }
    }

    private DropDownCell FontSizeCell
    {
      get { return GetDataCell<DropDownCell>(_fontSizeRow, 0); }
    }

    private DropDownCell FontFamilyCell
    {
      get { return GetDataCell<DropDownCell>(_fontFamilyRow, 0); }
    }

    private DropDownCell FontStyleCell
    {
      get { return GetDataCell<DropDownCell>(_fontStyleRow, 0); }
    }

    /// <summary>
    /// The coloring row carries two data cells: index 0 is the fore color and index 1 the back
    /// color.
    /// </summary>
    private ColorCell BackColorCell
    {
      get { return GetDataCell<ColorCell>(_basicColoringRow, 1); }
    }

    private ColorCell ForeColorCell
    {
      get { return GetDataCell<ColorCell>(_basicColoringRow, 0); }
    }

    /// <summary>
    /// The array order is the order in which the rows are appended to the grid's child rows, and a
    /// new array is built on each read.
    /// </summary>
    private Row[] Rows
    {
      get
      {
        return new[]
          {
            _basicColoringRow,
            _fontHeaderRow,
            _fontFamilyRow,
            _fontStyleRow,
            _fontSizeRow,
            _contentAlignmentRow,
          };
      }
    }

    /// <summary>
    /// Collects colors only once data is applied; before that the group contributes an empty list.
    /// </summary>
    protected override IEnumerable<BasicColors> GetUsedColors()
    {
      var result = new List<BasicColors>();
      if (IsDataApplied)
      {
        CollectUsedColors(ForeColorCell, BackColorCell, result);
      }
      return result;
    }

    /// <summary>
    /// Passes both color cells to MarkConflictedCell with the duplicated colors and each
    /// parameter's tooltip, then lets the base class process the conflict.
    /// </summary>
    protected override void ProcessColorsConflict(ICollection<Color> duplicatedColors)
    {
      bool isDataKnown = IsDataApplied;
      MarkConflictedCell(
        ForeColorCell,
        duplicatedColors,
        GetTooltip(BasicFormattingGroupParameters.ForeColor),
        isDataKnown);
      MarkConflictedCell(
        BackColorCell,
        duplicatedColors,
        GetTooltip(BasicFormattingGroupParameters.BackColor),
        isDataKnown);
      base.ProcessColorsConflict(duplicatedColors);
    }

    protected override VisualParametersGridBulderInfo InitializeGridRows(
      VisualParametersGridBulderInfo parentGridBuilderInfo)
    {
      // The data cell indexes used in this class assume that the first data column is 1; Verify
      // rejects any other layout.
      QUAREVIAUtils.Verify(
        parentGridBuilderInfo.FirstDataCellIndex == 1,
        "Not supported index of first data column");

      VisualParametersGridBulderInfo gridBuilderInfo =
        base.InitializeGridRows(parentGridBuilderInfo);

      _basicColoringRow = RowBuilder.CreatePropertyGridRow(
        String.Empty,
        ColorCellFactory.Instance,
        false);
      _basicColoringRow.BackColor = VisualParametersGridBuilder.Level2BackColor;

      // The none caption is listed first so no family can be chosen; getSelectedText turns it back
      // into null when reading the grid.
      var fontFamilies = new List<string>();
      fontFamilies.Add(Metadata.NoneValueCaption);
      fontFamilies.AddRange(Metadata.FontFamilies);

      _fontHeaderRow = RowBuilder.CreateRow(String.Empty);
      _fontHeaderRow.BackColor = VisualParametersGridBuilder.Level2BackColor;

      _fontFamilyRow = RowBuilder.CreatePropertyGridRow(
        String.Empty,
        new DropDownCellFactory(fontFamilies),
        true);
      _fontFamilyRow.BackColor = VisualParametersGridBuilder.Level3BackColor;

      // The style list is first filled with the captions for a null family; correctFontStyle later
      // replaces the items with the list for the actual family.
      object[] fontStyles = CollectionsUtil
        .ListDynamicCast<string, object>(Metadata.GetFontStyleCaptions(null).Keys)
        .ToArray();
      _fontStyleRow = RowBuilder.CreatePropertyGridRow(
        String.Empty,
        new DropDownCellFactory(fontStyles),
        true);
      _fontStyleRow.BackColor = VisualParametersGridBuilder.Level3BackColor;

      List<object> fontSizes = CollectionsUtil
        .ListDynamicCast<string, object>(Metadata.FontSizeCaptions.Keys);
      _fontSizeRow = RowBuilder.CreatePropertyGridRow(
        String.Empty,
        new DropDownCellFactory(fontSizes),
        true);
      _fontSizeRow.BackColor = VisualParametersGridBuilder.Level3BackColor;

      _alignmentImages = createAlignmentImages();
      _indeterminateAlignmentImages = createIndeterminateAlignmentImages();

      _contentAlignmentRow = RowBuilder.CreatePropertyGridRow(
        String.Empty,
        new ButtonStripCellFactory(_alignmentImages, _indeterminateAlignmentImages),
        true);
      _contentAlignmentRow.BackColor = VisualParametersGridBuilder.Level2BackColor;

      Row[] rows = Rows;
      gridBuilderInfo.ChildRows.AddRange(rows);
      // Subscribes only after every row exists; DestroyGridRows unsubscribes the same Rows set.
      AdjustSubscriptionToCellValueChanged(true, rows);
      return gridBuilderInfo;
    }

    protected override void DestroyGridRows()
    {
      base.DestroyGridRows();

      // Must run before the fields are nulled, since Rows reads them to find what to unsubscribe.
      AdjustSubscriptionToCellValueChanged(false, Rows);

      _basicColoringRow = null;
      _contentAlignmentRow = null;
      _fontFamilyRow = null;
      _fontSizeRow = null;
      _fontStyleRow = null;

      DisposeUtility.Dispose(ref _alignmentImages);
      DisposeUtility.Dispose(ref _indeterminateAlignmentImages);
    }

    protected override void InitializeGridCells(
      VisualParametersGridBulderInfo parentGridBuilderInfo)
    {
      base.InitializeGridCells(parentGridBuilderInfo);

      ApplyCellMetadata(_basicColoringRow.Cells[0], BasicFormattingGroupParameters.BasicColoring);
      ApplyCellMetadata(ForeColorCell, BasicFormattingGroupParameters.ForeColor);
      ApplyCellMetadata(BackColorCell, BasicFormattingGroupParameters.BackColor);
      // Both color cells offer a no-color choice, which Data stores through the IsForeColorUsed
      // and IsBackColorUsed flags rather than through the color itself.
      ForeColorCell.HasNoColorOption = true;
      ForeColorCell.RestrictCancelNoColor = true;
      ForeColorCell.ColorChipType = ColorChipType.Foreground;
      BackColorCell.HasNoColorOption = true;
      BackColorCell.RestrictCancelNoColor = true;
      BackColorCell.ColorChipType = ColorChipType.Background;

      ApplyCellMetadata(_fontHeaderRow.Cells[0], BasicFormattingGroupParameters.FontHeader);
      ApplyCellMetadata(
        _fontFamilyRow.Cells[0],
        BasicFormattingGroupParameters.FontFamily,
        Level3PrefixString);
      ApplyCellMetadata(
        _fontStyleRow.Cells[0],
        BasicFormattingGroupParameters.FontStyle,
        Level3PrefixString);
      ApplyCellMetadata(
        _fontSizeRow.Cells[0],
        BasicFormattingGroupParameters.FontSize,
        Level3PrefixString);
      ApplyCellMetadata(
        _contentAlignmentRow.Cells[0],
        BasicFormattingGroupParameters.ContentAlignment);
    }

    /// <summary>
    /// Pushes grid values into Data. A changed color is stored, marked used, and both it and its
    /// used flag are marked known. Only when the color is unchanged but the no-color flag differs
    /// is the used flag alone updated. Example: Data holds Red as used, and the user picks no color
    /// with Red kept. The colors match, so IsBackColorUsed becomes false.
    /// </summary>
    protected override void DoUpdateDataFromGrid()
    {
      base.DoUpdateDataFromGrid();
      if (!HasData)
      {
        return;
      }

      // Rebuilds from Data the pick the cell was given, so only real edits are written back.
      ColorPick dataColorPick = createColorPick(
        Data.BackColor,
        Data.IsValueKnown(BasicFormattingGroupParameters.BackColor),
        Data.IsBackColorUsed,
        Data.IsValueKnown(BasicFormattingGroupParameters.BackColorUsed));
      var colorPick = (ColorPick)BackColorCell.Value;
      if (colorPick.Color != dataColorPick.Color)
      {
        Data.BackColor = colorPick.Color;
        Data.IsBackColorUsed = true;
        Data.SetValueKnownState(BasicFormattingGroupParameters.BackColor, true);
        Data.SetValueKnownState(BasicFormattingGroupParameters.BackColorUsed, true);
      }
      else if (colorPick.NoColor != dataColorPick.NoColor)
      {
        Data.IsBackColorUsed = !colorPick.NoColor;
        Data.SetValueKnownState(BasicFormattingGroupParameters.BackColorUsed, true);
      }

      dataColorPick = createColorPick(
        Data.ForeColor,
        Data.IsValueKnown(BasicFormattingGroupParameters.ForeColor),
        Data.IsForeColorUsed,
        Data.IsValueKnown(BasicFormattingGroupParameters.ForeColorUsed));
      colorPick = (ColorPick)ForeColorCell.Value;
      if (colorPick.Color != dataColorPick.Color)
      {
        Data.ForeColor = colorPick.Color;
        Data.IsForeColorUsed = true;
        Data.SetValueKnownState(BasicFormattingGroupParameters.ForeColor, true);
        Data.SetValueKnownState(BasicFormattingGroupParameters.ForeColorUsed, true);
      }
      else if (colorPick.NoColor != dataColorPick.NoColor)
      {
        Data.IsForeColorUsed = !colorPick.NoColor;
        Data.SetValueKnownState(BasicFormattingGroupParameters.ForeColorUsed, true);
      }

      // The old family is kept so that the style list is refilled only when the family changed.
      string savedFontFamily = Data.FontFamily;
      // getSelectedText yields null for an empty selection or the none caption, so a null family
      // means none.
      Data.FontFamily = getSelectedText(FontFamilyCell, null);
      Data.SetValueKnownState(
        BasicFormattingGroupParameters.FontFamily,
        FontFamilyCell.Control.SelectedIndex != -1);
      // Style and size read an empty selection as the none caption, whose entry in the caption map
      // gives the stored value.
      Data.FontStyle = Metadata.GetFontStyleCaptions(null)[getSelectedText(FontStyleCell, Metadata.NoneValueCaption)];
      // Runs after FontStyle is set, so correctFontStyle can reset a style that the new family
      // lacks to the none entry.
      if (savedFontFamily != Data.FontFamily)
      {
        correctFontStyle();
      }
      Data.SetValueKnownState(
        BasicFormattingGroupParameters.FontStyle,
        FontStyleCell.Control.SelectedIndex != -1);
      Data.FontSize = Metadata.FontSizeCaptions[getSelectedText(FontSizeCell, Metadata.NoneValueCaption)];
      Data.SetValueKnownState(
        BasicFormattingGroupParameters.FontSize,
        FontSizeCell.Control.SelectedIndex != -1);

      // An indeterminate strip leaves the stored alignment as it is and only marks it unknown.
      if (!ContentAlignmentCell.IsIndeterminateValue)
      {
        Data.ContentAlignment = _alignmentMap[(int)ContentAlignmentCell.Value];
      }
      Data.SetValueKnownState(
        BasicFormattingGroupParameters.ContentAlignment,
        !ContentAlignmentCell.IsIndeterminateValue);

      // Runs last, because the style refill above may have put the none caption into a cell.
      correctDropDownCellBullets();
    }

    /// <summary>
    /// Loads Data into the cells. A header row or the coloring row is shown when any of its
    /// parameters is visible, unknown values become empty or indeterminate cell values, and the
    /// style list is rebuilt for the loaded family.
    /// </summary>
    protected override void DoAttachToData(
      QUAREVIA.Market.Service.VisualParametersContract.VisualParameters visualParameters)
    {
      base.DoAttachToData(visualParameters);
      if (!HasData)
      {
        return;
      }

      BackColorCell.Visible = Data.IsVisible(BasicFormattingGroupParameters.BackColor);
      ForeColorCell.Visible = Data.IsVisible(BasicFormattingGroupParameters.ForeColor);
      _basicColoringRow.Visible = BackColorCell.Visible || ForeColorCell.Visible;

      _fontFamilyRow.Visible = Data.IsVisible(BasicFormattingGroupParameters.FontFamily);
      _fontStyleRow.Visible = Data.IsVisible(BasicFormattingGroupParameters.FontStyle);
      _fontSizeRow.Visible = Data.IsVisible(BasicFormattingGroupParameters.FontSize);
      _fontHeaderRow.Visible =
        _fontFamilyRow.Visible || _fontStyleRow.Visible || _fontSizeRow.Visible;

      _contentAlignmentRow.Visible =
        Data.IsVisible(BasicFormattingGroupParameters.ContentAlignment);

      BackColorCell.Value = createColorPick(
        Data.BackColor,
        Data.IsValueKnown(BasicFormattingGroupParameters.BackColor),
        Data.IsBackColorUsed,
        Data.IsValueKnown(BasicFormattingGroupParameters.BackColorUsed));
      ForeColorCell.Value = createColorPick(
        Data.ForeColor,
        Data.IsValueKnown(BasicFormattingGroupParameters.ForeColor),
        Data.IsForeColorUsed,
        Data.IsValueKnown(BasicFormattingGroupParameters.ForeColorUsed));
      // An inactive family shows empty; if the family value is known, the none caption is shown
      // instead.
      FontFamilyCell.Value = Data.IsFontFamilyActive ? Data.FontFamily : null;
      if (FontFamilyCell.Value == null &&
          Data.IsValueKnown(BasicFormattingGroupParameters.FontFamily))
      {
        FontFamilyCell.Value = Metadata.NoneValueCaption;
      }
      // Fills the style list for Data.FontFamily and selects the stored style, or leaves it empty
      // when the style is unknown.
      correctFontStyle();
      FontSizeCell.Value = Data.IsValueKnown(BasicFormattingGroupParameters.FontSize)
                             ? Metadata.FontSizeCaptions[Data.FontSize]
                             : null;
      // A known alignment is shown as its button index, so Center gives 1.
      ContentAlignmentCell.Value = Data.IsValueKnown(
        BasicFormattingGroupParameters.ContentAlignment)
                                      ? _alignmentMap[Data.ContentAlignment]
                                      : ContentAlignmentCell.IndeterminateValue;

      correctDropDownCellBullets();
    }

    /// <summary>
    /// An unknown color becomes Color.Empty. NoColor is set only when the used flag is known and
    /// false, so an unknown used flag shows as a color. Example: (Blue, true, false, true) gives
    /// Blue with NoColor set.
    /// </summary>
    private static ColorPick createColorPick(
      Color color,
      bool isColorKnown,
      bool isColorUsed,
      bool isColorUsedKnown)
    {
      return new ColorPick(
        isColorKnown ? color : Color.Empty,
        isColorUsedKnown && !isColorUsed);
    }

    protected override BasicFormattingGroup GetData(
      QUAREVIA.Market.Service.VisualParametersContract.VisualParameters visualParameters)
    {
      return visualParameters.BasicFormatting;
    }

    protected override IBasicFormattingGroupMetadata GetMetatada(
      IMetadataProvider metadataProvider)
    {
      return metadataProvider.BasicFormattingMetadata;
    }

    /// <summary>
    /// Refills the style drop-down with the captions for Data.FontFamily between BeginUpdate and
    /// EndUpdate, so the list redraws once. If the current Data.FontStyle has no caption for this
    /// family, Data.FontStyle is reset to the none entry's value and the none caption is selected.
    /// </summary>
    private void correctFontStyle()
    {
      IReadOnlyDualMap<string, FontStyle?> fontStyleCaptions =
        Metadata.GetFontStyleCaptions(Data.FontFamily);
      object[] fontStyleCaptionsArray = CollectionsUtil
        .ListDynamicCast<string, object>(fontStyleCaptions.Keys)
        .ToArray();

      FontStyleCell.Control.BeginUpdate();
      FontStyleCell.Control.Items.Clear();
      FontStyleCell.Control.Items.AddRange(fontStyleCaptionsArray);
      FontStyleCell.Control.EndUpdate();

      string fontStyleCaption;
      if (!fontStyleCaptions.TryGetKey(Data.FontStyle, out fontStyleCaption))
      {
        Data.FontStyle = fontStyleCaptions[Metadata.NoneValueCaption];
        fontStyleCaption = Metadata.NoneValueCaption;
      }
      // The caption is shown only when the style is known; otherwise the cell is left empty.
      FontStyleCell.Value = Data.IsValueKnown(BasicFormattingGroupParameters.FontStyle)
                              ? fontStyleCaption
                              : null;
    }

    /// <summary>
    /// Returns noneSelectedResult when nothing is selected or the text is empty or the none
    /// caption; otherwise it returns the selected caption.
    /// </summary>
    private string getSelectedText(DropDownCell dropDownCell, string noneSelectedResult)
    {
      object result = dropDownCell.Value;
      if (result == null)
      {
        return noneSelectedResult;
      }

      var resultString = (string)result;
      if (String.IsNullOrEmpty(resultString) || resultString.Equals(Metadata.NoneValueCaption))
      {
        return noneSelectedResult;
      }
      return resultString;
    }

    private void correctDropDownCellBullets()
    {
      correctDropDownCellBullet(FontFamilyCell);
      correctDropDownCellBullet(FontStyleCell);
      correctDropDownCellBullet(FontSizeCell);
    }

    /// <summary>
    /// When the none caption is shown, the control's committed index is reset.
    /// </summary>
    private void correctDropDownCellBullet(DropDownCell cell)
    {
      if (Equals(cell.Value, Metadata.NoneValueCaption))
      {
        cell.Control.ResetCommittedIndex();
      }
    }

    /// <summary>
    /// Loads the left, center and right images from embedded resources of this assembly, in the
    /// index order used by _alignmentMap. The list's image size is taken from the left image.
    /// </summary>
    private static ImageList createAlignmentImages()
    {
      Assembly assembly = typeof(BasicFormattingGroupBuilder).Assembly;
      Image image = Image.FromStream(assembly.GetManifestResourceStream(ALIGNMENT_LEFT_BUTTON_IMAGE_RESOURCE));
      return new ImageList
        {
          ColorDepth = ColorDepth.Depth32Bit,
          ImageSize = image.Size,
          Images =
            {
              image,
              Image.FromStream(
                assembly.GetManifestResourceStream(ALIGNMENT_CENTER_BUTTON_IMAGE_RESOURCE)),
              Image.FromStream(
                assembly.GetManifestResourceStream(ALIGNMENT_RIGHT_BUTTON_IMAGE_RESOURCE)),
            },
        };
    }

    /// <summary>
    /// Returns a separate ImageList with the same images, so each list can be disposed on its own.
    /// </summary>
    private static ImageList createIndeterminateAlignmentImages()
    {
      return createAlignmentImages();
    }

    private static IReadOnlyDualMap<int, HorizontalAlignment?> createAlignmentMap()
    {
      var map = new DualMap<int, HorizontalAlignment?>();
      map.Add(-1, null);
      map.Add(0, HorizontalAlignment.Left);
      map.Add(1, HorizontalAlignment.Center);
      map.Add(2, HorizontalAlignment.Right);
      return map;
    }
  }
}
