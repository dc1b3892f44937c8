/*
 * Shows the dependent components found for an export on a wizard page, filtered by component type,
 * with details of the selected one. SetComponentTypes fills the type drop-down, and
 * SetDependentComponents stores the dictionary of dependencies and rebuilds the list. Changing the
 * type selection refilters the list from that stored dictionary. Changing the list selection
 * refreshes the type and creator labels, plus the parent name, type and creator labels taken from
 * the item's ReferencedByComponent. SelectedDependentComponentID exposes the selected item's ID to
 * the owner of the page.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;
using DevExpress.Utils;
using DevExpress.XtraEditors;

#endregion

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// Class that encapsulates control for search for dependencies page.
    /// </summary>
    internal class SearchingForDependenciesPageControl : ICSupportTools.Controls.Wizard.WizardPageControl
    {
        #region Fields

        /// <summary>
        /// Node data items of dependent components.
        /// </summary>
        private IDictionary<Guid, ComponentDataItem> _dependentComponents;

        /// <summary>
        /// Owns designer-created components and is released in Dispose.
        /// </summary>
        private IContainer components;
        private Framework.UI.Controls.ComboBox.DropDownList _componentTypeComboBox;
        private Controls.ListBoxControlEx _dependentComponentsListBox;
        private LabelControl _typeLabel;
        private LabelControl _creatorLabel;
        private LabelControl _parentCreatorLabel;
        private LabelControl _parentTypeLabel;
        private LabelControl _parentNameLabel;
        private LabelControl _notExportedComponentsLabel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes <see cref="SearchingForDependenciesPageControl"/> instance.
        /// </summary>
        public SearchingForDependenciesPageControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets selected components type.
        /// </summary>
        private ExportedComponentType selectedComponentType
        {
            // The drop-down is bound to ExportedComponentType items, so a null selection casts to
            // null rather than throwing.
            get { return (ExportedComponentType) _componentTypeComboBox.SelectedItem; }
        }

        /// <summary>
        /// Gets selected <see cref="ComponentDataItem"/> component data item.
        /// </summary>
        private ComponentDataItem selectedDependentComponent
        {
            // The list box is bound to ComponentDataItem values, so this yields null when nothing
            // is selected.
            get { return (ComponentDataItem) _dependentComponentsListBox.SelectedItem; }
        }

        /// <summary>
        /// Gets selected dependent component ID.
        /// </summary>
        public Guid? SelectedDependentComponentID
        {
            get
            {
                var selectedNodeDataItem = selectedDependentComponent;
                // The result is null when no item is selected, so callers can tell "no selection"
                // apart from a real ID.
                return selectedNodeDataItem != null ? (Guid?) selectedNodeDataItem.ID : null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds the list box from the stored dictionary using the current type filter; both
        /// selection handlers and SetDependentComponents funnel through here.
        /// </summary>
        private void updateDisplayedDependentComponents()
        {
            // Stays null when no type is selected or no dependencies have been set, which leaves
            // the list box with no data source and so empty.
            IList<ComponentDataItem> componentDataItems = null;
            if (selectedComponentType != null && _dependentComponents != null)
            {
                componentDataItems = new List<ComponentDataItem>();
                foreach (ComponentDataItem nodeDataItem in _dependentComponents.Values)
                {
                    // Because && binds tighter than ||, this reads as (Custom and All) or (DIO and
                    // matching type). With All selected, every item passes; with a DIO type
                    // selected, only items whose Info.Type equals that ID pass. A Custom type
                    // other than All matches nothing.
                    if (selectedComponentType.Kind == ExportedComponentKind.Custom &&
                        ((CustomExportedComponentType) selectedComponentType.ID) == CustomExportedComponentType.All ||
                        (selectedComponentType.Kind == ExportedComponentKind.DIO &&
                         nodeDataItem.Info.Type == (DIOComponentType) selectedComponentType.ID))
                    {
                        componentDataItems.Add(nodeDataItem);
                    }
                }
            }

            // Rebinding here replaces the list contents; DisplayMember "Name" and ValueMember "ID"
            // are set in InitializeComponent.
            _dependentComponentsListBox.DataSource = componentDataItems;
        }

        /// <summary>
        /// Fills the right-hand labels from the selected item; every label is cleared when nothing
        /// is selected so stale text is not left behind.
        /// </summary>
        private void updateDisplayedDependentComponentInfo()
        {
            var selectedNodeDataItem = selectedDependentComponent;
            if (selectedNodeDataItem != null)
            {
                _typeLabel.Text =
                    EnumUtil.GetEnumDescription(selectedNodeDataItem.Info.Type);
                _creatorLabel.Text = selectedNodeDataItem.Info.Creator;
            }
            else
            {
                _typeLabel.Text = null;
                _creatorLabel.Text = null;
            }

            // Parent details come from ReferencedByComponent, and they are cleared when the item
            // has no referencing component.
            if (selectedNodeDataItem != null && selectedNodeDataItem.ReferencedByComponent != null)
            {
                _parentNameLabel.Text = selectedNodeDataItem.ReferencedByComponent.Name;
                _parentTypeLabel.Text = EnumUtil.GetEnumDescription(selectedNodeDataItem.ReferencedByComponent.Info.Type);
                _parentCreatorLabel.Text = selectedNodeDataItem.ReferencedByComponent.Info.Creator;
            }
            else
            {
                _parentNameLabel.Text = null;
                _parentTypeLabel.Text = null;
                _parentCreatorLabel.Text = null;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets components type.
        /// </summary>
        public void SetComponentTypes(IEnumerable<ExportedComponentType> componentTypes)
        {
            // Copies the input so the synthetic entry can be inserted without modifying the
            // caller's sequence.
            var componentTypesList = new List<ExportedComponentType>(componentTypes);
            // The "All" entry is placed first, ahead of the given types, so the unfiltered view is
            // always offered.
            componentTypesList.Insert(0, new ExportedComponentType(CustomExportedComponentType.All));
            _componentTypeComboBox.DataSource = componentTypesList;
        }

        /// <summary>
        /// Sets dependent components.
        /// </summary>
        public void SetDependentComponents(IDictionary<Guid, ComponentDataItem> dependentComponents)
        {
            // The dictionary is kept by reference, and later type changes filter this same
            // instance.
            _dependentComponents = dependentComponents;
            updateDisplayedDependentComponents();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Wired in InitializeComponent; each change of type refilters the list.
        /// </summary>
        private void componentTypeComboBoxSelectedValueChanged(object sender, EventArgs e)
        {
            updateDisplayedDependentComponents();
        }

        /// <summary>
        /// Wired in InitializeComponent; each change of selection refreshes the detail labels.
        /// </summary>
        private void dependentComponentsListBoxSelectedValueChanged(object sender, EventArgs e)
        {
            updateDisplayedDependentComponentInfo();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called when Component disposed.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout: the caption spans both columns, the type filter and list sit on the
        /// left, and the detail labels sit on the right. It also hooks up both SelectedValueChanged
        /// handlers that drive the page.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof (SearchingForDependenciesPageControl));
            _notExportedComponentsLabel = new LabelControl();
            _parentCreatorLabel = new LabelControl();
            _creatorLabel = new LabelControl();
            _parentTypeLabel = new LabelControl();
            _parentNameLabel = new LabelControl();
            _typeLabel = new LabelControl();
            _dependentComponentsListBox = new Controls.ListBoxControlEx();
            _componentTypeComboBox = new Framework.UI.Controls.ComboBox.DropDownList();
            var tableLayoutPanel = new TableLayoutPanel();
            var rightPanel = new Panel();
            var separator = new Framework.UI.Controls.Separator.Separator();
            var parentComponentCaptionLabel = new LabelControl();
            var parentCreatorCaptionLabel = new LabelControl();
            var selectedComponentInfoCaptionLabel = new LabelControl();
            var parentTypeCaptionLabel = new LabelControl();
            var creatorCaptionLabel = new LabelControl();
            var parentNameCaptionLabel = new LabelControl();
            var typeCaptionLabel = new LabelControl();
            var leftPanel = new Panel();
            var dependentComponentsCaptionLabel = new LabelControl();
            ContentPanel.SuspendLayout();
            tableLayoutPanel.SuspendLayout();
            rightPanel.SuspendLayout();
            leftPanel.SuspendLayout();
            ((ISupportInitialize) _dependentComponentsListBox).BeginInit();
            SuspendLayout();
            // 
            // CaptionLabel
            // 
            CaptionLabel.Appearance.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (204)));
            CaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            CaptionLabel.Appearance.Options.UseFont = true;
            CaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(CaptionLabel, "CaptionLabel");
            // 
            // DetailsLabel
            // 
            DetailsLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            DetailsLabel.Appearance.Options.UseForeColor = true;
            DetailsLabel.Appearance.Options.UseTextOptions = true;
            DetailsLabel.Appearance.TextOptions.VAlignment = VertAlignment.Top;
            DetailsLabel.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
            resources.ApplyResources(DetailsLabel, "DetailsLabel");
            // 
            // ContentPanel
            // 
            ContentPanel.Controls.Add(tableLayoutPanel);
            resources.ApplyResources(ContentPanel, "ContentPanel");
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(tableLayoutPanel, "_tableLayoutPanel");
            tableLayoutPanel.Controls.Add(_notExportedComponentsLabel, 0, 0);
            tableLayoutPanel.Controls.Add(rightPanel, 1, 1);
            tableLayoutPanel.Controls.Add(leftPanel, 0, 1);
            tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _notExportedComponentsLabel
            // 
            resources.ApplyResources(_notExportedComponentsLabel, "_notExportedComponentsLabel");
            _notExportedComponentsLabel.Appearance.Options.UseTextOptions = true;
            _notExportedComponentsLabel.Appearance.TextOptions.VAlignment = VertAlignment.Top;
            _notExportedComponentsLabel.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
            tableLayoutPanel.SetColumnSpan(_notExportedComponentsLabel, 2);
            _notExportedComponentsLabel.Name = "_notExportedComponentsLabel";
            // 
            // _rightPanel
            // 
            rightPanel.Controls.Add(separator);
            rightPanel.Controls.Add(_parentCreatorLabel);
            rightPanel.Controls.Add(_creatorLabel);
            rightPanel.Controls.Add(_parentTypeLabel);
            rightPanel.Controls.Add(parentComponentCaptionLabel);
            rightPanel.Controls.Add(_parentNameLabel);
            rightPanel.Controls.Add(_typeLabel);
            rightPanel.Controls.Add(parentCreatorCaptionLabel);
            rightPanel.Controls.Add(selectedComponentInfoCaptionLabel);
            rightPanel.Controls.Add(parentTypeCaptionLabel);
            rightPanel.Controls.Add(creatorCaptionLabel);
            rightPanel.Controls.Add(parentNameCaptionLabel);
            rightPanel.Controls.Add(typeCaptionLabel);
            resources.ApplyResources(rightPanel, "_rightPanel");
            rightPanel.Name = "_rightPanel";
            // 
            // _separator
            // 
            resources.ApplyResources(separator, "_separator");
            separator.Name = "_separator";
            separator.Orientation = Orientation.Vertical;
            separator.Size = new Size(1, 393);
            // 
            // _parentCreatorLabel
            // 
            _parentCreatorLabel.Appearance.ForeColor = Color.FromArgb(100, 100, 100);
            _parentCreatorLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_parentCreatorLabel, "_parentCreatorLabel");
            _parentCreatorLabel.Name = "_parentCreatorLabel";
            // 
            // _creatorLabel
            // 
            _creatorLabel.Appearance.ForeColor = Color.FromArgb(100, 100, 100);
            _creatorLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_creatorLabel, "_creatorLabel");
            _creatorLabel.Name = "_creatorLabel";
            // 
            // _parentTypeLabel
            // 
            _parentTypeLabel.Appearance.ForeColor = Color.FromArgb(100, 100, 100);
            _parentTypeLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_parentTypeLabel, "_parentTypeLabel");
            _parentTypeLabel.Name = "_parentTypeLabel";
            // 
            // _parentComponentCaptionLabel
            // 
            parentComponentCaptionLabel.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (204)));
            parentComponentCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            parentComponentCaptionLabel.Appearance.Options.UseFont = true;
            parentComponentCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(parentComponentCaptionLabel, "_parentComponentCaptionLabel");
            parentComponentCaptionLabel.Name = "_parentComponentCaptionLabel";
            // 
            // _parentNameLabel
            // 
            _parentNameLabel.Appearance.ForeColor = Color.FromArgb(100, 100, 100);
            _parentNameLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_parentNameLabel, "_parentNameLabel");
            _parentNameLabel.Name = "_parentNameLabel";
            // 
            // _typeLabel
            // 
            _typeLabel.Appearance.ForeColor = Color.FromArgb(100, 100, 100);
            _typeLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_typeLabel, "_typeLabel");
            _typeLabel.Name = "_typeLabel";
            // 
            // _parentCreatorCaptionLabel
            // 
            parentCreatorCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            parentCreatorCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(parentCreatorCaptionLabel, "_parentCreatorCaptionLabel");
            parentCreatorCaptionLabel.Name = "_parentCreatorCaptionLabel";
            // 
            // _selectedComponentInfoCaptionLabel
            // 
            selectedComponentInfoCaptionLabel.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (204)));
            selectedComponentInfoCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            selectedComponentInfoCaptionLabel.Appearance.Options.UseFont = true;
            selectedComponentInfoCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(selectedComponentInfoCaptionLabel, "_selectedComponentInfoCaptionLabel");
            selectedComponentInfoCaptionLabel.Name = "_selectedComponentInfoCaptionLabel";
            // 
            // _parentTypeCaptionLabel
            // 
            parentTypeCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            parentTypeCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(parentTypeCaptionLabel, "_parentTypeCaptionLabel");
            parentTypeCaptionLabel.Name = "_parentTypeCaptionLabel";
            // 
            // _creatorCaptionLabel
            // 
            creatorCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            creatorCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(creatorCaptionLabel, "_creatorCaptionLabel");
            creatorCaptionLabel.Name = "_creatorCaptionLabel";
            // 
            // _parentNameCaptionLabel
            // 
            parentNameCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            parentNameCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(parentNameCaptionLabel, "_parentNameCaptionLabel");
            parentNameCaptionLabel.Name = "_parentNameCaptionLabel";
            // 
            // _typeCaptionLabel
            // 
            typeCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            typeCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(typeCaptionLabel, "_typeCaptionLabel");
            typeCaptionLabel.Name = "_typeCaptionLabel";
            // 
            // _leftPanel
            // 
            leftPanel.Controls.Add(dependentComponentsCaptionLabel);
            leftPanel.Controls.Add(_dependentComponentsListBox);
            leftPanel.Controls.Add(_componentTypeComboBox);
            resources.ApplyResources(leftPanel, "_leftPanel");
            leftPanel.Name = "_leftPanel";
            // 
            // _dependentComponentsCaptionLabel
            // 
            dependentComponentsCaptionLabel.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (204)));
            dependentComponentsCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
            dependentComponentsCaptionLabel.Appearance.Options.UseFont = true;
            dependentComponentsCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(dependentComponentsCaptionLabel, "_dependentComponentsCaptionLabel");
            dependentComponentsCaptionLabel.Name = "_dependentComponentsCaptionLabel";
            // 
            // _dependentComponentsListBox
            // 
            resources.ApplyResources(_dependentComponentsListBox, "_dependentComponentsListBox");
            _dependentComponentsListBox.Appearance.Options.UseTextOptions = true;
            _dependentComponentsListBox.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            _dependentComponentsListBox.DisplayMember = "Name";
            _dependentComponentsListBox.LookAndFeel.UseDefaultLookAndFeel = false;
            _dependentComponentsListBox.LookAndFeel.UseWindowsXPTheme = true;
            _dependentComponentsListBox.Name = "_dependentComponentsListBox";
            _dependentComponentsListBox.ValueMember = "ID";
            _dependentComponentsListBox.SelectedValueChanged += dependentComponentsListBoxSelectedValueChanged;
            // 
            // _componentTypeComboBox
            // 
            _componentTypeComboBox.Appearance = AppearanceStyle.Custom;
            _componentTypeComboBox.DisplayMember = "Description";
            _componentTypeComboBox.DropDownWidth = 153;
            resources.ApplyResources(_componentTypeComboBox, "_componentTypeComboBox");
            _componentTypeComboBox.FormattingEnabled = true;
            _componentTypeComboBox.InactiveBackgroundGradient = new DoubleColor(Color.FromArgb(186, 186, 186), Color.FromArgb(176, 176, 176));
            _componentTypeComboBox.InactiveThumbBackgroundGradient = new DoubleColor(Color.FromArgb(149, 149, 149), Color.FromArgb(139, 139, 139));
            _componentTypeComboBox.MouseOverBackgroundGradient = new DoubleColor(Color.FromArgb(242, 242, 242), Color.FromArgb(237, 237, 237));
            _componentTypeComboBox.MouseOverThumbBackgroundGradient = new DoubleColor(Color.FromArgb(199, 199, 199), Color.FromArgb(189, 189, 189));
            _componentTypeComboBox.Name = "_componentTypeComboBox";
            _componentTypeComboBox.NextFocus = null;
            _componentTypeComboBox.NormalBackgroundGradient = new DoubleColor(Color.FromArgb(222, 222, 222), Color.FromArgb(212, 212, 212));
            _componentTypeComboBox.NormalBorderTopLeftColor = Color.White;
            _componentTypeComboBox.NormalThumbBackgroundGradient = new DoubleColor(Color.FromArgb(173, 173, 173), Color.FromArgb(163, 163, 163));
            _componentTypeComboBox.PressedBackgroundGradient = new DoubleColor(Color.FromArgb(196, 196, 196), Color.FromArgb(186, 186, 186));
            _componentTypeComboBox.PressedThumbBackgroundGradient = new DoubleColor(Color.FromArgb(148, 148, 148), Color.FromArgb(138, 138, 138));
            _componentTypeComboBox.ValueMember = "ID";
            _componentTypeComboBox.SelectedValueChanged += componentTypeComboBoxSelectedValueChanged;
            // 
            // SearchingForDependenciesPageControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            MinimumSize = new Size(494, 380);
            Name = "SearchingForDependenciesPageControl";
            Controls.SetChildIndex(DetailsLabel, 0);
            Controls.SetChildIndex(CaptionLabel, 0);
            ContentPanel.ResumeLayout(false);
            tableLayoutPanel.ResumeLayout(false);
            rightPanel.ResumeLayout(false);
            rightPanel.PerformLayout();
            leftPanel.ResumeLayout(false);
            leftPanel.PerformLayout();
            ((ISupportInitialize) _dependentComponentsListBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
