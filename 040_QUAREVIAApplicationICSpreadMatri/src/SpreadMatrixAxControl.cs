using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Market.UI.Widget.SpreadMatrix;
using SpreadMatrixLib;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    /// <summary>
    /// The spread matrix window's .NET side, which the host's native spread matrix controller creates
    /// and drives: the controller hands itself over through <see cref="InitializeFactory"/>, which
    /// serves the data consumers, the resolver and the launcher, then names the spread expression
    /// to show through <see cref="ShowSpreadExpression"/>. The resolved model is shown in the
    /// spread matrix control (133), whose orders go to the controller through the model's routing.
    /// </summary>
    [ComVisible(true)]
    public sealed class SpreadMatrixAxControl : UserControl, ITradingWindowAx,
        IReceiver<IOrderGraphics>, IReceiver<IOrdPosTrkAdapter>, IReceiver<IOrdPosTrkUtility>,
        IReceiver<ITradingStateProviderFactory>, IReceiver<ITradingEnablementsProvider>
    {
        private readonly ICDataConsumersFactory _factory = new ICDataConsumersFactory();
        private readonly SpreadResolver _resolver;
        private readonly DialogAndViewLauncher _launcher;
        private ITradingContextManager _tradingContextManager;
        private IOrderGraphics _orderGraphics;
        private IOrdPosTrkAdapter _ordPosTrkAdapter;
        private IOrdPosTrkUtility _ordPosTrkUtility;
        private ITradingStateProviderFactory _tradingStateProviderFactory;
        private SpreadMatrixControl _spreadMatrix;
        private ISpreadMatrixModel _model;

        /// <summary>
        /// Creates the consumers' factory and the objects that wait for the controller.
        /// </summary>
        public SpreadMatrixAxControl()
        {
            CreateControl();
            _resolver = new SpreadResolver(_factory, this);
            _launcher = new DialogAndViewLauncher(_factory);
            _factory.RegisterReceiver<IOrderGraphics>(this);
            _factory.RegisterReceiver<IOrdPosTrkAdapter>(this);
            _factory.RegisterReceiver<IOrdPosTrkUtility>(this);
            _factory.RegisterReceiver<ITradingStateProviderFactory>(this);
            _factory.RegisterReceiver<ITradingEnablementsProvider>(this);
        }

        /// <summary>The spread matrix control, once the controller is handed over.</summary>
        public SpreadMatrixControl SpreadMatrix
        {
            get { return _spreadMatrix; }
        }

        /// <summary>The model of the last resolved expression, or null.</summary>
        public ISpreadMatrixModel Model
        {
            get { return _model; }
        }

        /// <inheritdoc />
        public void SetTradingContextManager(ITradingContextManagerAx tradingContextManagerAx)
        {
            _tradingContextManager = (ITradingContextManager)tradingContextManagerAx;
        }

        /// <summary>
        /// Takes the host's controller: its providers are served to the waiting consumers, and the
        /// spread matrix control is created over the trading services.
        /// </summary>
        public void InitializeFactory(ISpreadMatrixController controller)
        {
            _factory.InitializeFactory(controller);
            _spreadMatrix = new SpreadMatrixControl(SpreadMatrixViewType.Table, _launcher, null, _orderGraphics,
                _ordPosTrkAdapter == null ? null : _ordPosTrkAdapter.AccountProvider, _ordPosTrkUtility,
                _tradingStateProviderFactory.Create(_tradingContextManager)) { Dock = DockStyle.Fill };
            Controls.Add(_spreadMatrix);
        }

        /// <summary>
        /// Resolves the spread expression (a contract, a commodity or a spread formula) and shows
        /// its model once its contracts are known.
        /// </summary>
        public void ShowSpreadExpression(string expression)
        {
            QUAREVIAUtils.Verify(_spreadMatrix != null, "The controller is not initialized.");
            ((ISpreadResolver)_resolver).Resolve(expression, onResolved);
        }

        /// <summary>
        /// The host's trading mode button: switches the matrix's trading mode (its trading toolbar
        /// and the cells' order buttons) on or off.
        /// </summary>
        public void SwitchTradingMode()
        {
            ((ISpreadMatrix)_spreadMatrix).SwitchTradingMode();
        }

        protected override void Dispose(bool disposing)
        {
            // The control's views let go of the model's quotes before the model and the
            // consumers of the controller are released.
            base.Dispose(disposing);
            if (disposing && _spreadMatrix != null)
            {
                if (_model != null)
                {
                    _model.Dispose();
                }

                _resolver.Dispose();
                _factory.ReleaseFactory();
            }
        }

        void IReceiver<IOrderGraphics>.InjectObject(IOrderGraphics obj)
        {
            _orderGraphics = obj;
        }

        void IReceiver<IOrdPosTrkAdapter>.InjectObject(IOrdPosTrkAdapter obj)
        {
            _ordPosTrkAdapter = obj;
        }

        void IReceiver<IOrdPosTrkUtility>.InjectObject(IOrdPosTrkUtility obj)
        {
            _ordPosTrkUtility = obj;
        }

        void IReceiver<ITradingStateProviderFactory>.InjectObject(ITradingStateProviderFactory obj)
        {
            _tradingStateProviderFactory = obj;
        }

        /// <summary>The host's enablements are known once its controller is here: they are checked from now on.</summary>
        void IReceiver<ITradingEnablementsProvider>.InjectObject(ITradingEnablementsProvider obj)
        {
            obj.IsEnablementsVerificationSuppressed = false;
        }

        /// <summary>
        /// A null model only tells that the legs are resolved; the model that follows replaces the
        /// shown one.
        /// </summary>
        private void onResolved(object sender, ResolveSpreadExpressionEventArgs e)
        {
            if (e.Exception != null)
            {
                Log.Warn("[SpreadMatrixAxControl] The expression is not resolved: {0}", e.Exception.Message);
                return;
            }

            if (e.Model == null)
            {
                return;
            }

            ISpreadMatrixModel previous = _model;
            _model = e.Model;
            _spreadMatrix.ShowModel(_model);
            if (previous != null)
            {
                previous.Dispose();
            }
        }
    }
}
