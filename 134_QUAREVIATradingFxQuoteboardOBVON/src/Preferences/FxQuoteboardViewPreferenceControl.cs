using System;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.CheckBox;
using QUAREVIA.Framework.UI.Controls.RadioButton;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences;

namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.Preferences
{
    /// <summary>
    /// Control provides ability to set the Split Quote Board views preferences.
    /// </summary>
    public partial class FxQuoteboardViewPreferenceControl : UserControl
    {
        #region Ctors

        /// <summary>
        /// Creates instance of <see cref="FxQuoteboardViewPreferenceControl"/> class.
        /// </summary>
        public FxQuoteboardViewPreferenceControl()
        {
            InitializeComponent();
            // Wires the handlers before the defaults are set, so the default selections below also
            // raise Modified; no page is listening yet at that point, so nothing is marked
            // modified.
            initializeControls();
        }

        #endregion

        #region Events

        /// <summary>
        /// Public event indicating that value of user preferences inside control ware modified.
        /// </summary>
        public event EventHandler<EventArgs> Modified;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the selection of a Split Quote Board is required before trading.
        /// </summary>
        public bool IsSelectionBeforeTradingRequired
        {
            get { return _requireSelectionBeforeTradingCheckBox.Checked; }
            set { _requireSelectionBeforeTradingCheckBox.Checked = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a <see cref="SymbolDisplay"/> value that has been currently selected.
        /// </summary>
        /// <returns>The <see cref="SymbolDisplay"/> value that has been currently selected.</returns>
        public SymbolDisplay GetSymbolDisplay()
        {
            // The three buttons share one panel and act as a single group, so at most one is
            // checked. If none is checked, an error is logged and the method falls through to
            // Symbol.
            if (_symbolAndDescriptionRadioButton.Checked)
                return SymbolDisplay.SymbolAndDescription;
            else if (_symbolDescriptionRadioButton.Checked)
                return SymbolDisplay.SymbolDescription;
            else if (_symbolRadioButton.Checked)
                return SymbolDisplay.Symbol;
            else
                Log.Error("[FxQuoteboardViewPreferenceControl.GetSymbolDisplay] Invlaid symbol display option.", new object[0]);
            // This is the fallback for the case where no button is checked. It also matches the
            // value returned by the last branch.
            return SymbolDisplay.Symbol;
        }

        /// <summary>
        /// Sets a specified <paramref name="symbolDisplay"/> value for the control.
        /// </summary>
        /// <param name="symbolDisplay">The <see cref="SymbolDisplay"/> value that has to be set for the control.</param>
        public void SetSymbolDisplay(SymbolDisplay symbolDisplay)
        {
            // Setting Checked to true on one button unchecks the others in the group. Each button
            // that changes raises CheckedChanged, so an effective set fires Modified at least
            // once.
            switch (symbolDisplay)
            {
                case SymbolDisplay.SymbolAndDescription:
                    _symbolAndDescriptionRadioButton.Checked = true;
                    break;
                case SymbolDisplay.SymbolDescription:
                    _symbolDescriptionRadioButton.Checked = true;
                    break;
                case SymbolDisplay.Symbol:
                    _symbolRadioButton.Checked = true;
                    break;
                // For an unknown value, only an error is logged. The previous selection stays, so
                // a later Get returns that selection and not the bad value.
                default:
                    Log.Error("[FxQuoteboardViewPreferenceControl.SetSymbolDisplay] Invlaid symbol display option: {0}.", new object[] { symbolDisplay });
                    break;
            }
        }

        /// <summary>
        /// Returns a <see cref="NetChangeDisplay"/> value that has been currently selected.
        /// </summary>
        /// <returns>The <see cref="NetChangeDisplay"/> value that has been currently selected.</returns>
        public NetChangeDisplay GetNetChangeDisplay()
        {
            // Two buttons share the net change panel as one group. If neither is checked, an error
            // is logged and NetChange is returned.
            if (_netChangeRadioButton.Checked)
                return NetChangeDisplay.NetChange;
            else if (_netChangePercentRadioButton.Checked)
                return NetChangeDisplay.NetChangePercent;
            else
                Log.Error("[FxQuoteboardViewPreferenceControl.GetNetChangeDisplay] Invlaid net change display option.", new object[0]);
            return NetChangeDisplay.NetChange;
        }

        /// <summary>
        /// Sets a specified <paramref name="netChangeDisplay"/> value for the control.
        /// </summary>
        /// <param name="netChangeDisplay">The <see cref="NetChangeDisplay"/> value that has to be set for the control.</param>
        public void SetNetChangeDisplay(NetChangeDisplay netChangeDisplay)
        {
            // Any value other than the two handled cases leaves the current selection as it is,
            // apart from logging.
            switch (netChangeDisplay)
            {
                case NetChangeDisplay.NetChange:
                    _netChangeRadioButton.Checked = true;
                    break;
                case NetChangeDisplay.NetChangePercent:
                    _netChangePercentRadioButton.Checked = true;
                    break;
                default:
                    Log.Error("[FxQuoteboardViewPreferenceControl.SetNetChangeDisplay] Invlaid net change display option: {0}.", new object[] { netChangeDisplay });
                    break;
            }
        }

        /// <summary>
        /// Returns a <see cref="CardSize"/> value that has been currently selected.
        /// </summary>
        /// <returns>The <see cref="CardSize"/> value that has been currently selected.</returns>
        public CardSize GetCardSize()
        {
            // If neither card size button is checked, an error is logged and the method falls back
            // to Large, the same as the constructor default.
            if (_largeCardSizeRadioButton.Checked)
                return CardSize.Large;
            else if (_smallCardSizeRadioButton.Checked)
                return CardSize.Small;
            else
                Log.Error("[FxQuoteboardViewPreferenceControl.GetCardSize] Invlaid card size option.", new object[0]);
            return CardSize.Large;
        }

        /// <summary>
        /// Sets a specified <paramref name="cardSize"/> value for the control.
        /// </summary>
        /// <param name="cardSize">The <see cref="CardSize"/> value that has to be set for the control.</param>
        public void SetCardSize(CardSize cardSize)
        {
            // Unknown sizes are logged, and the earlier choice stays in effect.
            switch (cardSize)
            {
                case CardSize.Large:
                    _largeCardSizeRadioButton.Checked = true;
                    break;
                case CardSize.Small:
                    _smallCardSizeRadioButton.Checked = true;
                    break;
                default:
                    Log.Error("[FxQuoteboardViewPreferenceControl.SetCardSize] Invalid card size option: {0}.", new object[] { cardSize });
                    break;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initializes controls.
        /// </summary>
        private void initializeControls()
        {
            // Subscribing first means that the default Checked assignments below already go
            // through onModified.
            subscribeToControls();

            _titleLabel.Text = Resources.TitleLabelText;
            _contentHeaderLabel.Text = Resources.ContentHeaderLabelText;
            _symbolDisplayLabel.Text = Resources.SymbolDisplayLabelText;
            _symbolAndDescriptionRadioButton.Text = Resources.SymbolAndDescriptionRadioButtonText;
            // This default keeps GetSymbolDisplay from reaching its error branch before any value
            // is loaded. The same holds for the defaults at the net change and card size groups.
            _symbolAndDescriptionRadioButton.Checked = true;
            _symbolDescriptionRadioButton.Text = Resources.SymbolDescriptionRadioButtonText;
            _symbolRadioButton.Text = Resources.SymbolRadioButtonText;
            _netChangeLabel.Text = Resources.NetChangeLabelText;
            _netChangeRadioButton.Text = Resources.NetChangeRadioButtonText;
            _netChangeRadioButton.Checked = true;
            _netChangePercentRadioButton.Text = Resources.NetChangePercentRadioButtonText;
            _cardSizeLabel.Text = Resources.CardSizeLabelText;
            _largeCardSizeRadioButton.Text = Resources.LargeCardSizeRadioButtonText;
            _largeCardSizeRadioButton.Checked = true;
            _smallCardSizeRadioButton.Text = Resources.SmallCardSizeRadioButtonText;
            _requireSelectionBeforeTradingCheckBox.Text = Resources.RequireSelectionBeforeTradingCheckBoxText;
        }

        /// <summary>
        /// Subscribes to controls events.
        /// </summary>
        private void subscribeToControls()
        {
            // CheckedChanged fires both on the button that becomes checked and on the one that
            // becomes unchecked. A single user click can therefore raise Modified twice.
            _symbolAndDescriptionRadioButton.CheckedChanged += onModified;
            _symbolDescriptionRadioButton.CheckedChanged += onModified;
            _symbolRadioButton.CheckedChanged += onModified;
            _netChangeRadioButton.CheckedChanged += onModified;
            _netChangePercentRadioButton.CheckedChanged += onModified;
            _largeCardSizeRadioButton.CheckedChanged += onModified;
            _smallCardSizeRadioButton.CheckedChanged += onModified;
            _requireSelectionBeforeTradingCheckBox.CheckedChanged += onModified;
        }

        /// <summary>
        /// Unsubscribes from controls events.
        /// </summary>
        private void unsubscribeFromControls()
        {
            _symbolAndDescriptionRadioButton.CheckedChanged -= onModified;
            _symbolDescriptionRadioButton.CheckedChanged -= onModified;
            _symbolRadioButton.CheckedChanged -= onModified;
            _netChangeRadioButton.CheckedChanged -= onModified;
            _netChangePercentRadioButton.CheckedChanged -= onModified;
            _largeCardSizeRadioButton.CheckedChanged -= onModified;
            _smallCardSizeRadioButton.CheckedChanged -= onModified;
            _requireSelectionBeforeTradingCheckBox.CheckedChanged -= onModified;
        }

        /// <summary>
        /// Indicates that some preferences has been modified and fires <see cref="Modified"/> event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void onModified(object sender, EventArgs e)
        {
            // This is called through the InvokeEventHandler extension, which the code relies on
            // when no page has subscribed.
            Modified.InvokeEventHandler(this, EventArgs.Empty);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Disposes the control.
        /// </summary>
        /// <param name="disposing">Indicates whether need to dispose all referenced resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are removed only when components is non-null. If the designer container is
            // null, the subscriptions stay in place.
            if (disposing && components != null)
            {
                components.Dispose();
                unsubscribeFromControls();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
