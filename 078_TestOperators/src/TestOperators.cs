/*
 * Four chart operators each read optional parameters in Initialize into fields and then, on every
 * Calculate, copy the first input's current value unchanged to output 0. Each call may then add
 * one primitive to io_primitives: a border, a line, a text label or a symbol. The primitive is
 * shaped from the first element of each input series together with those fields. None of them
 * reads or writes io_state. A parameter that is missing or fails to parse leaves its field at the
 * default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QUAREVIA.Operators;
using QUAREVIA.Operators.Primitives;
using Pen = QUAREVIA.Operators.Primitives.PrimitivePen;
using Color = System.Drawing.Color;
using Point = QUAREVIA.Operators.Primitives.ChartPosition;
using Math = System.Math;

namespace TestOperators
{
    [QUAREVIAOperatorAttribute("ShowBorder(@, @, @, borderType)")]
    public class ShowBorder : IOperator
    {
        /// <summary>
        /// Stays at the enum's default value when the borderType parameter is empty.
        /// </summary>
        private BorderPrimitiveType _borderType;

        public int Initialize(IDictionary<string, string> i_params, IBarsRebuilder i_barsRebuilder)
        {
            // The dictionary indexer throws if the key is absent, so the parameter must always be
            // supplied, even when it is empty.
            string borderTypeStr = i_params["borderType"];
            if (!String.IsNullOrEmpty(borderTypeStr))
            {
                // Any positive integer selects Dynamic, and zero or a negative number selects
                // Fixed; text that is not an integer makes Int32.Parse throw.
                this._borderType = (Int32.Parse(borderTypeStr) > 0) ? BorderPrimitiveType.Dynamic : BorderPrimitiveType.Fixed;
            }
            return (int)SuccessResult.Success;
        }

        public void Calculate(
            IList<double>[] i_inputs,
            double[] io_outputs,
            ref IDeepCloneable io_state,
            IList<object> io_primitives
            )
        {
            io_outputs[0] = i_inputs[0][0];
            // The cast truncates toward zero and % keeps the sign, so a non-negative input maps to
            // -50..50 (for example 130 gives 29 - 50 = -21), while a negative input gives
            // -150..-50.
            int pos = (int)i_inputs[1][0] % 101 - 50;

            BorderPrimitive rectangle = new BorderPrimitive();
            rectangle.BorderType = this._borderType;
            rectangle.Pen = new Pen(Color.Green, 0, 1.0);
            rectangle.BackgroundColor = Color.LightGreen;
            rectangle.Point1 = new Point(null, Double.NaN);
            // The second corner's value is input 0 plus the offset in input 2.
            rectangle.Point2 = new Point(new ChartTime(pos), i_inputs[0][0] + i_inputs[2][0]);
            // A null Time has no BarOffset, so the tooltip prints 0 for it.
            rectangle.Tooltip = String.Format(
                "point1 = ({0}, {1})\npoint2 = ({2}, {3})\nbackcolor = {4}\nforecolor = {5}",
                rectangle.Point1.Time == null ? 0 : rectangle.Point1.Time.BarOffset, rectangle.Point1.Value,
                rectangle.Point2.Time == null ? 0 : rectangle.Point2.Time.BarOffset, rectangle.Point2.Value,
                rectangle.BackgroundColor,
                rectangle.Pen.Color);

            io_primitives.Add(rectangle);
        }
    }

    [QUAREVIAOperatorAttribute("ShowLine(@, @, @, @, @, width)")]
    public class ShowLines : IOperator
    {
        public int Initialize(IDictionary<string, string> i_params, IBarsRebuilder i_barsRebuilder)
        {
            double width;
            // The invariant culture makes "1.5" parse the same in every locale; on failure _width
            // keeps 1.0.
            if (Double.TryParse(i_params["width"], NumberStyles.Float, CultureInfo.InvariantCulture, out width))
            {
                this._width = width;
            }
            return (int)SuccessResult.Success;
        }

        public void Calculate(
            IList<double>[] i_inputs,
            double[] io_outputs,
            ref IDeepCloneable io_state,
            IList<object> io_primitives
            )
        {
            io_outputs[0] = i_inputs[0][0];

            LinePrimitive line = new LinePrimitive();
            int pos = (int)i_inputs[2][0];
            double val = i_inputs[0][0] + i_inputs[3][0];
            line.Point1 = new Point(null, Double.NaN);
            line.Point2 = new Point(new ChartTime(pos), val);

            // For non-negative inputs this wraps input 1 into the range 0..ReverseRay. Input 1 is
            // reused below for the pen style.
            int lineType = (int)i_inputs[1][0] % ((int)LinePrimitiveType.ReverseRay + 1);
            if (lineType == (int)LinePrimitiveType.None)
            {
                // Output 0 is already set, so a None line still passes the value through but draws
                // nothing.
                return;
            }

            // Ray closes the line at Point1 and ReverseRay closes it at Point2. Segment sets both
            // flags; the plain Line value sets neither, leaving it open at both ends.
            if (lineType == (int)LinePrimitiveType.Ray || lineType == (int)LinePrimitiveType.Segment)
            {
                line.EndsInPoint1 = true;
            }
            if (lineType == (int)LinePrimitiveType.Segment || lineType == (int)LinePrimitiveType.ReverseRay)
            {
                line.EndsInPoint2 = true;
            }

            // The same input also picks the pen style, with remainders 4 and 5 both mapped to 5.
            // For example, 13 gives style 1 and 10 gives 4, which becomes 5.
            int lineStyle = (int)i_inputs[1][0] % 6;
            if (lineStyle >= 4)
            {
                lineStyle = 5;
            }
            uint iColor = (uint)i_inputs[4][0];
            Color color = colorFromCOLORREF(iColor);
            line.Pen = new Pen(color, lineStyle, this._width);
            line.Tooltip = String.Format(
                "Line type = {0}\nColor = {1}",
                lineType == (int)LinePrimitiveType.ReverseRay
                    ? "ReverseRay"
                    : lineType == (int)LinePrimitiveType.Segment
                        ? "Segment"
                        : lineType == (int)LinePrimitiveType.Ray
                            ? "Ray"
                            : lineType == 1 ? "Line" : "Unknown",
                color);

            io_primitives.Add(line);
        }

        /// <summary>
        /// Reorders a COLORREF-style 0x00BBGGRR value into ARGB, swapping red and blue and
        /// inverting the top byte into alpha. For example, 0x000000FF becomes 0xFFFF0000, opaque
        /// red; a top byte of 0x80 gives alpha 0x7F.
        /// </summary>
        private Color colorFromCOLORREF(uint color)
        {
            uint opacity = 0xFF000000 - (color & 0xFF000000);
            uint r = (color & 0x000000FF) << 16;
            uint g = color & 0x0000FF00; 
            uint b = (color & 0x00FF0000) >> 16;
            // The unchecked cast keeps the bit pattern, so alpha values above 0x7F become a
            // negative int, which FromArgb reads as the same ARGB bits.
            return Color.FromArgb((int)(opacity | r | g | b));
        }

        private double _width = 1.0;
    }

    [QUAREVIAOperatorAttribute("ShowText(@, @, @, backOpacity, foreOpacity)")]
    public class ShowText : IOperator
    {
        public int Initialize(IDictionary<string, string> i_params, IBarsRebuilder i_barsRebuilder)
        {
            int val;
            if (Int32.TryParse(i_params["foreOpacity"], out val))
            {
                // Only the low byte is kept as alpha, so 300 becomes 44 and -1 becomes 255.
                this._foreOpacity = val & 0xFF;
            }

            if (Int32.TryParse(i_params["backOpacity"], out val))
            {
                this._backOpacity = val & 0xFF;
            }
            return (int)SuccessResult.Success;
        }

        public void Calculate(
            IList<double>[] i_inputs,
            double[] io_outputs,
            ref IDeepCloneable io_state,
            IList<object> io_primitives
            )
        {
            io_outputs[0] = i_inputs[0][0];

            // A zero in input 2 suppresses the label after the value has been passed through.
            if (i_inputs[2][0] == 0)
            {
                return;
            }

            // The label shows the passed-through value, formatted with the current culture.
            TextPrimitive text = new TextPrimitive(io_outputs[0].ToString(), null);

            // A negative input gives a negative remainder that matches no branch, so the label
            // keeps the constructor's styling.
            int mod = (int)i_inputs[1][0] % 4;
            if (mod == 0)
            {
                text.BorderColor = Color.FromArgb(this._foreOpacity, Color.Red);
                text.BackgroundColor = Color.FromArgb(this._backOpacity, Color.LightBlue);
                text.TextColor = Color.FromArgb(this._foreOpacity, Color.Blue);
            }
            else if (mod == 1)
            {
                // Only this style sets a position: one bar back (offset -1) with a NaN value.
                text.Point = new Point(new ChartTime(-1), Double.NaN);
                text.BorderColor = Color.FromArgb(this._foreOpacity, Color.LightBlue);
                text.BorderWidth = 3;
                text.BackgroundColor = Color.FromArgb(this._backOpacity, Color.Gray);
                text.TextColor = Color.FromArgb(this._foreOpacity, Color.White);
                text.Padding = 3.1;
            }
            else if (mod == 2)
            {
                text.TextColor = Color.FromArgb(this._foreOpacity, Color.Red);
                text.SizeFactorMultiplier = 2;
            }
            else if (mod == 3)
            {
                text.BorderColor = Color.FromArgb(this._foreOpacity, Color.Purple);
                text.BorderWidth = 2;
                text.TextColor = Color.FromArgb(this._foreOpacity, Color.PapayaWhip);
                text.SizeFactorMultiplier = 3;
            }

            io_primitives.Add(text);
        }

        /// <summary>
        /// Both opacities default to fully opaque until Initialize parses the parameters.
        /// </summary>
        private int _foreOpacity = 0xFF;
        private int _backOpacity = 0xFF;
    }

    [QUAREVIAOperatorAttribute("ShowSymbol(@, @, @, @)")]
    public class ShowSymbol : IOperator
    {
        public int Initialize(IDictionary<string, string> i_params, IBarsRebuilder i_barsRebuilder)
        {
            return (int)SuccessResult.Success;
        }

        public void Calculate(
            IList<double>[] i_inputs,
            double[] io_outputs,
            ref IDeepCloneable io_state,
            IList<object> io_primitives
            )
        {
            io_outputs[0] = i_inputs[0][0];
            // Input 1 modulo the number of enum values picks the symbol. For example, with 40
            // values an input of 45 selects the sixth entry.
            SymbolType symbolType = (SymbolType)this._symbolTypes[(int)i_inputs[1][0] % this._symbolTypes.Length];

            SymbolPrimitive symbol = new SymbolPrimitive(symbolType, new Point(null, Double.NaN));

            // The size is capped at 100 but has no lower bound.
            symbol.SizeFactor = Math.Min((int)i_inputs[2][0], 100);
            // Uses the same COLORREF-to-ARGB conversion as ShowLines.
            symbol.Color = colorFromCOLORREF((uint)i_inputs[3][0]);
            symbol.Tooltip = symbolType.ToString();

            // A few symbol types extend the tooltip or override the converted color;
            // DoneConsistent always draws red and Anguished uses alpha 20.
            if (symbolType == SymbolType.GoldenCross_37)
            {
                symbol.Tooltip += Environment.NewLine + " size = " + symbol.SizeFactor;
            }
            else if (symbolType == SymbolType.DoneConsistent_35)
            {
                symbol.Tooltip += "\nsize = " + symbol.SizeFactor;
                symbol.Color = Color.Red;
            }
            else if (symbolType == SymbolType.Anguished_39)
            {
                symbol.Color = Color.FromArgb(20, 10, 255, 20);
            }
            else if (symbolType == SymbolType.CheckMark_9)
            {
                // This tooltip shows the converted color, so it reflects the red/blue swap and the
                // inverted alpha.
                symbol.Tooltip += "\nsize = " + symbol.SizeFactor + "\ncolor = " + symbol.Color;
            }

            io_primitives.Add(symbol);
        }

        private Color colorFromCOLORREF(uint color)
        {
            uint opacity = 0xFF000000 - (color & 0xFF000000);
            uint r = (color & 0x000000FF) << 16;
            uint g = color & 0x0000FF00;
            uint b = (color & 0x00FF0000) >> 16;
            return Color.FromArgb((int)(opacity | r | g | b));
        }

        /// <summary>
        /// Holds the numeric values of every SymbolType member, in the order Enum.GetValues returns
        /// them; the cast to int[] requires an int-based enum.
        /// </summary>
        private int[] _symbolTypes = (int[])Enum.GetValues(typeof(SymbolType));
    }
}
