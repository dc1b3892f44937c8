/*
 * A picker for one commodity's series and a set of spread strategies, built on
 * ColumnPickerViewBase. SetSeriesAndStrategies loads the state: it copies the strategies, keeps
 * only the first commodity entry of the outrights filter, syncs the four strategy checkboxes and
 * fills the series list. At the end it disables Apply and clears the modified flag. After that,
 * checkbox and list events edit the private strategy list, which is kept in enum order, and the
 * series index list. GetSelectedIndicesChangedArgs builds the applied event data from copies of
 * both, and IsFilterConsistent checks the combination through PyramidCellStorage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using CheckBox = QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.ColumnPicker
{
  internal sealed class SeriesAndStrategiesPickerView : ColumnPickerViewBase<SeriesAndStrategiesAppliedEventArgs>
  {
    public SeriesAndStrategiesPickerView()
    {
      InitializeComponent();
    }

    public void SetSeriesAndStrategies(IList<IContractInfo> commoditySeries, IDictionary<string, IList<int>> outrightsFilter, IList<SpreadStrategy> strategies, DataActivityFilters filter)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(commoditySeries, "commoditySeries");
      QUAREVIAUtils.VerifyArgumentNotNull(outrightsFilter, "outrightsFilter");
      QUAREVIAUtils.VerifyArgumentNotNull(strategies, "strategies");

      _strategies = new List<SpreadStrategy>(strategies);
      _commodity = string.Empty;
      _selectedSeries = null;
      // Only the first entry is used. With an empty filter the commodity stays empty and the
      // series list starts empty.
      foreach(KeyValuePair<string, IList<int>> outrightFilterEntry in outrightsFilter)
      {
        _commodity = outrightFilterEntry.Key;
        _selectedSeries = new List<int>(outrightFilterEntry.Value);
        break;
      }
      _selectedSeries = _selectedSeries ?? new List<int>();

      // Any checkbox whose value changes here raises CheckedChanged. The handler finds the list
      // already matching, so the list is unchanged, but it still marks the settings modified; that
      // flag is reset at the end of this method.
      initializeStrategiesCheckBoxes();

      // Filling list box is going to trigger callbacks -> this should happen while the view is initializing
      FillListBox(commoditySeries, _selectedSeries);
      InitializeDataActivityFilter(filter);
      DeselectRadioButtons();

      // Set after all initialization callbacks have run, so none of them can leave Apply enabled.
      ApplyButton.Enabled = false;
      _settingsModified = false;
    }

    protected override SeriesAndStrategiesAppliedEventArgs GetSelectedIndicesChangedArgs()
    {
      // Holds a single entry keyed by the commodity. The lists are copied so that later edits in
      // the picker do not change event data already raised.
      IDictionary<string, IList<int>> selectedIndices = new Dictionary<string, IList<int>>(1);
      selectedIndices.Add(_commodity, new List<int>(_selectedSeries));

      return new SeriesAndStrategiesAppliedEventArgs(_dataActivityFilter, selectedIndices, new List<SpreadStrategy>(_strategies));
    }

    protected override bool IsFilterConsistent()
    {
      return PyramidView.PyramidCellStorage.VerifyFilterConsistency(_strategies, _selectedSeries);
    }

    private void initializeStrategiesCheckBoxes()
    {
      _outrightsCheckbox.Checked = _strategies.Contains(SpreadStrategy.Outrights);
      _calendarsCheckBox.Checked = _strategies.Contains(SpreadStrategy.Calendars);
      _butterfliesCheckbox.Checked = _strategies.Contains(SpreadStrategy.Butterflies);
      _condorsCheckbox.Checked = _strategies.Contains(SpreadStrategy.Condors);
    }

    /// <summary>
    /// A call that matches the current list leaves it unchanged, but it still refreshes the OK and
    /// Apply buttons and marks the settings modified.
    /// </summary>
    private void handleStrategyCheckedChanged(bool isChecked, SpreadStrategy strategy)
    {
      if(isChecked && !_strategies.Contains(strategy))
      {
        _strategies.Insert(calculateIndexToInsert(strategy), strategy);
      }
      else if(!isChecked && _strategies.Contains(strategy))
      {
        _strategies.Remove(strategy);
      }

      UpdateOkAndApplyButtonsEnablement();
      _settingsModified = true;
    }

    /// <summary>
    /// Returns the position that keeps the already sorted list in enum order. It starts at
    /// min(count, enum value) and steps left until the item before it is smaller. Example:
    /// inserting a value of 2 into a list holding values 0 and 3 starts at min(2, 2) = 2. The item
    /// at index 1 is 3, which is not smaller, so it steps to 1. The item at index 0 is 0, which is
    /// smaller, so the result is 1.
    /// </summary>
    private int calculateIndexToInsert(SpreadStrategy strategyToInsert)
    {
      int indexToInsert = Math.Min(_strategies.Count, (int)strategyToInsert);
      for(; indexToInsert >= 0; --indexToInsert)
      {
        if(indexToInsert == 0 || _strategies[indexToInsert - 1] < strategyToInsert)
        {
          break;
        }
      }

      return indexToInsert;
    }

    /// <summary>
    /// ItemCheck is raised before the item's check state changes, so the new state has to be taken
    /// from e.NewValue, not from the list box.
    /// </summary>
    private void seriesListBox_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      UpdateSelectedContractIndicesList(_selectedSeries, e);
      UpdateOkAndApplyButtonsEnablement();
    }

    private void condorsCheckbox_CheckedChanged(object sender, EventArgs e)
    {
      handleStrategyCheckedChanged(_condorsCheckbox.Checked, SpreadStrategy.Condors);
    }

    private void butterfliesCheckbox_CheckedChanged(object sender, EventArgs e)
    {
      handleStrategyCheckedChanged(_butterfliesCheckbox.Checked, SpreadStrategy.Butterflies);
    }

    private void calendarsCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      handleStrategyCheckedChanged(_calendarsCheckBox.Checked, SpreadStrategy.Calendars);
    }

    private void outrightsCheckbox_CheckedChanged(object sender, EventArgs e)
    {
      handleStrategyCheckedChanged(_outrightsCheckbox.Checked, SpreadStrategy.Outrights);
    }

    private void InitializeComponent()
    {
      _outrightsCheckbox = new CheckBox();
      _calendarsCheckBox = new CheckBox();
      _butterfliesCheckbox = new CheckBox();
      _condorsCheckbox = new CheckBox();
      SuspendLayout();
      // 
      // ListBoxLabel
      // 
      ListBoxLabel.Location = new System.Drawing.Point(5, 6);
      // 
      // _outrightsCheckbox
      // 
      _outrightsCheckbox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      _outrightsCheckbox.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
      _outrightsCheckbox.Location = new System.Drawing.Point(166, 23);
      _outrightsCheckbox.Name = "_outrightsCheckbox";
      _outrightsCheckbox.Size = new System.Drawing.Size(76, 17);
      _outrightsCheckbox.TabIndex = 2;
      _outrightsCheckbox.TabStop = true;
      _outrightsCheckbox.Text = "Outrights";
      _outrightsCheckbox.UseVisualStyleBackColor = true;
      _outrightsCheckbox.CheckedChanged += outrightsCheckbox_CheckedChanged;
      // 
      // _calendarsCheckBox
      // 
      _calendarsCheckBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      _calendarsCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
      _calendarsCheckBox.Location = new System.Drawing.Point(166, 40);
      _calendarsCheckBox.Name = "_calendarsCheckBox";
      _calendarsCheckBox.Size = new System.Drawing.Size(76, 17);
      _calendarsCheckBox.TabIndex = 3;
      _calendarsCheckBox.TabStop = true;
      _calendarsCheckBox.Text = "Calendars";
      _calendarsCheckBox.UseVisualStyleBackColor = true;
      _calendarsCheckBox.CheckedChanged += calendarsCheckBox_CheckedChanged;
      // 
      // _butterfliesCheckbox
      // 
      _butterfliesCheckbox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      _butterfliesCheckbox.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
      _butterfliesCheckbox.Location = new System.Drawing.Point(166, 57);
      _butterfliesCheckbox.Name = "_butterfliesCheckbox";
      _butterfliesCheckbox.Size = new System.Drawing.Size(76, 17);
      _butterfliesCheckbox.TabIndex = 4;
      _butterfliesCheckbox.TabStop = true;
      _butterfliesCheckbox.Text = "Butterflies";
      _butterfliesCheckbox.UseVisualStyleBackColor = true;
      _butterfliesCheckbox.CheckedChanged += butterfliesCheckbox_CheckedChanged;
      // 
      // _condorsCheckbox
      // 
      _condorsCheckbox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      _condorsCheckbox.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
      _condorsCheckbox.Location = new System.Drawing.Point(166, 74);
      _condorsCheckbox.Name = "_condorsCheckbox";
      _condorsCheckbox.Size = new System.Drawing.Size(76, 17);
      _condorsCheckbox.TabIndex = 5;
      _condorsCheckbox.TabStop = true;
      _condorsCheckbox.Text = "Condors";
      _condorsCheckbox.UseVisualStyleBackColor = true;
      _condorsCheckbox.CheckedChanged += condorsCheckbox_CheckedChanged;
      // 
      // SeriesListBox
      // 
      SeriesListBox.Location = new System.Drawing.Point(5, 23);
      SeriesListBox.Size = new System.Drawing.Size(144, 230);
      SeriesListBox.ItemCheck += seriesListBox_ItemCheck;
      // 
      // SeriesAndStrategiesPickerView
      // 
      Controls.Add(_condorsCheckbox);
      Controls.Add(_butterfliesCheckbox);
      Controls.Add(_calendarsCheckBox);
      Controls.Add(_outrightsCheckbox);
      Controls.SetChildIndex(_condorsCheckbox, 0);
      Controls.SetChildIndex(_butterfliesCheckbox, 1);
      Controls.SetChildIndex(_calendarsCheckBox, 2);
      Controls.SetChildIndex(_outrightsCheckbox, 3);
      Name = "SeriesAndStrategiesPickerView";
      Size = new System.Drawing.Size(247, 334);
      ResumeLayout(false);
      PerformLayout();
    }

    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        if(components != null)
        {
          components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Kept sorted by enum value, because calculateIndexToInsert depends on that order.
    /// </summary>
    private List<SpreadStrategy> _strategies;
    /// <summary>
    /// Indices of the checked series for _commodity; it is copied into each event data it is sent
    /// with.
    /// </summary>
    private List<int> _selectedSeries;
    private string _commodity;
    private CheckBox _outrightsCheckbox;
    private CheckBox _calendarsCheckBox;
    private CheckBox _butterfliesCheckbox;
    private CheckBox _condorsCheckbox;
    private IContainer components;
  }
}
