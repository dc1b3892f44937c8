/*
 * A WinForms picker for choosing which contracts to show for each commodity, covering at most the
 * model's first two commodity symbols. SetCommoditySeries copies the caller's per-commodity index
 * lists, maps each commodity to its contracts, fills the drop-down, and then fills the list box
 * for the selected commodity. Switching commodity refills the list box from the stored selection,
 * and checking an item edits the stored list for the current commodity. The base class receives a
 * fresh copy of all selections through GetSelectedIndicesChangedArgs, and IsFilterConsistent
 * reports whether every commodity meets its minimum count.
 */
using QUAREVIA.Framework.UI.Controls.ComboBox;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.ColumnPicker
{
	internal class ColumnPickerView : ColumnPickerViewBase<SelectedIndicesChangedEventArgs>
	{
		/// <summary>
		/// Keyed by commodity symbol, holding at most two entries, one for each of the model's
		/// first two symbols.
		/// </summary>
		private IDictionary<string, IList<IContractInfo>> _commoditySeries = new Dictionary<string, IList<IContractInfo>>();
		/// <summary>
		/// This is a private copy, so edits made while picking do not reach the caller's dictionary
		/// until it is handed out as another copy.
		/// </summary>
		private IDictionary<string, IList<int>> _selectedIndices = new Dictionary<string, IList<int>>();
		private IDictionary<string, int> _limits;
		private Label _selectLabel;
		private DropDownList _commodityComboBox;
		
		private IContainer components;

		public ColumnPickerView()
		{
			InitializeComponent();
		}

		public void SetCommoditySeries(
			ISpreadMatrixModel model,
			string initialCommodity,
			IDictionary<string, IList<int>> selectedIndices,
			IDictionary<string, int> limits,
			DataActivityFilters filter
			)
		{
			QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgumentNotNull(model, "model");
			QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgumentNotNull(selectedIndices, "selectedIndices");
			QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgumentNotNull(limits, "limits");

			// Every listed commodity needs a key here, because fillSeriesListBox and the ItemCheck
			// handler index it directly; a key's value may be null.
			_selectedIndices = PaintingUtils.CopyCollection(selectedIndices);
			_limits = limits;

			_commoditySeries = new Dictionary<string, IList<IContractInfo>>();
			string[] commoditySymbols = model.CommoditySymbols;
			int length = System.Math.Min(commoditySymbols.Length, 2);
			for (int i = 0; i < length; i++)
			{
				string commodity = commoditySymbols[i];
				_commoditySeries[commodity] = model.Contracts[commodity];
			}

			// Choosing the initial item raises SelectedIndexChanged, which fills the list and sets
			// _settingsModified. The lines after it reset that state so that a freshly loaded
			// picker does not count as modified.
			initCommoditiesDropDown(initialCommodity, model);
			fillSeriesListBox();
			InitializeDataActivityFilter(filter);

			DeselectRadioButtons();
			ApplyButton.Enabled = false;
			_settingsModified = false;
		}

		protected override SelectedIndicesChangedEventArgs GetSelectedIndicesChangedArgs()
		{
			// Copies again so later checks in the view cannot change the lists that listeners
			// already received.
			return new SelectedIndicesChangedEventArgs(_dataActivityFilter, PaintingUtils.CopyCollection(_selectedIndices));
		}

		/// <summary>
		/// This is false as soon as any commodity has fewer selections than its limit, with a null
		/// list counting as zero. For example, a limit of 2 with the selection [0] gives 1 &lt; 2,
		/// which is false. Every key in _selectedIndices must also exist in _limits.
		/// </summary>
		protected override bool IsFilterConsistent()
		{
			bool res = true;
			foreach (KeyValuePair<string, IList<int>> kvp in _selectedIndices)
			{
				if ((kvp.Value == null ? 0 : kvp.Value.Count) < _limits[kvp.Key])
				{
					res = false;
					break;
				}
			}

			return res;
		}

		private void fillSeriesListBox()
		{
			string commodity = CommodityListItem.GetName(_commodityComboBox.SelectedItem);
			IList<IContractInfo> serie = _commoditySeries[commodity];
			IList<int> selectedIndices = _selectedIndices[commodity];
			FillListBox(serie, selectedIndices);
		}

		private void initCommoditiesDropDown(string selectedCommodity, ISpreadMatrixModel model)
		{
			_commodityComboBox.Items.Clear();
			_commodityComboBox.Items.AddRange(_commoditySeries.Keys.Select(commodity => new CommodityListItem(commodity, model.GetCommodityDisplay(commodity))).Cast<object>().ToArray());

			if (!string.IsNullOrEmpty(selectedCommodity))
			{
				// The new struct matches an existing item because the default equality of a struct
				// compares fields, so the name and display text must both match.
				_commodityComboBox.SelectedItem = new CommodityListItem(selectedCommodity, model.GetCommodityDisplay(selectedCommodity));
			}
			else
			{
				// This throws if no commodities were added, since index 0 would not exist.
				_commodityComboBox.SelectedIndex = 0;
			}
		}

		private void commodityComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			fillSeriesListBox();
			DeselectRadioButtons();
			UpdateOkAndApplyButtonsEnablement();
			_settingsModified = true;
		}

		private void seriesListBox_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			string commodity = CommodityListItem.GetName(_commodityComboBox.SelectedItem);
			IList<int> indices = _selectedIndices[commodity];
			// A null entry is replaced by a stored list on the first check, so later checks and
			// the event arguments see it.
			if (indices == null)
			{
				indices = new List<int>();
				_selectedIndices[commodity] = indices;
			}

			UpdateSelectedContractIndicesList(indices, e);
			UpdateOkAndApplyButtonsEnablement();
		}

		protected internal DropDownList CommodityComboBox
		{
			get { return _commodityComboBox; }
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._selectLabel = new System.Windows.Forms.Label();
			this._commodityComboBox = new QUAREVIA.Framework.UI.Controls.ComboBox.DropDownList();
			this.SuspendLayout();
			// 
			// _selectLabel
			// 
			this._selectLabel.AutoSize = true;
			this._selectLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this._selectLabel.Location = new System.Drawing.Point(5, 5);
			this._selectLabel.Name = "_selectLabel";
			this._selectLabel.Size = new System.Drawing.Size(135, 13);
			this._selectLabel.Text = "Select available contracts for:";
			// 
			// _commodityComboBox
			// 
			this._commodityComboBox.DropDownWidth = 237;
			this._commodityComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._commodityComboBox.FormattingEnabled = true;
			this._commodityComboBox.Location = new System.Drawing.Point(5, 22);
			this._commodityComboBox.Name = "_commodityComboBox";
			this._commodityComboBox.NextFocus = null;
			this._commodityComboBox.Size = new System.Drawing.Size(237, 25);
			this._commodityComboBox.TabIndex = 0;
			this._commodityComboBox.TabStop = true;
			this._commodityComboBox.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular,
				System.Drawing.GraphicsUnit.Point, (0xCC));
			this._commodityComboBox.SelectedIndexChanged += new System.EventHandler(this.commodityComboBox_SelectedIndexChanged);
			this._commodityComboBox.DisplayMember = "DisplayName";
			// 
			// ColumnPickerView
			// 
			this.Controls.Add(_commodityComboBox);
			this.Controls.Add(_selectLabel);

			SeriesListBox.ItemCheck += new System.EventHandler<ItemCheckEventArgs>(seriesListBox_ItemCheck);

			this.Controls.SetChildIndex(_commodityComboBox, 0);
			this.Controls.SetChildIndex(_selectLabel, 1);
			this.Name = "ColumnPickerView";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) components.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region Helper structs
		protected struct CommodityListItem
		{
			public string Name { get; private set; }
			public string DisplayName { get; private set; }

			public CommodityListItem(string name, string displayName)
				: this()
			{
				Name = name;
				DisplayName = displayName;
			}

			public static string GetName(object item)
			{
				// Returns null for anything that is not a CommodityListItem, such as a null
				// selection.
				CommodityListItem? commodity = item as CommodityListItem?;
				return commodity == null ? null : commodity.Value.Name;
			}
		}
		#endregion
	}
}
