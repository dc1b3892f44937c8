/*
 * Builds a market profile for one trading day from bar lows and highs, and draws it on the chart.
 * Initialize reads the tick size and colours and returns the window length. Calculate runs on the
 * live bar, or when a new day begins, and calls calculateProfile. That method walks back to the
 * day's first bar, counts per session how many bars touched each tick-sized price row, and picks a
 * point of control. Calculate then draws each row as per-session boxes plus a POC line, and keeps
 * a State across calls so it can spot a new live bar and request a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using QUAREVIA.Operators;
using QUAREVIA.Operators.Primitives;

namespace SampleMPVA
{
    /// <summary>
    /// The six @ placeholders arrive as i_inputs[0..5] in Calculate, while the named colour
    /// arguments are the keys Initialize reads from i_params.
    /// </summary>
    [QUAREVIAOperator("SampleMPVA(@, @, @, @, @, @, color0, color1, color2, pocColor)", FillInvalids = false)]
    public class SampleMPVA : IOperator
    {
        /// <summary>
        /// Window length: Calculate reads each input's latest value at index _stepCount - 1 and
        /// uses it to shift drawing positions.
        /// </summary>
        private const int _stepCount = 2000;

        /// <summary>
        /// Origin for the time input, which arrives as a minute count added to this date to form
        /// CurrentBarTime.
        /// </summary>
        private static readonly DateTime _year1900 = new DateTime(1900, 1, 1);
        /// <summary>
        /// Height of one price row; calculateProfile divides price ranges by it, so Initialize
        /// rejects zero.
        /// </summary>
        private double _tickSize = 1;
        /// <summary>
        /// Session colours, cycled by session index; Initialize overwrites these defaults.
        /// </summary>
        private readonly List<Color> _colors = new List<Color>
        {
            Color.Olive,
            Color.Blue,
            Color.Brown
        };
        private Color _pocColor = Color.Red;
        private IBarsRebuilder _barsRebuilder;

        public int Initialize(IDictionary<string, string> i_params, IBarsRebuilder i_barsRebuilder)
        {
            // Parsed with the invariant culture so a value like 0.25 reads the same under any
            // locale.
            if (!double.TryParse(i_params["-MinimumValueChange"], NumberStyles.Float, CultureInfo.InvariantCulture, out _tickSize) || _tickSize == 0)
            {
                throw new ArgumentException("-MinimumValueChange value is not valid");
            }

            _colors[0] = StudyColorParamDef.FromValue(i_params["color0"]);
            _colors[1] = StudyColorParamDef.FromValue(i_params["color1"]);
            _colors[2] = StudyColorParamDef.FromValue(i_params["color2"]);
            _pocColor = StudyColorParamDef.FromValue(i_params["pocColor"]);
            _barsRebuilder = i_barsRebuilder;

            return _stepCount;
        }

        public void Calculate(IList<double>[] i_inputs, double[] io_outputs, ref IDeepCloneable io_state, IList<object> io_primitives)
        {
            // Input 4 is the live-bar flag and input 2 the bar's index from the start of the day.
            // Drawing happens only on the live bar, or when the latest bar opens a new day and so
            // closes out the previous one.
            var isCurrentBar = i_inputs[4][_stepCount - 1] == 1;
            if (isCurrentBar || i_inputs[2][_stepCount - 1] == 0)
            {
                if (isCurrentBar)
                {
                    var state = io_state as State;

                    if (state != null)
                    {
                        // A changed day index on the live bar means a new bar has arrived.
                        // Everything from the stored bar time onward is rebuilt, the state moves
                        // to the new bar, and this call draws nothing.
                        if (state.CurrentBarIndex != i_inputs[2][_stepCount - 1])
                        {
                            _barsRebuilder.RebuildRange(state.CurrentBarTime, DateTime.MaxValue);
                            state.CurrentBarIndex = (int)i_inputs[2][_stepCount - 1];
                            state.CurrentBarTime = _year1900.Add(TimeSpan.FromMinutes(i_inputs[5][_stepCount - 1]));
                            return;
                        }
                    }
                    else
                    {
                        // First live call: stores the bar so later calls can detect a change, then
                        // falls through and draws.
                        io_state = new State();
                        state = io_state as State;
                        state.CurrentBarIndex = (int)i_inputs[2][_stepCount - 1];
                        state.CurrentBarTime = _year1900.Add(TimeSpan.FromMinutes(i_inputs[5][_stepCount - 1]));
                    }
                }

                var profile = calculateProfile(i_inputs[0], i_inputs[1], i_inputs[2], i_inputs[3], isCurrentBar);

                if (profile == null)
                {
                    return;
                }

                var hHalf = _tickSize * 0.5;
                // Makes the day's first bar relative to the last window element; e.g. StartIndex
                // 1990 gives 1990 - 2000 + 1 = -9.
                var start = profile.StartIndex - _stepCount + 1;
                // Values has SessionsCount + 1 columns, so this yields the number of price rows.
                var valuesRange = profile.Values.Length / (profile.SessionsCount + 1);

                for (var priceIx = 0; priceIx < valuesRange; priceIx++)
                {
                    // Each row restarts at the day's first bar, and each session's box begins
                    // where the previous one ended. A row therefore reads left to right as
                    // sessions 0, 1, ..., each box as wide as its count.
                    var tempStart = start;
                    var price = profile.MinPrice + priceIx * _tickSize;

                    for (var sessionIx = 0; sessionIx < profile.SessionsCount; sessionIx++)
                    {
                        // With three colours, session 3 reuses colour 0.
                        var colorIx = sessionIx % _colors.Count;
                        var count = profile.Values[priceIx, sessionIx];

                        if (count > 0)
                        {
                            // The box spans half a tick above and below the row price; the tooltip
                            // takes the day total from the extra last column.
                            io_primitives.Add(
                                new BorderPrimitive
                                {
                                    BackgroundColor = _colors[colorIx],
                                    Point1 = new ChartPosition(new ChartTime(tempStart), price + hHalf),
                                    Point2 = new ChartPosition(new ChartTime(tempStart + count), price - hHalf),
                                    Tooltip = $"Price = {price.ToString(CultureInfo.InvariantCulture)}\nSession # = {sessionIx}\nDay TPO Count = {profile.Values[priceIx, profile.SessionsCount]}\nSession TPO Count = {profile.Values[priceIx, sessionIx]}"
                                });

                            tempStart = tempStart + count;
                        }
                    }
                }

                if (!double.IsNaN(profile.PoC))
                {
                    // Horizontal line at the POC price from the day's first bar; whether it ends
                    // at Point2 depends on whether the day is still live.
                    io_primitives.Add(
                        new LinePrimitive
                        {
                            EndsInPoint1 = true,
                            EndsInPoint2 = !isCurrentBar,
                            Point1 = new ChartPosition(new ChartTime(start), profile.PoC),
                            Point2 = new ChartPosition(new ChartTime(), profile.PoC),
                            Pen = new PrimitivePen(_pocColor, 1, 0.5),
                            Tooltip = $"POC = {profile.PoC.ToString(CultureInfo.InvariantCulture)}"
                        });
                }
            }
        }

        /// <summary>
        /// Holds the live bar's day index and time between calls; both fields are value types, so
        /// MemberwiseClone yields an independent copy.
        /// </summary>
        private class State : IDeepCloneable
        {
            public int CurrentBarIndex;
            public DateTime CurrentBarTime;

            public object DeepClone()
            {
                return MemberwiseClone();
            }
        }

        /// <summary>
        /// Returns null when no bar in the day has both a low and a high, otherwise a Profile with
        /// per-session counts, a total column and the POC price.
        /// </summary>
        private Profile calculateProfile(IList<double> minValues, IList<double> maxValues, IList<double> barsFromDayStart, IList<double> barsFromSessionStart, bool isCurrentDay)
        {
            var minPrice = double.MaxValue;
            var maxPrice = double.MinValue;
            // For a completed day the latest bar already belongs to the next day, so the walk
            // starts one bar earlier.
            var start = barsFromSessionStart.Count - (isCurrentDay ? 1 : 2);
            var sessionCount = 1;

            // First pass: walks back to the bar with day index 0, collecting the price range and
            // counting session starts. The day-start check comes before the session check, so the
            // bar that opens the day does not add an extra session.
            for (var ix = start; ix >= 0; ix--)
            {
                if (!double.IsNaN(minValues[ix]) && !double.IsNaN(maxValues[ix]))
                {
                    minPrice = Math.Min(minPrice, minValues[ix]);
                    maxPrice = Math.Max(maxPrice, maxValues[ix]);
                }

                if (barsFromDayStart[ix] == 0)
                {
                    start = ix;
                    break;
                }

                if (barsFromSessionStart[ix] == 0)
                {
                    sessionCount++;
                }
            }

            if (minPrice > maxPrice)
            {
                return null;
            }

            // e.g. low 100, high 101, tick 0.25 gives 1 / 0.25 + 1 = 5 rows; rounding absorbs
            // floating error in the division.
            var valuesCount = (int)Math.Round((maxPrice - minPrice) / _tickSize) + 1;

            var res = new Profile(start, minPrice, valuesCount, sessionCount);

            // The walk is backward, so it fills the last session first and moves to the previous
            // column after passing a session's first bar.
            var currentSessionIx = sessionCount - 1;

            for (var ix = barsFromSessionStart.Count - (isCurrentDay ? 1 : 2); ix >= 0; ix--)
            {
                if (!double.IsNaN(minValues[ix]) && !double.IsNaN(maxValues[ix]))
                {
                    // Rows use the same rounding as valuesCount, so a bar's high never maps past
                    // the last row.
                    var min = (int)Math.Round((minValues[ix] - minPrice) / _tickSize);
                    var max = (int)Math.Round((maxValues[ix] - minPrice) / _tickSize);

                    // Each bar adds one count to every row from its low to its high, inclusive.
                    for (var valueIx = min; valueIx <= max; valueIx++)
                    {
                        res.Values[valueIx, currentSessionIx]++;
                    }
                }

                if (barsFromDayStart[ix] == 0)
                {
                    break;
                }

                if (barsFromSessionStart[ix] == 0)
                {
                    currentSessionIx--;
                }
            }

            var maxVal = -1;
            var pocIx = -1;
            // A tie for the highest total goes to the row nearest the middle.
            var middle = valuesCount / 2;

            for (var valueIx = 0; valueIx < valuesCount; valueIx++)
            {
                var val = 0;

                for (var sessionIx = 0; sessionIx < sessionCount; sessionIx++)
                {
                    val += res.Values[valueIx, sessionIx];
                }

                res.Values[valueIx, sessionCount] = val;

                // e.g. 5 rows, middle 2: if rows 1 and 3 tie, row 1 stays because row 3 is no
                // closer; if rows 0 and 2 tie, row 2 replaces row 0. maxVal starts at -1, so row 0
                // always takes the first pick.
                if (val > maxVal || val == maxVal && Math.Abs(valueIx - middle) < Math.Abs(pocIx - middle))
                {
                    maxVal = val;
                    pocIx = valueIx;
                }
            }

            if (pocIx >= 0)
            {
                res.PoC = res.MinPrice + pocIx * _tickSize;
            }

            return res;
        }

        /// <summary>
        /// Result of calculateProfile: StartIndex is the window index of the day's first bar, rows
        /// of Values are one tick apart starting at MinPrice, and PoC stays NaN until a point of
        /// control is set.
        /// </summary>
        private class Profile
        {
            public readonly int StartIndex;
            public readonly double MinPrice;
            public readonly int SessionsCount;
            public readonly int[,] Values;
            public double PoC = double.NaN;

            public Profile(int startIndex, double minPrice, int valuesCount, int sessionsCount)
            {
                StartIndex = startIndex;
                MinPrice = minPrice;
                SessionsCount = sessionsCount;
                Values = new int[valuesCount, sessionsCount + 1]; // One more session to save sum of all sessions for each price 
            }
        }
    }

    /// <summary>
    /// Study definition: draws over the price chart, maps its min and max inputs to Low and High,
    /// and exposes the four colour parameters.
    /// </summary>
    public class SampleMPVAStudy : IStudyDefinitionFactory
    {
        public StudyDefinition Create()
        {
            var s = StudyDefinition.CreateStudyDefinition("Simple MPVA", "SMPVA", "Study Samples");
            s.Overlayed = true;
            s.Inputs.Add("Input");
            var minIn = s.Inputs.Add("InputMin");
            var maxIn = s.Inputs.Add("InputMax");

            s.Layout["", "Minimum"] = s.Parameters.AddInput(minIn, "Low");
            s.Layout["", "Maximum"] = s.Parameters.AddInput(maxIn, "High");

            // The expression derives an isCurrentBar flag from SValPropagator comparisons. It then
            // passes low, high, day bar index, session bar index, the flag and time as the six @
            // arguments, in the order Calculate reads them.
            s.Outputs.Add("SmpvaOutput", "\r\n                isCurrentBar := \r\n                    SValPropagator(timeof (Input),InputChoice:=Close) = timeof (Input) and \r\n                    SValPropagator(timeof (Input) : index,InputChoice:=Close) = timeof (Input) : index;\r\n                SampleMPVA (InputMin, InputMax, BarIx(Input,Reference:=StartOfDay), BarIx(Input,Reference:=StartOfSession),\r\n                     isCurrentBar, timeof (Input), color0, color1, color2, pocColor)")
                .ShowInCursor = false;

            // Parameter names match the keys Initialize reads, and the defaults match the
            // operator's own defaults.
            s.Layout["Display", "", "Color1"] = s.Parameters.AddColor("color0", Color.Olive);
            s.Layout["Display", "", "Color2"] = s.Parameters.AddColor("color1", Color.Blue);
            s.Layout["Display", "", "Color3"] = s.Parameters.AddColor("color2", Color.Brown);
            s.Layout["Display", "", "ColorPOC"] = s.Parameters.AddColor("pocColor", Color.Red);

            return s;
        }
    }
}
