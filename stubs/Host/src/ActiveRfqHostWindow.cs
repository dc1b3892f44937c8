// Stand-in for the native host application (not part of this code and not rebuilt): the host's active
// RFQ view, which shows the active RFQ list (part 101) with the RFQs the host receives
// (Config/Rfqs.csv) and answers its Respond buttons.

using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.UI.ActiveRfq;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's view of the active RFQs: creates the list's columns, sets its time zone to the
    /// host's display offset, fills its table from the RFQ file (each RFQ expires its lifetime after
    /// the host received it, that is after the window was created) and shows the respond to the RFQ
    /// whose Respond button was hit, with the host's market for its symbol.
    /// </summary>
    public sealed class ActiveRfqHostWindow : Form
    {
        private readonly string _componentName;
        private readonly ActiveRfqListControl _list;
        private readonly HostMarketData _marketData;
        private readonly Label _respondLabel;

        /// <summary>
        /// Creates the view over a created list and fills it from <paramref name="rfqFileName"/>
        /// (lines <c>Symbol,Size,Side,LifetimeSeconds</c>, side Bid, Ask or Cross; ';' starts a comment).
        /// </summary>
        internal ActiveRfqHostWindow(string componentName, ActiveRfqListControl list, string rfqFileName, HostMarketData marketData, TimeSpan timeZoneOffset)
        {
            _componentName = componentName;
            _list = list;
            _marketData = marketData;

            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            ClientSize = new Size(Math.Max(480, list.MinimumSize.Width), 260);
            _respondLabel = new Label { Dock = DockStyle.Bottom, Height = 40, BorderStyle = BorderStyle.FixedSingle, Padding = new Padding(4) };
            _list.Dock = DockStyle.Fill;
            Controls.AddRange(new Control[] { _list, _respondLabel });

            _list.CreateColumns(ActiveRfqListControl.Column.Size, ActiveRfqListControl.Column.Symbol, ActiveRfqListControl.Column.Expiration,
                ActiveRfqListControl.Column.TimeLeft, ActiveRfqListControl.Column.Action);
            _list.SetTimeZone(TimeZoneInfo.CreateCustomTimeZone("quareviaTimeZone", timeZoneOffset, string.Empty, string.Empty));
            _list.RespondButtonHit += respondButtonHit;
            _list.CurrentRowChanged += currentRowChanged;
            readRfqs(rfqFileName);
        }

        /// <summary>The respond the view shows, empty before a Respond button was hit.</summary>
        public string Respond
        {
            get { return _respondLabel.Text; }
        }

        /// <summary>
        /// The list's events are disconnected.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _list.RespondButtonHit -= respondButtonHit;
            _list.CurrentRowChanged -= currentRowChanged;
            base.OnFormClosed(e);
        }

        private void readRfqs(string fileName)
        {
            DateTime received = DateTime.UtcNow;
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith(";", StringComparison.Ordinal))
                {
                    continue;
                }

                string[] f = line.Split(',');
                var side = (RfqSide)Enum.Parse(typeof(RfqSide), f[2].Trim(), true);
                DateTime expiration = received.AddSeconds(double.Parse(f[3].Trim(), CultureInfo.InvariantCulture));
                _list.Data.Rows.Add(null, f[1].Trim(), f[0].Trim(), expiration, (int)side);
            }

            Log.Info("[ActiveRfqHostWindow.readRfqs] '{0}': {1} RFQs from '{2}'.", _componentName, _list.Data.Rows.Count, fileName);
        }

        private void respondButtonHit(RfqDataSet.RfqListRow row)
        {
            string symbol = (string)row["Symbol"];
            HostInstrument instrument = _marketData.Find(symbol);
            string market = instrument == null ? "no market" : string.Format(CultureInfo.InvariantCulture, "market {0} / {1}", instrument.Bid, instrument.Ask);
            _respondLabel.Text = string.Format(CultureInfo.InvariantCulture, "Respond to RFQ {0}: {1} {2} ({3}), {4}",
                row.Id, row["DisplaySize"], symbol, (RfqSide)row.Side, market);
            Log.Info("[ActiveRfqHostWindow.respondButtonHit] '{0}': {1}", _componentName, _respondLabel.Text);
        }

        private void currentRowChanged(RfqDataSet.RfqListRow row)
        {
            Log.Debug("[ActiveRfqHostWindow.currentRowChanged] '{0}': RFQ {1} ({2}) has the focus.", _componentName, row.Id, row["Symbol"]);
        }
    }
}
