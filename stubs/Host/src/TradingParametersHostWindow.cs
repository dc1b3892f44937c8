// Stand-in for the native host application (not part of this code and not rebuilt): a trading window
// of the host that opens the trading parameters dialog of its spread through the dialog manager COM
// object (part 144), as the host does.

using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.Parameters.COMInterop.Aggregation;
using QUAREVIA.Trading.Parameters.COMInterop.Spread;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's window of a spread or an aggregation: when shown, and from its button, it asks the
    /// dialog manager for the strategy's dialog, connects to the dialog's events, applies the strategy
    /// to it and shows it over itself; when the user commits, it reads the edited strategy back and
    /// shows it.
    /// </summary>
    public sealed class TradingParametersHostWindow : Form, IDialogEvents
    {
        private const string VIEW_SETTINGS_SECTION = "TradingParametersView";

        private readonly string _componentName;
        private readonly IDialogManager _dialogManager;
        private readonly string _strategyFileName;
        private readonly HostPropertyBag _viewSettings;
        private readonly HostVolumeEvents _volumeEvents = new HostVolumeEvents();
        private readonly Label _strategyLabel;
        private IDialog _dialog;
        private IModel _model;
        private IDisposable _dialogConnection;
        private IDisposable _viewConnection;

        /// <summary>
        /// Creates the window over a created dialog manager, the file of its strategy and the host's
        /// ini settings, which keep the dialog's view settings.
        /// </summary>
        internal TradingParametersHostWindow(string componentName, IDialogManager dialogManager, string strategyFileName, HostIniFile iniFile)
        {
            _componentName = componentName;
            _dialogManager = dialogManager;
            _strategyFileName = strategyFileName;
            _viewSettings = new HostPropertyBag(iniFile, VIEW_SETTINGS_SECTION);

            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            ClientSize = new Size(360, 220);
            var openButton = new Button { Text = "Trading parameters...", Location = new Point(12, 12), Size = new Size(160, 26) };
            openButton.Click += (sender, e) => OpenDialog();
            _strategyLabel = new Label { Location = new Point(12, 50), Size = new Size(336, 160) };
            Controls.AddRange(new Control[] { openButton, _strategyLabel });
        }

        /// <summary>The strategy as last committed by the dialog (or as handed to it), in words.</summary>
        public string StrategyText
        {
            get { return _strategyLabel.Text; }
        }

        /// <summary>
        /// Asks the manager for the dialog of the strategy in the file ([Dialog] ModelType), applies the
        /// strategy and shows the dialog over this window.
        /// </summary>
        public void OpenDialog()
        {
            var modelType = (ModelType)Enum.Parse(typeof(ModelType), new IniFile(_strategyFileName).ReadValue("Dialog", "ModelType", ModelType.Spread.ToString()), true);
            IDialog dialog = _dialogManager.FindOrCreate(modelType, false);
            disconnect();
            _dialog = dialog;
            _dialogConnection = ConnectionPoint.Advise(dialog, this);
            _viewConnection = ConnectionPoint.Advise(dialog, _volumeEvents);

            dialog.Title = "Trading Parameters";
            dialog.QFormulaButtonText = "QFormula...";
            if (modelType == ModelType.Aggregation)
            {
                HostAggregationModelParameters parameters = HostAggregationModelParameters.Load(_strategyFileName);
                _model = dialog.ApplyModel(modelType, parameters, parameters, _viewSettings);
            }
            else
            {
                HostSpreadModelParameters parameters = HostSpreadModelParameters.Load(_strategyFileName);
                _model = dialog.ApplyModel(modelType, parameters, parameters, _viewSettings);
            }

            showStrategy("Handed to the dialog", _model.GetParameters());
            dialog.Show(Handle);
        }

        #region IDialogEvents

        /// <inheritdoc />
        public void Activated()
        {
        }

        /// <inheritdoc />
        public void Deactivate()
        {
        }

        /// <inheritdoc />
        public void Closed()
        {
            Log.Info("[TradingParametersHostWindow.Closed] '{0}': dialog closed.", _componentName);
        }

        /// <inheritdoc />
        public void GlobalFontSizeChanged(FontSize fontSize)
        {
            Log.Info("[TradingParametersHostWindow.GlobalFontSizeChanged] '{0}': {1}.", _componentName, fontSize);
            _dialog.GlobalFontSize = fontSize;
        }

        /// <inheritdoc />
        public void QFormulaActionRequested()
        {
            Log.Info("[TradingParametersHostWindow.QFormulaActionRequested] '{0}'.", _componentName);
        }

        /// <inheritdoc />
        public void ModelCommitRequested()
        {
            Log.Info("[TradingParametersHostWindow.ModelCommitRequested] '{0}'.", _componentName);
            showStrategy("Committed", _model.GetParameters());
        }

        #endregion

        /// <summary>
        /// The dialogs are closed and their events disconnected.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _dialogManager.CloseAll();
            disconnect();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// The dialog opens as soon as the window is shown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            OpenDialog();
        }

        private void showStrategy(string title, IModelParameters parameters)
        {
            var text = new StringBuilder();
            text.AppendFormat(CultureInfo.InvariantCulture, "{0}: {1}\n", title, parameters.SymbolName);
            var spread = parameters as ISpreadModelParameters;
            if (spread != null)
            {
                var legs = new SpreadLeg[0];
                spread.FillLegs(ref legs);
                text.AppendFormat(CultureInfo.InvariantCulture, "Overfill management: {0}\nRounding: {1}\n", spread.OverfillManagement, spread.RoundingMode);
                foreach (SpreadLeg leg in legs)
                {
                    text.AppendFormat(CultureInfo.InvariantCulture, "{0}: size {1}, {2}\n", leg.DisplayName, leg.Size, leg.Working ? "working" : "leaning");
                }
            }

            var aggregation = parameters as IAggregationModelParameters;
            if (aggregation != null)
            {
                var legs = new AggregationLeg[0];
                aggregation.BuyParameters.FillLegs(ref legs);
                text.AppendFormat(CultureInfo.InvariantCulture, "Buys: overfill management {0}\n", aggregation.BuyParameters.OverfillManagement);
                foreach (AggregationLeg leg in legs)
                {
                    text.AppendFormat(CultureInfo.InvariantCulture, "{0}: size {1}, market taking {2}%\n", leg.DisplayName, leg.Size, leg.MarketTakingTradingDistribution);
                }
            }

            _strategyLabel.Text = text.ToString();
        }

        private void disconnect()
        {
            if (_dialogConnection != null)
            {
                _dialogConnection.Dispose();
                _viewConnection.Dispose();
                _dialogConnection = null;
                _viewConnection = null;
            }
        }
    }
}
