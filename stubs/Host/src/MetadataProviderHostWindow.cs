// Stand-in for the native host application (not part of this code and not rebuilt): a host window
// that asks the instrument metadata provider (038), which has no window of its own.

using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's window over the metadata provider: it shows whether the provider is connected to
    /// the IMS, the exchanges, and the futures of the symbol prefix typed in it, each with how the
    /// provider answered (from the IMS, or at once from its cache). The instruments shown stay
    /// requested until the next prefix is asked for.
    /// </summary>
    public sealed class MetadataProviderHostWindow : Form
    {
        private readonly string _componentName;
        private readonly MetadataProviderHostSide _hostSide;
        private readonly Label _connectionLabel;
        private readonly ListView _exchangesView;
        private readonly TextBox _prefixBox;
        private readonly ListView _instrumentsView;
        private readonly Label _statusLabel;
        private HostMetadataRequest _shownInstruments;

        /// <summary>
        /// Creates the window over a created provider, which it starts.
        /// </summary>
        internal MetadataProviderHostWindow(string componentName, object provider)
        {
            _componentName = componentName;

            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            ClientSize = new Size(560, 420);
            _connectionLabel = new Label { Location = new Point(12, 12), Size = new Size(536, 20) };
            var exchangesButton = new Button { Text = "Exchanges", Location = new Point(12, 40), Size = new Size(100, 26) };
            exchangesButton.Click += (sender, e) => AskExchanges();
            _exchangesView = createView(new Point(12, 72), new Size(536, 90), "Id", 50, "Exchange", 200, "Types", 120);
            var prefixLabel = new Label { Text = "Prefix:", Location = new Point(12, 178), Size = new Size(50, 20) };
            _prefixBox = new TextBox { Location = new Point(64, 175), Size = new Size(80, 22) };
            var instrumentsButton = new Button { Text = "Instruments", Location = new Point(152, 173), Size = new Size(100, 26) };
            instrumentsButton.Click += (sender, e) => AskInstruments(_prefixBox.Text);
            AcceptButton = instrumentsButton;
            _instrumentsView = createView(new Point(12, 206), new Size(536, 150), "Symbol", 110, "Description", 220, "Tick", 60, "Expiration", 100);
            _statusLabel = new Label { Location = new Point(12, 364), Size = new Size(536, 44) };
            Controls.AddRange(new Control[] { _connectionLabel, exchangesButton, _exchangesView, prefixLabel, _prefixBox, instrumentsButton, _instrumentsView, _statusLabel });

            _hostSide = new MetadataProviderHostSide(provider);
            _hostSide.ConnectionStatusChanged += (sender, e) => onProviderThread(showConnection);
            showConnection();
        }

        /// <summary>The exchanges shown, one line each.</summary>
        public string[] Exchanges
        {
            get { return linesOf(_exchangesView); }
        }

        /// <summary>The instruments shown, one line each.</summary>
        public string[] Instruments
        {
            get { return linesOf(_instrumentsView); }
        }

        /// <summary>How the last answer came.</summary>
        public string Status
        {
            get { return _statusLabel.Text; }
        }

        /// <summary>Whether the provider is connected, as the window shows it.</summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Asks the provider for the exchanges; they are shown when it answers.
        /// </summary>
        public void AskExchanges()
        {
            _statusLabel.Text = "Asking for the exchanges...";
            HostMetadataRequest request = _hostSide.GetExchangeList();
            whenReady(request, () =>
            {
                _exchangesView.Items.Clear();
                if (request.Error == null)
                {
                    foreach (object exchange in request.GetData())
                    {
                        _exchangesView.Items.Add(new ListViewItem(new[]
                        {
                            MetadataProviderHostSide.Field(exchange, "id").ToString(),
                            (string)MetadataProviderHostSide.Field(exchange, "name"),
                            typesOf((int)MetadataProviderHostSide.Field(exchange, "TypeMask")),
                        }));
                    }
                }

                showAnswer(request, _exchangesView.Items.Count + " exchanges");
                request.Dispose();
            });
        }

        /// <summary>
        /// Asks the provider for the futures of <paramref name="prefix"/>; they are shown when it
        /// answers, and the instruments shown before are no longer requested.
        /// </summary>
        public void AskInstruments(string prefix)
        {
            _statusLabel.Text = string.Format("Asking for the instruments of '{0}'...", prefix);
            HostMetadataRequest request = _hostSide.GetInstrumentsByPrefix(prefix.Trim(), null);
            whenReady(request, () =>
            {
                if (_shownInstruments != null)
                {
                    _shownInstruments.Dispose();
                }

                _instrumentsView.Items.Clear();
                string error = request.Error;
                if (string.IsNullOrEmpty(error))
                {
                    foreach (object instrument in request.GetData())
                    {
                        _instrumentsView.Items.Add(new ListViewItem(new[]
                        {
                            (string)MetadataProviderHostSide.Field(instrument, "QuareviaFullName"),
                            (string)MetadataProviderHostSide.Field(instrument, "Description"),
                            ((double)MetadataProviderHostSide.Field(instrument, "TickSize")).ToString(CultureInfo.InvariantCulture),
                            ((DateTime)MetadataProviderHostSide.Field(instrument, "ExpirationDateTime")).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                        }));
                    }

                    _shownInstruments = request;
                }
                else
                {
                    _shownInstruments = null;
                    request.Dispose();
                }

                showAnswer(request, string.Format("{0} instruments of '{1}'{2}", _instrumentsView.Items.Count, prefix,
                    string.IsNullOrEmpty(error) ? string.Empty : " (" + error + ")"));
            });
        }

        /// <summary>
        /// Ends the requests and shuts the provider down.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_shownInstruments != null)
            {
                _shownInstruments.Dispose();
                _shownInstruments = null;
            }

            _hostSide.Dispose();
            base.OnFormClosed(e);
        }

        private void showConnection()
        {
            IsConnected = _hostSide.IsConnected;
            _connectionLabel.Text = IsConnected ? "Connected to the IMS." : "Not connected to the IMS.";
        }

        private void showAnswer(HostMetadataRequest request, string answer)
        {
            TimeSpan answerTime = request.AnswerTime;
            _statusLabel.Text = answerTime == TimeSpan.Zero
                ? answer + ", answered at once from the provider's cache."
                : string.Format("{0}, answered by the IMS in {1:0} ms.", answer, answerTime.TotalMilliseconds);
            Log.Info("[MetadataProviderHostWindow] {0}: {1}", _componentName, _statusLabel.Text);
        }

        /// <summary>
        /// Runs <paramref name="show"/> once on the window's thread when the request is answered.
        /// </summary>
        private void whenReady(HostMetadataRequest request, Action show)
        {
            int shown = 0;
            EventHandler ready = (sender, e) => onProviderThread(() =>
            {
                if (Interlocked.Exchange(ref shown, 1) == 0)
                {
                    show();
                }
            });
            request.Ready += ready;
            if (request.IsReady)
            {
                ready(request, EventArgs.Empty);
            }
        }

        private void onProviderThread(Action action)
        {
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(action);
            }
            else if (!IsDisposed)
            {
                action();
            }
        }

        private static string typesOf(int typeMask)
        {
            return Enum.GetValues(typeof(Metadata.Domain.Metadata.Instrument.Enums.CSpecTypeEnum)).Cast<Enum>()
                .Where(type => Convert.ToInt32(type) != 0 && (typeMask & Convert.ToInt32(type)) == Convert.ToInt32(type))
                .Select(type => type.ToString())
                .DefaultIfEmpty(string.Empty)
                .Aggregate((left, right) => left + ", " + right);
        }

        private static ListView createView(Point location, Size size, params object[] columns)
        {
            var view = new ListView { Location = location, Size = size, View = View.Details, FullRowSelect = true };
            for (int i = 0; i < columns.Length; i += 2)
            {
                view.Columns.Add((string)columns[i], (int)columns[i + 1]);
            }

            return view;
        }

        private static string[] linesOf(ListView view)
        {
            return view.Items.Cast<ListViewItem>()
                .Select(item => string.Join(" ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(subItem => subItem.Text)))
                .ToArray();
        }
    }
}
