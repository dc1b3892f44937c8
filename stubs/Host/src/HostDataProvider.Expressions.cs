// Stand-in for the native host application (not part of this code and not rebuilt): its data
// provider's answer to the values of study outputs over bars ("Request ExpressionData"), computed
// from the bars of the prices its market data has moved through (Config/MarketData.csv) and the
// study definitions of Config/Studies.csv.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using ADODB;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.HostStandIn
{
    public sealed partial class HostDataProvider
    {
        private const string STUDIES_FILE_NAME = "Studies.csv";
        private const string PERIOD_PARAMETER = "Period";
        private const string PRICE_PARAMETER = "Price";

        private static readonly Regex ExpressionDataRequest = new Regex(
            @"^\s*Request\s+ExpressionData\s+For\s+(.+?)\s+Interval\s+'(\d+)\s+Minutes[^']*'(.*)$", RegexOptions.IgnoreCase);
        private static readonly Regex QuotedExpression = new Regex(@"'([^']*)'");
        private static readonly Regex RangeStatement = new Regex(@"\bRange\s+(current|-?\d+)\s*,\s*-(\d+)", RegexOptions.IgnoreCase);
        /// <summary>A study output on a symbol as the host's curves name it: "MA.MA(EPZ26)".</summary>
        private static readonly Regex StudyExpression = new Regex(@"^\s*(\w+)\.(\w+)\((.+)\)\s*$");

        /// <summary>
        /// Rows of the bars of the interval asked ("Range current, -N": the last N bars; "Range -K, -N":
        /// the N bars ending K bars back), oldest first: the bar's start in line time, then the value of
        /// each expression at that bar. An expression is a study output on a symbol of the market data:
        /// an output named Open, High, Low or Close is that price of the bar; the output of a study with
        /// the parameters Period and Price is the average of that price over the last Period bars (over
        /// those there are while the host has seen fewer). The host's bars begin when it starts; the
        /// parameters are the study's defaults in Config/Studies.csv.
        /// </summary>
        private Error answerExpressionData(string commandText, string expressionList, int minutes, string statements, Recordset recordset)
        {
            var expressions = new List<Func<IList<HostBar>, int, double?>>();
            HostInstrument instrument = null;
            foreach (Match quoted in QuotedExpression.Matches(expressionList))
            {
                HostInstrument expressionInstrument;
                Func<IList<HostBar>, int, double?> value = studyOutput(quoted.Groups[1].Value, out expressionInstrument);
                if (value == null || (instrument != null && instrument != expressionInstrument))
                {
                    Log.Warn("[HostDataProvider.answerExpressionData] Not served by the stand-in: '{0}'.", commandText);
                    return new Error(string.Format("The expression '{0}' is not served.", quoted.Groups[1].Value), NOT_SERVED_ERROR_CODE);
                }

                instrument = expressionInstrument;
                expressions.Add(value);
            }

            Match range = RangeStatement.Match(statements);
            int back = !range.Success || range.Groups[1].Value.Equals("current", StringComparison.OrdinalIgnoreCase)
                ? 0 : -int.Parse(range.Groups[1].Value, CultureInfo.InvariantCulture);
            int count = range.Success ? int.Parse(range.Groups[2].Value, CultureInfo.InvariantCulture) : 1;

            recordset.Fields.Append("Timestamp");
            foreach (Match quoted in QuotedExpression.Matches(expressionList))
            {
                recordset.Fields.Append(quoted.Groups[1].Value);
            }

            Func<List<object[]>> rows = () =>
            {
                IList<HostBar> bars = _marketData.GetBars(instrument, minutes);
                int last = bars.Count - 1 - back;
                var result = new List<object[]>();
                for (int index = Math.Max(0, last - count + 1); index <= last; index++)
                {
                    var row = new List<object> { TimeConverter.ConvertUtcToLineTime(bars[index].StartUtc) };
                    row.AddRange(expressions.Select(expression => (object)expression(bars, index)));
                    result.Add(row.ToArray());
                }
                return result;
            };
            return fill(commandText, statements, rows, recordset);
        }

        /// <summary>
        /// The value of a study output at a bar, or null for an expression the stand-in does not
        /// compute; <paramref name="instrument"/> is the instrument of its symbol.
        /// </summary>
        private Func<IList<HostBar>, int, double?> studyOutput(string expression, out HostInstrument instrument)
        {
            Match study = StudyExpression.Match(expression);
            HostStudyDefinition definition = study.Success ? _studyDefinitions.Find(study.Groups[1].Value) : null;
            instrument = study.Success ? _marketData.Find(study.Groups[3].Value) : null;
            if (definition == null || instrument == null || !definition.Outputs.Contains(study.Groups[2].Value))
            {
                return null;
            }

            Func<HostBar, double> barPrice = price(study.Groups[2].Value);
            if (barPrice != null)
            {
                return (bars, index) => barPrice(bars[index]);
            }

            HostParameter period = definition.Parameters.FirstOrDefault(p => p.Name == PERIOD_PARAMETER);
            HostParameter priceParameter = definition.Parameters.FirstOrDefault(p => p.Name == PRICE_PARAMETER);
            Func<HostBar, double> averaged = priceParameter == null ? null : price(priceParameter.ValueAsString);
            int length;
            if (period == null || averaged == null || !int.TryParse(period.ValueAsString, NumberStyles.Integer, CultureInfo.InvariantCulture, out length) || length <= 0)
            {
                return null;
            }

            return (bars, index) => Enumerable.Range(0, index + 1).Skip(Math.Max(0, index + 1 - length)).Average(i => averaged(bars[i]));
        }

        /// <summary>The price of a bar of that name (Open, High, Low, Close), else null.</summary>
        private static Func<HostBar, double> price(string name)
        {
            switch (name)
            {
                case "Open": return bar => bar.Open;
                case "High": return bar => bar.High;
                case "Low": return bar => bar.Low;
                case "Close": return bar => bar.Close;
                default: return null;
            }
        }

        /// <summary>
        /// The instrument of a symbol of the market data or of the symbol of a study output on it.
        /// </summary>
        private HostInstrument findExpressionInstrument(string expression)
        {
            Match study = StudyExpression.Match(expression);
            return _marketData.Find(expression) ?? (study.Success ? _marketData.Find(study.Groups[3].Value) : null);
        }
    }
}
