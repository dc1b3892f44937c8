/*
 * Exposes the trade list control to a COM host. Each contract call is forwarded to the hosted
 * control, with property and trade types translated by SymbolGroupTSCOMTypesConverter.
 * Trade-interface requests from the hosted control go back out through the host stored by SetHost.
 * SetHost therefore has to run before the hosted control asks to launch a trade interface, because
 * that request is handed straight to the stored host.
 */
namespace QUAREVIA.Market.UI.SymbolGroupTS.COM
{
    using System;
    using System.Windows.Forms;
    using QUAREVIA.Market.UI.SymbolGroupTS.COMContract;
    using QUAREVIA.Market.UI.SymbolGroupTS.Controls;

    public partial class SymbolGroupTSAxControl 
        : UserControl
        , ISymbolGroupTSAxControl
        , ISymbolGroupTSProvider
    {
        private ISymbolGroupTSHost _host;

        public SymbolGroupTSAxControl()
        {
            InitializeComponent();
            // This runs after InitializeComponent because hostedControl only exists from then on.
            // The wrapper takes the hosted control's minimum size so it is not made smaller than
            // its content.
            MinimumSize = hostedControl.MinimumSize;
        }

        void ISymbolGroupTSAxControl.SetHost(ISymbolGroupTSHost host)
        {
            if (host == null)
                throw new ArgumentNullException("host");

            _host = host;
        }

        void ISymbolGroupTSAxControl.SetProperties(COMContract.SymbolGroupTSProperties i_Properties)
        {
            Controls.SymbolGroupTSProperties properties = SymbolGroupTSCOMTypesConverter.GetProperties(i_Properties);
            hostedControl.SetProperties(properties);
        }

        COMContract.SymbolGroupTSProperties ISymbolGroupTSAxControl.GetProperties()
        {
            return SymbolGroupTSCOMTypesConverter.GetCOMProperties(hostedControl.GetProperties());
        }

        void ISymbolGroupTSAxControl.GetMinFrameSize(out long width, out long height)
        {
            // The sizes are ints, widened to long for the COM signature.
            width = hostedControl.MinimumSize.Width;
            height = hostedControl.MinimumSize.Height;
        }

        void ISymbolGroupTSAxControl.ClearTrades()
        {
            hostedControl.ClearTrades();
        }

        void ISymbolGroupTSAxControl.AddTrades(COMContract.TradeInfo[] comTrades, int size)
        {
            Controls.TradeInfo[] trada = 
                SymbolGroupTSCOMTypesConverter.GetTrades(comTrades);
            hostedControl.AddTrades(trada);
        }
        
        long ISymbolGroupTSAxControl.GetTradesCount()
        {
            return hostedControl.GetTradesCount();
        }

        void ISymbolGroupTSAxControl.SetTimeZone(int offset)
        {
            // The offset is in minutes, so -300 becomes a TimeSpan of minus five hours.
            hostedControl.SetTimeZoneOffset(TimeSpan.FromMinutes(offset));
        }

        void ISymbolGroupTSProvider.LaunchTradeInterface(string symbolName)
        {
            _host.LaunchTradeInterface(symbolName);
        }
    }
}
