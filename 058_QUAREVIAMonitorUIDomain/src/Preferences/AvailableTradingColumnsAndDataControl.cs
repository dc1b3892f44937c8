using System;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Market.UI.AccessoriesContract.Preferences;
using QUAREVIA.Monitor.Domain.Data;

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
    /// <summary>
    /// Represents common trading columns and some other data preferences for monitor panel.
    /// </summary>
    public partial class AvailableTradingColumnsAndDataControl : UserControl
    {
        /// <summary>
        /// Occurs when "show high and low" checked state is changed.
        /// </summary>
        public event EventHandler<EventArgs> ToShowHighLowIndicationChanged;
        /// <summary>
        /// Occurs when "show average fill price" checked state is changed.
        /// </summary>
        public event EventHandler<EventArgs> ToShowAverageFillPriceIndicationChanged;
        /// <summary>
        /// Occurs when "use implied coloring" checked state is changed.
        /// </summary>
        public event EventHandler<EventArgs> ToUseImpliedColoringChanged;

        /// <summary>
        /// Initializes a new <see cref="AvailableTradingColumnsAndDataControl"/> instance.
        /// </summary>
        public AvailableTradingColumnsAndDataControl()
        {
            // InitializeComponent must run first so the radio button fields exist before they are
            // added to the group.
            InitializeComponent();
            initializeRadioButtonGroup();
        }

        /// <summary>
        /// Indicates whether highs and lows are checked.
        /// </summary>
        public bool ToShowHighLowIndication
        {
            get { return _showHighAndLowForCheckBox.Checked; }
            set { _showHighAndLowForCheckBox.Checked = value; }
        }

        /// <summary>
        /// Indicates whether average fill price is checked.
        /// </summary>
        public bool ToShowAverageFillPriceIndication
        {
            get { return _highlightAverageFillPriceCheckBox.Checked; }
            set { _highlightAverageFillPriceCheckBox.Checked = value; }
        }

        /// <summary>
        /// Indicates whether use implied coloring is checked.
        /// </summary>
        public bool ToUseImpliedColoring
        {
            get { return _useImpliedColoringCheckBox.Checked; }
            set { _useImpliedColoringCheckBox.Checked = value; }
        }

        /// <summary>
        /// High/low mode radio buttons group.
        /// </summary>
        public IRadioButtonGroup<HighLowMode> HighLowModeValue
        {
            get { return  _radioButtonGroup; }
        }

        /// <summary>
        /// Fires when "show high and low" checked state is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void onShowHighLowIndicationCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // Keeps the Day and Current Session choices enabled only while the high/low box is
            // checked, so the mode cannot be changed when highs and lows are hidden.
            HighLowModeValue.SetEnabledState(ToShowHighLowIndication, HighLowMode.Current, HighLowMode.Session);
            // Listeners are notified after the radio buttons are updated, so they see the matching
            // enabled state.
            EventsHelper.InvokeEventHandler(ToShowHighLowIndicationChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires when "show average fill price" checked state is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void onShowAverageFillPriceIndicationCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(ToShowAverageFillPriceIndicationChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires when "use implied coloring" checked state is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void onUseImpliedColoringCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(ToUseImpliedColoringChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Initializes high/low mode radio buttons group.
        /// </summary>
        private void initializeRadioButtonGroup()
        {
            // Registration order follows the layout, Day above Current Session; each mode must be
            // registered once for the group to resolve it.
            _radioButtonGroup.AddButton(HighLowMode.Current, _dayRadioButton);
            _radioButtonGroup.AddButton(HighLowMode.Session, _currentSessionRadioButton);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // The group is created by this control and not held in components, so it is
                // disposed here with the designer container.
                _radioButtonGroup.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the group exists when
        /// initializeRadioButtonGroup adds buttons.
        /// </summary>
        private readonly RadioButtonGroup<HighLowMode> _radioButtonGroup = new RadioButtonGroup<HighLowMode>();
    }
}
