// Stand-in for the native host application (not part of this code and not rebuilt): the host's data
// provider behind ADODB, which answers the CDP requests of the client. The stand-in answers the
// enablement and system information requests from a data file, and the label list, current values
// and option chains from its label list and market data; values it was asked to notify follow the
// quotes as they move.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using ADODB;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The data provider the CDP client (017) opens by name: "Request Enablement group G bit B, ..."
    /// is answered with one row holding one flag per enablement, read from Config/CdpData.ini
    /// (section [Enablements], key "group G bit B", 1 or 0; a missing key is 0); the enablement
    /// "change_timestamp" is the time the file was last changed. "request sysinfo NAME ..." is
    /// answered with one row holding the integer of each name the section [SysInfo] holds; asked
    /// with "Notify", its ConsolidationState follows the host's cycles of sending the moved quotes.
    /// "request LabelList A, B, ..." is answered with one row per label of Config/Labels.csv and one
    /// column per attribute asked. "Request Current L1, L2:1, ... for 'SYMBOL' Scale:1 ..." is
    /// answered with one row holding one column per label asked, each the value of that label for
    /// the instrument of that symbol in the market data (options priced by the option engine), as
    /// text where its scale names a string format (Cdp, FormatBate, FormatFraction, FormatQss).
    /// "request InstrumentsGroup A, B, ... for commodity 'UNDERLYING' filter options ..." is answered
    /// with one row per option of that underlying the filter (option_type, series_months) keeps and
    /// one column per attribute, in the host's column order (see <see cref="InstrumentColumns"/>).
    /// "Request ExpressionData For 'STUDY.OUTPUT(SYMBOL)' Interval 'N Minutes' ... Range ..." is
    /// answered with the study output's values over the bars of the host's prices (see
    /// <see cref="answerExpressionData"/>).
    /// A request that says "Notify" gets each later change of its rows as the quotes move. Any other
    /// request, an unknown label, symbol or commodity ends in an error.
    /// </summary>
    public sealed partial class HostDataProvider : IDisposable
    {
        /// <summary>The name the CDP client opens its connection with.</summary>
        public const string PROVIDER_NAME = "QUAREVIAOleDBProvider.QUAREVIAOleDBProvider";

        private const string ENABLEMENTS_SECTION = "Enablements";
        private const string SYS_INFO_SECTION = "SysInfo";
        private const int NOT_SERVED_ERROR_CODE = 1;

        private static readonly Regex SysInfoRequest = new Regex(@"^\s*request\s+sysinfo\s+(.*)$", RegexOptions.IgnoreCase);
        private static readonly Regex EnablementRequest = new Regex(@"^\s*Request\s+Enablement\s", RegexOptions.IgnoreCase);
        private static readonly Regex EnablementId = new Regex(@"group\s+(\d+)\s+bit\s+(\d+)|change_timestamp", RegexOptions.IgnoreCase);
        private const string CHANGE_TIMESTAMP_ID = "change_timestamp";

        private static readonly Regex LabelListRequest = new Regex(@"^\s*request\s+LabelList\s+(.*)$", RegexOptions.IgnoreCase);
        private static readonly Regex CurrentRequest = new Regex(@"^\s*Request\s+Current\s+(.+?)\s+for\s+'([^']*)'(.*)$", RegexOptions.IgnoreCase);
        private static readonly Regex InstrumentsGroupRequest = new Regex(
            @"^\s*request\s+InstrumentsGroup\s+(.+?)\s+for\s+commodity\s+'([^']*)'\s+filter\s+options(.*)$", RegexOptions.IgnoreCase);
        private static readonly Regex OptionTypeFilter = new Regex(@"option_type\s+'([CP])'", RegexOptions.IgnoreCase);
        private static readonly Regex SeriesMonthsFilter = new Regex(@"series_months\s+(\d+)/(\d+)\s+(\d+)/(\d+)", RegexOptions.IgnoreCase);
        private static readonly Regex NotifyStatement = new Regex(@"\bnotify\b", RegexOptions.IgnoreCase);
        private static readonly Regex ContextGuidStatement = new Regex(@"\bcontextguid\s+'([^']*)'", RegexOptions.IgnoreCase);
        private static readonly string[] StringFormats = { "Cdp", "FormatBate", "FormatFraction", "FormatQss" };
        private static readonly string[] ScaleEnds = { "notify", "session", "noerrors", "contextguid" };
        private const string MONTH_CODES = "FGHJKMNQUVXZ";

        private const string CONSOLIDATION_STATE_ID = "ConsolidationState";
        private const int CONSOLIDATION_STATE_PREPARING = 0;
        private const int CONSOLIDATION_STATE_SENDING = 1;
        private const string LABELS_FILE_NAME = "Labels.csv";
        private const string OPTION_ENGINE_SECTION = "OptionEngine";

        /// <summary>
        /// The columns of an instrument group row in the host's order; AdditionalProperties adds the
        /// prefix, year, strike and long symbol of each option, around the month.
        /// </summary>
        public static readonly string[] InstrumentColumns =
        {
            "ExpirationDate", "Prefix", "OptionType", "Country", "Commodity", "Month", "Year", "Strike", "InvariantId",
            "CommodityInvariantId", "CommodityDescription", "ExchangeAbbr", "LongSymbol", "ShortSymbol", "ExchangeId",
            "OptionDaysToExp", "OptionUndSymbol", "InitialMargin", "MaintenanceMargin", "Currency", "IsAtTheMoney",
            "QuareviaLongSymbol", "DialectSymbol", "AtTheMoneyStrike"
        };

        private static readonly string[] AdditionalPropertiesColumns = { "Prefix", "Year", "Strike", "QuareviaLongSymbol" };

        private readonly IniFile _data;
        private readonly string _dataFileName;
        private readonly HostMarketData _marketData;
        private readonly HostOptionEngine _optionEngine;
        private readonly List<HostLabel> _labels;
        private readonly HostStudyDefinitions _studyDefinitions;
        private readonly List<LiveRows> _liveRows = new List<LiveRows>();
        private readonly List<LiveRows> _liveSysInfo = new List<LiveRows>();
        /// <summary>The host's consolidation state once the quotes moved, -1 before (the file's).</summary>
        private volatile int _consolidationState = -1;

        /// <summary>
        /// Registers the provider over the data of the file at <paramref name="dataFileName"/>, the
        /// label list beside it (Labels.csv) and the market data.
        /// </summary>
        public HostDataProvider(string dataFileName, HostMarketData marketData)
        {
            _dataFileName = dataFileName;
            _data = new IniFile(dataFileName);
            _marketData = QUAREVIAUtils.EnsureArgumentNotNull(marketData, "marketData");
            _optionEngine = new HostOptionEngine(
                double.Parse(_data.ReadValue(OPTION_ENGINE_SECTION, "Volatility", "0.2"), CultureInfo.InvariantCulture),
                double.Parse(_data.ReadValue(OPTION_ENGINE_SECTION, "InterestRate", "0"), CultureInfo.InvariantCulture));
            _labels = HostLabel.Read(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFileName)), LABELS_FILE_NAME));
            _studyDefinitions = new HostStudyDefinitions(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFileName)), STUDIES_FILE_NAME));
            Log.Info("[HostDataProvider.HostDataProvider] Label list loaded: {0} labels ({1}).", _labels.Count, string.Join(", ", _labels.Select(l => l.Id).ToArray()));
            _marketData.QuotesChanged += onQuotesChanged;
            ConnectionClass.RegisterProvider(PROVIDER_NAME, answer);
        }

        /// <summary>The host's option engine, which prices the options of the market data.</summary>
        public HostOptionEngine OptionEngine
        {
            get { return _optionEngine; }
        }

        /// <summary>
        /// The host's option pricing contexts: a request with "contextguid 'ID'" prices its options in
        /// the context of that holder (what-if values of its group); null: as the option engine does.
        /// </summary>
        public HostOptionPricingContexts PricingContexts { get; set; }

        /// <summary>
        /// Removes the provider.
        /// </summary>
        public void Dispose()
        {
            _marketData.QuotesChanged -= onQuotesChanged;
            ConnectionClass.RegisterProvider(PROVIDER_NAME, null);
        }

        private Error answer(string commandText, Recordset recordset)
        {
            Match sysInfo = SysInfoRequest.Match(commandText);
            if (sysInfo.Success)
            {
                return answerSysInfo(commandText, sysInfo.Groups[1].Value, recordset);
            }

            Match labelList = LabelListRequest.Match(commandText);
            if (labelList.Success)
            {
                return answerLabelList(labelList.Groups[1].Value, recordset);
            }

            Match current = CurrentRequest.Match(commandText);
            if (current.Success)
            {
                return answerCurrent(commandText, current.Groups[1].Value, current.Groups[2].Value, current.Groups[3].Value, recordset);
            }

            Match scale = ScaleInfoRequest.Match(commandText);
            Match tickSize = TickSizeInfoRequest.Match(commandText);
            if (scale.Success || tickSize.Success)
            {
                return scale.Success ? answerScaleInfo(commandText, scale.Groups[1].Value, scale.Groups[2].Value, scale.Groups[3].Value, recordset)
                    : answerTickSizeInfo(commandText, tickSize.Groups[1].Value, tickSize.Groups[2].Value, recordset);
            }

            Match expressionData = ExpressionDataRequest.Match(commandText);
            if (expressionData.Success)
            {
                return answerExpressionData(commandText, expressionData.Groups[1].Value,
                    int.Parse(expressionData.Groups[2].Value, CultureInfo.InvariantCulture), expressionData.Groups[3].Value, recordset);
            }

            Match group = InstrumentsGroupRequest.Match(commandText);
            if (group.Success)
            {
                return answerInstrumentsGroup(commandText, group.Groups[1].Value, group.Groups[2].Value, group.Groups[3].Value, recordset);
            }

            if (!EnablementRequest.IsMatch(commandText))
            {
                Log.Warn("[HostDataProvider.answer] Not served by the stand-in: '{0}'.", commandText);
                return new Error(string.Format("The request '{0}' is not served.", commandText), NOT_SERVED_ERROR_CODE);
            }

            var values = new List<object>();
            foreach (Match id in EnablementId.Matches(commandText))
            {
                if (!id.Groups[1].Success)
                {
                    recordset.Fields.Append(CHANGE_TIMESTAMP_ID);
                    values.Add(File.GetLastWriteTime(_dataFileName));
                    continue;
                }

                string key = string.Format(CultureInfo.InvariantCulture, "group {0} bit {1}", id.Groups[1].Value, id.Groups[2].Value);
                recordset.Fields.Append(key);
                values.Add(_data.ReadValue(ENABLEMENTS_SECTION, key, "0") == "1");
            }

            recordset.AddNew(values.ToArray());
            return null;
        }

        private Error answerSysInfo(string commandText, string names, Recordset recordset)
        {
            var known = new List<string>();
            foreach (string name in names.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (_data.ReadValue(SYS_INFO_SECTION, name, null) != null)
                {
                    recordset.Fields.Append(name);
                    known.Add(name);
                }
            }

            if (known.Count == 0)
            {
                Log.Warn("[HostDataProvider.answerSysInfo] Not served by the stand-in: '{0}'.", commandText);
                return new Error(string.Format("The request '{0}' is not served.", commandText), NOT_SERVED_ERROR_CODE);
            }

            Func<List<object[]>> rows = () => new List<object[]> { known.Select(sysInfoValue).ToArray() };
            recordset.AddNew(rows()[0]);
            if (NotifyStatement.IsMatch(names))
            {
                lock (_liveRows)
                {
                    _liveSysInfo.Add(new LiveRows(recordset, rows, rows()));
                }
            }
            return null;
        }

        /// <summary>
        /// The integer of the system information of that name: the file's, but the consolidation
        /// state is the host's own while it sends the moved quotes (see <see cref="onQuotesChanged"/>).
        /// </summary>
        private object sysInfoValue(string name)
        {
            int consolidationState = _consolidationState;
            if (consolidationState >= 0 && string.Equals(name, CONSOLIDATION_STATE_ID, StringComparison.OrdinalIgnoreCase))
            {
                return consolidationState;
            }
            return int.Parse(_data.ReadValue(SYS_INFO_SECTION, name, null), CultureInfo.InvariantCulture);
        }

        /// <summary>One row per label, one column per attribute asked (in the order asked).</summary>
        private Error answerLabelList(string attributeList, Recordset recordset)
        {
            string[] attributes = splitList(attributeList);
            foreach (string attribute in attributes)
            {
                recordset.Fields.Append(attribute);
            }

            foreach (HostLabel label in _labels)
            {
                recordset.AddNew(attributes.Select(label.GetAttribute).ToArray());
            }

            Log.Info("[HostDataProvider.answerLabelList] {0} labels with {1} attributes served.", _labels.Count, attributes.Length);
            return null;
        }

        /// <summary>One row with the value of each label asked for the instrument.</summary>
        private Error answerCurrent(string commandText, string labelList, string symbol, string statements, Recordset recordset)
        {
            HostInstrument instrument = _marketData.Find(symbol);
            if (instrument == null)
            {
                Log.Warn("[HostDataProvider.answerCurrent] Unknown symbol: '{0}'.", commandText);
                return new Error(string.Format("The symbol '{0}' is unknown.", symbol), NOT_SERVED_ERROR_CODE);
            }

            ICollection<int> textTags = getTextScaleTags(statements);
            Match contextGuid = ContextGuidStatement.Match(statements);
            Guid contextId = contextGuid.Success ? new Guid(contextGuid.Groups[1].Value) : Guid.Empty;
            var labels = new List<HostLabel>();
            var asText = new List<bool>();
            foreach (string item in splitList(labelList))
            {
                int colon = item.IndexOf(':');
                string id = colon < 0 ? item : item.Substring(0, colon);
                int tag = colon < 0 ? 0 : int.Parse(item.Substring(colon + 1), CultureInfo.InvariantCulture);
                HostLabel label = _labels.FirstOrDefault(l => string.Equals(l.Id, id.Trim(), StringComparison.OrdinalIgnoreCase));
                if (label == null)
                {
                    Log.Warn("[HostDataProvider.answerCurrent] Unknown label '{0}': '{1}'.", id, commandText);
                    return new Error(string.Format("The label '{0}' is unknown.", id), NOT_SERVED_ERROR_CODE);
                }

                recordset.Fields.Append(item);
                labels.Add(label);
                asText.Add(textTags.Contains(tag));
            }

            Func<List<object[]>> rows = () =>
            {
                var values = new object[labels.Count];
                HostOptionValues option = priceOption(instrument, contextId);
                for (int i = 0; i < labels.Count; i++)
                {
                    object value = labels[i].GetValue(instrument, option);
                    values[i] = asText[i] ? labels[i].Format(value, instrument) : value;
                }
                return new List<object[]> { values };
            };
            return fill(commandText, statements, rows, recordset);
        }

        /// <summary>One row per option of the underlying the filter keeps, one column per attribute.</summary>
        private Error answerInstrumentsGroup(string commandText, string attributeList, string commodity, string filter, Recordset recordset)
        {
            HostInstrument underlying = _marketData.Find(commodity);
            if (underlying == null || underlying.IsOption)
            {
                Log.Warn("[HostDataProvider.answerInstrumentsGroup] Unknown commodity: '{0}'.", commandText);
                return new Error(string.Format("The commodity '{0}' is unknown.", commodity), NOT_SERVED_ERROR_CODE);
            }

            var asked = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string attribute in splitList(attributeList))
            {
                if (string.Equals(attribute, "AdditionalProperties", StringComparison.OrdinalIgnoreCase))
                {
                    asked.UnionWith(AdditionalPropertiesColumns);
                }
                else
                {
                    asked.Add(attribute);
                }
            }

            string[] columns = InstrumentColumns.Where(asked.Contains).ToArray();
            foreach (string column in columns)
            {
                recordset.Fields.Append(column);
            }

            IEnumerable<HostInstrument> options = _marketData.GetOptions(underlying.Symbol);
            Match optionType = OptionTypeFilter.Match(filter);
            if (optionType.Success)
            {
                bool calls = optionType.Groups[1].Value.ToUpperInvariant() == "C";
                options = options.Where(o => o.IsCall == calls);
            }

            Match months = SeriesMonthsFilter.Match(filter);
            if (months.Success)
            {
                int first = monthNumber(months.Groups[2].Value, months.Groups[1].Value);
                int last = monthNumber(months.Groups[4].Value, months.Groups[3].Value);
                options = options.Where(o => monthNumber(o.Expiry) >= first && monthNumber(o.Expiry) <= last);
            }

            List<HostInstrument> kept = options.ToList();
            Func<List<object[]>> rows = () =>
            {
                double atTheMoney = kept.Select(o => o.Strike).OrderBy(strike => Math.Abs(strike - underlying.Last)).FirstOrDefault();
                return kept.Select(o => columns.Select(c => instrumentValue(c, o, underlying, atTheMoney)).ToArray()).ToList();
            };
            return fill(commandText, filter, rows, recordset);
        }

        /// <summary>
        /// Adds the rows to the recordset; a request that says "Notify" keeps them up to date.
        /// </summary>
        private Error fill(string commandText, string statements, Func<List<object[]>> rows, Recordset recordset)
        {
            List<object[]> first = rows();
            foreach (object[] row in first)
            {
                recordset.AddNew(row);
            }

            if (NotifyStatement.IsMatch(statements))
            {
                lock (_liveRows)
                {
                    _liveRows.Add(new LiveRows(recordset, rows, first));
                }
            }

            Log.Debug("[HostDataProvider.fill] {0} rows: '{1}'.", first.Count, commandText);
            return null;
        }

        /// <summary>
        /// Sends the moved quotes as one cycle: the consolidation state goes to sending, each open
        /// recordset that asked for updates gets the rows that changed, and the state goes back to
        /// preparing, which tells the client that the cycle's data is complete.
        /// </summary>
        private void onQuotesChanged(object sender, HostQuotesChangedEventArgs e)
        {
            _consolidationState = CONSOLIDATION_STATE_SENDING;
            update(_liveSysInfo);
            update(_liveRows);
            _consolidationState = CONSOLIDATION_STATE_PREPARING;
            update(_liveSysInfo);
        }

        private void update(List<LiveRows> liveRows)
        {
            LiveRows[] live;
            lock (_liveRows)
            {
                live = liveRows.ToArray();
            }

            foreach (LiveRows rows in live)
            {
                try
                {
                    if (!rows.Update())
                    {
                        lock (_liveRows)
                        {
                            liveRows.Remove(rows);
                        }
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "[HostDataProvider.update] The rows of a request could not be updated.");
                }
            }
        }

        private HostOptionValues priceOption(HostInstrument instrument, Guid contextId)
        {
            HostInstrument underlying = instrument.IsOption ? _marketData.Find(instrument.Underlying) : null;
            HostOptionPricingContexts pricingContexts = PricingContexts;
            if (underlying != null && pricingContexts != null)
            {
                return pricingContexts.Price(contextId, instrument, underlying, DateTime.Today);
            }
            return underlying == null ? null : _optionEngine.Price(instrument, underlying, DateTime.Today);
        }

        private static object instrumentValue(string column, HostInstrument option, HostInstrument underlying, double atTheMoneyStrike)
        {
            switch (column)
            {
                case "ExpirationDate":
                    return option.Expiry;
                case "Prefix":
                case "OptionType":
                    return option.IsCall ? "C" : "P";
                case "Commodity":
                case "OptionUndSymbol":
                    return underlying.Symbol;
                case "Month":
                    return MONTH_CODES[option.Expiry.Month - 1].ToString();
                case "Year":
                    return option.Expiry.Year.ToString(CultureInfo.InvariantCulture);
                case "Strike":
                    return option.Strike == Math.Floor(option.Strike) ? (object)(int)option.Strike : option.Strike;
                case "CommodityDescription":
                    return underlying.Description;
                case "ExchangeAbbr":
                    return option.Exchange;
                case "LongSymbol":
                case "ShortSymbol":
                case "QuareviaLongSymbol":
                case "DialectSymbol":
                    return option.Symbol;
                case "OptionDaysToExp":
                    return Math.Max(0, (int)(option.Expiry.Date - DateTime.Today).TotalDays);
                case "IsAtTheMoney":
                case "AtTheMoneyStrike":
                    return option.Strike == atTheMoneyStrike;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The tags of the scale definitions ("Scale:N ..." or, with no tag, "Scale ...") that name a
        /// string format; tag 0 is the scale of the labels written without a tag.
        /// </summary>
        private static ICollection<int> getTextScaleTags(string statements)
        {
            var tags = new HashSet<int>();
            int? tag = null;
            foreach (string word in statements.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (word.StartsWith("Scale", StringComparison.OrdinalIgnoreCase))
                {
                    tag = word.Length > 6 && word[5] == ':' ? int.Parse(word.Substring(6), CultureInfo.InvariantCulture) : 0;
                }
                else if (ScaleEnds.Any(end => string.Equals(word, end, StringComparison.OrdinalIgnoreCase)))
                {
                    tag = null;
                }
                else if (tag.HasValue && StringFormats.Any(format => string.Equals(word, format, StringComparison.OrdinalIgnoreCase)))
                {
                    tags.Add(tag.Value);
                }
            }
            return tags;
        }

        private static string[] splitList(string list)
        {
            return list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(item => item.Trim())
                .Where(item => item.Length > 0).ToArray();
        }

        private static int monthNumber(string year, string month)
        {
            return int.Parse(year, CultureInfo.InvariantCulture) * 12 + int.Parse(month, CultureInfo.InvariantCulture);
        }

        private static int monthNumber(DateTime date)
        {
            return date.Year * 12 + date.Month;
        }

        /// <summary>The rows of a request that asked for updates, and the recordset that holds them.</summary>
        private sealed class LiveRows
        {
            private readonly Recordset _recordset;
            private readonly Func<List<object[]>> _rows;
            private List<object[]> _last;
            private bool _wasOpen;

            public LiveRows(Recordset recordset, Func<List<object[]>> rows, List<object[]> first)
            {
                _recordset = recordset;
                _rows = rows;
                _last = first;
            }

            /// <summary>Gives the recordset the rows that changed; false once it is closed.</summary>
            public bool Update()
            {
                if (_recordset.State != ObjectStateEnum.adStateOpen)
                {
                    // Not open yet while its request is being answered.
                    return !_wasOpen;
                }

                _wasOpen = true;
                List<object[]> rows = _rows();
                for (int i = 0; i < rows.Count && i < _last.Count; i++)
                {
                    if (!rows[i].SequenceEqual(_last[i]) && !_recordset.UpdateRow(i, rows[i]))
                    {
                        return false;
                    }
                }
                _last = rows;
                return true;
            }
        }
    }
}