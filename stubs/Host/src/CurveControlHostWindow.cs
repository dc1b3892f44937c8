// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// forward-curve window, which shows the curve control (part 036) and answers its events.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's window of a curve control: hands it the contracts of a data file (resolved, as
    /// the host resolves them), a settlement curve and a last curve with their points, and answers
    /// its events through its source interface: contracts the user adds are resolved from the same
    /// file, prices are formatted with their contract's tick size, the other requests are logged
    /// and listed under the control with their contracts.
    /// </summary>
    public sealed class CurveControlHostWindow : Form, ICurveControlAxEventSource
    {
        /// <summary>Identifier of the settlement curve.</summary>
        public const int SETTLEMENT_CURVE_ID = 1;

        /// <summary>Identifier of the last-price curve.</summary>
        public const int LAST_CURVE_ID = 2;

        private readonly string _componentName;
        private readonly ICurveControlAx _control;
        private readonly Dictionary<string, string[]> _rows = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Contract> _contracts = new List<Contract>();
        private readonly IDisposable _connection;
        private readonly ListBox _events = new ListBox { Dock = DockStyle.Bottom, Height = 90, IntegralHeight = false };

        /// <summary>
        /// Creates the window over a created curve control and feeds it the data file's contracts
        /// and curves.
        /// </summary>
        internal CurveControlHostWindow(string componentName, ICurveControlAx control, string dataFileName)
        {
            _componentName = componentName;
            _control = control;

            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            ClientSize = new Size(800, 500);
            var view = (Control)control;
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
            Controls.Add(_events);

            foreach (string line in File.ReadAllLines(dataFileName))
            {
                string[] fields = line.Split(',');
                if (line.StartsWith(";") || fields.Length < 8)
                {
                    continue;
                }
                _rows[fields[0].Trim()] = fields.Select(field => field.Trim()).ToArray();
                _contracts.Add(resolve(fields[0].Trim(), _contracts.Count + 1));
            }

            _connection = ConnectionPoint.Advise(control, this);
            Feed();
        }

        /// <summary>
        /// Hands the control the scale type (forward prices), the labels of its buttons, the
        /// contracts, the two curves and their points.
        /// </summary>
        public void Feed()
        {
            _control.ScaleType = CurveType.Forward;
            _control.SetButtonText(ButtonsState.Days, "D");
            _control.SetButtonText(ButtonsState.Months, "M");
            _control.SetButtonText(ButtonsState.Years, "Y");
            _control.Buttons = ButtonsState.Months;

            Contract[] contracts = _contracts.ToArray();
            _control.SetContracts(contracts, contracts.Length);

            Curve[] curves =
            {
                newCurve(SETTLEMENT_CURVE_ID, "Settlement", 0xFFFFB000),
                newCurve(LAST_CURVE_ID, "Last", 0xFF00C0FF),
            };
            _control.SetCurves(curves, curves.Length);

            var points = new List<CurvePoint>();
            foreach (Contract contract in contracts)
            {
                string[] row = _rows[contract.RawName];
                points.Add(newPoint(SETTLEMENT_CURVE_ID, contract.ContractId, parse(row[6])));
                points.Add(newPoint(LAST_CURVE_ID, contract.ContractId, parse(row[7])));
            }
            _control.SetCurvePoint(points.ToArray(), points.Count);
            Log.Info("[CurveControlHostWindow.Feed] '{0}': {1} contracts, {2} curves, {3} points.", _componentName, contracts.Length, curves.Length, points.Count);
        }

        #region ICurveControlAxEventSource

        /// <inheritdoc />
        public void ResolveMainSymbol(string symbol)
        {
            Log.Info("[CurveControlHostWindow.ResolveMainSymbol] '{0}': {1}.", _componentName, symbol);
        }

        /// <summary>
        /// Contracts the user added are resolved from the data file, or reported unknown.
        /// </summary>
        public void ContractAdded(Contract[] contracts, int cb)
        {
            foreach (Contract added in contracts.Take(cb))
            {
                Contract contract = _rows.ContainsKey(added.RawName) ? resolve(added.RawName, added.ContractId) : added;
                if (!_rows.ContainsKey(added.RawName))
                {
                    contract.Error = "Unknown contract";
                }
                _control.UpdateContract(new[] { contract });
            }
        }

        /// <inheritdoc />
        public void ContractDeleted(Contract[] contracts, int cb)
        {
            logContracts("ContractDeleted", contracts, cb);
        }

        /// <inheritdoc />
        public void ButtonsStateChanged(ButtonsState state)
        {
            show("ButtonsStateChanged", string.Format("was {0}, now {1}", state, _control.Buttons));
        }

        /// <inheritdoc />
        public void DisplayChart(Contract[] contracts, int cb)
        {
            logContracts("DisplayChart", contracts, cb);
        }

        /// <inheritdoc />
        public void AddToPortfolio(Contract[] contracts, int cb)
        {
            logContracts("AddToPortfolio", contracts, cb);
        }

        /// <inheritdoc />
        public void SaveAsPortfolio(Contract[] contracts, int cb)
        {
            logContracts("SaveAsPortfolio", contracts, cb);
        }

        /// <inheritdoc />
        public void PlaceOrder(Contract[] contracts, int cb)
        {
            logContracts("PlaceOrder", contracts, cb);
        }

        /// <inheritdoc />
        public void OpenPortfolio()
        {
            show("OpenPortfolio", string.Empty);
        }

        /// <summary>
        /// The label of a point: its contract's display name.
        /// </summary>
        public string UpdatePointLabel(int contractId, int curveId)
        {
            return _contracts.Where(contract => contract.ContractId == contractId).Select(contract => contract.DisplayName).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Prices in the decimals of their contract's tick size.
        /// </summary>
        public void FormatPrices(int contractId, double[] points, string[] labels, int cb)
        {
            Contract contract = _contracts.FirstOrDefault(candidate => candidate.ContractId == contractId);
            string format = "F" + (contract.TickSize > 0 ? Math.Max(0, (int)Math.Ceiling(-Math.Log10(contract.TickSize) - 1e-9)) : 2);
            for (int i = 0; i < cb && i < points.Length && i < labels.Length; i++)
            {
                labels[i] = points[i].ToString(format, CultureInfo.InvariantCulture);
            }
        }

        /// <inheritdoc />
        public void RemoveCurve(int curveId)
        {
            Log.Info("[CurveControlHostWindow.RemoveCurve] '{0}': curve {1}.", _componentName, curveId);
            _control.DeleteCurve(curveId);
        }

        /// <inheritdoc />
        public void StateChanged()
        {
            Log.Debug("[CurveControlHostWindow.StateChanged] '{0}'.", _componentName);
        }

        /// <inheritdoc />
        public void DefaultContractAction(Contract[] contracts, int cb)
        {
            logContracts("DefaultContractAction", contracts, cb);
        }

        #endregion

        /// <summary>
        /// The control is disconnected from the window's side.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _connection.Dispose();
            base.OnFormClosed(e);
        }

        private Contract resolve(string rawName, int contractId)
        {
            string[] row = _rows[rawName];
            return new Contract
            {
                ContractId = contractId,
                RawName = row[0],
                FullName = row[1],
                DisplayName = row[2],
                CommodityName = row[3],
                Expiration = DateTime.ParseExact(row[4], "yyyy-MM-dd", CultureInfo.InvariantCulture),
                TickSize = parse(row[5]),
                DisplayScale = ContractScale.TenMinusTwo,
                DisplayPrecision = 2,
            };
        }

        private static Curve newCurve(int curveId, string title, uint rgb)
        {
            return new Curve { CurveId = curveId, Title = title, DateTime = DateTime.Today, RGB = rgb, Width = 2, Kind = CurveKind.Current, IsLabelVisible = true, ChartType = ChartType.Line };
        }

        private static CurvePoint newPoint(int curveId, int contractId, double value)
        {
            return new CurvePoint { CurveId = curveId, ContractId = contractId, ValueOpen = value, ValueHigh = value, ValueLow = value, ValueLast = value };
        }

        private static double parse(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private void logContracts(string request, Contract[] contracts, int cb)
        {
            show(request, string.Join(", ", contracts.Take(cb).Select(contract => contract.RawName)));
        }

        /// <summary>
        /// Logs a request of the control and lists it, newest first, under the control.
        /// </summary>
        private void show(string request, string details)
        {
            Log.Info("[CurveControlHostWindow.{0}] '{1}': {2}.", request, _componentName, details);
            _events.Items.Insert(0, string.Format("{0}: {1}", request, details));
        }
    }
}
