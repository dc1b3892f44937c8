/*
 * Builds the cells of a condition row and converts condition parameters between text and numbers.
 * Column 0 gets a drop-down of operator captions, and any later column gets a length-limited text
 * box. Double parameters are parsed and written with one shared invariant-culture format and
 * rounded to eight decimals. CreateValidator hands out the matching shared validator only for the
 * Double type.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ComboBox;
using QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
    internal sealed class SimpleConditionOperatorCellFactory : ICellFactory
    {
        private const int MAX_CONDITION_PARAMETER_TEXT_LENGTH = 300;
        private const int CONDITION_PARAMETER_DECIMAL_DIGITS_COUNT = 8;
        private const string CONDITION_PARAMETER_DECIMAL_FORMAT = "0.########";
        private static readonly Padding StaticTextPadding = new Padding(6, 3, 1, 3);
        private static readonly Padding DropDownPadding = new Padding(2, 2, 0, 2);
        private static readonly Point DropDownFocusOffset = new Point(1, 3);

        private readonly object[] _conditionOperatorCaptions;
        private static readonly ITextValidator _conditionParameterTextValidator;
        private const NumberStyles _conditionParameterNumberStyles = NumberStyles.Float;
        private static readonly NumberFormatInfo _conditionParameterFormatProvider = createConditionParameterFormatProvider();
        private readonly String _staticTextString;

        static SimpleConditionOperatorCellFactory()
        {
            // Static field initializers run before this body, so _conditionParameterFormatProvider
            // already exists when the validator that receives it is built here.
            _conditionParameterTextValidator = createConditionParameterTextValidator();
        }

        public SimpleConditionOperatorCellFactory(object[] conditionOperatorCaptions, String staticTextString)
        {
            _conditionOperatorCaptions = conditionOperatorCaptions.EnsureArgumentNotNull("conditionOperatorCaptions");
            _staticTextString = staticTextString.EnsureArgumentNotNullOrEmpty("staticTextString");
        }

        Cell ICellFactory.CreateCell(int columnIndex)
        {
            // Zero or a negative index selects the operator drop-down; every other column is a
            // parameter text box.
            if (columnIndex <= 0)
            {
                var cell = CreateDropDownCell();
                cell.Control.Items.AddRange(_conditionOperatorCaptions);
                cell.ApplyPolicy(new CellPolicyStaticText(_staticTextString, StaticTextPadding, HorizontalAlignment.Left));
                return cell;
            }
            return CreateTextEditCell();
        }

        public static String FormatConditionParameter(DataType dataType, string parameterValue)
        {
            // Only Double values are normalized by parsing and rewriting. For example,
            // "1.234567891" becomes 1.23456789 and then "1.23456789", and "1e3" becomes "1000".
            // Text of other types passes through unchanged.
            if (dataType == DataType.Double)
            {
                return FormatConditionParameter(ConvertConditionParameter(parameterValue));
            }
            return parameterValue;
        }

        public static String FormatConditionParameter(double parameterValue)
        {
            // The custom format prints up to eight decimals and drops trailing zeros, so 2.50
            // gives "2.5"; the invariant provider uses a dot as the separator.
            return parameterValue.ToString(CONDITION_PARAMETER_DECIMAL_FORMAT, _conditionParameterFormatProvider);
        }

        public static Double ConvertConditionParameter(String parameterValue)
        {
            Double value;
            // NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding white
            // space but no thousands separators, so "1,000" fails. Like null or empty text, it
            // yields 0.
            if (!Double.TryParse(parameterValue, _conditionParameterNumberStyles, _conditionParameterFormatProvider, out value))
            {
                return 0;
            }
            // Rounding to the same eight digits that the format prints keeps parsed values and
            // displayed text in agreement.
            return Math.Round(value, CONDITION_PARAMETER_DECIMAL_DIGITS_COUNT);
        }

        public static DropDownCell CreateDropDownCell()
        {
            var dropDownCell = new DropDownCell();
            dropDownCell.Control.Padding = DropDownPadding;
            dropDownCell.Control.FocusOffset = DropDownFocusOffset;
            return dropDownCell;
        }

        public static Cell CreateTextEditCell()
        {
            var textEditCell = new TextEditCell();
            textEditCell.Control.MaxLength = MAX_CONDITION_PARAMETER_TEXT_LENGTH;
            // The text box starts with no validator; CreateValidator supplies one for Double
            // parameters.
            textEditCell.Control.TextValidator = null;
            return textEditCell;
        }

        public static ITextValidator CreateValidator(DataType dataType)
        {
            if (dataType == DataType.Double)
            {
                return _conditionParameterTextValidator;
            }
            // Types other than Double get no validator from this factory.
            return null;
        }

        private static ITextValidator createConditionParameterTextValidator()
        {
            // Accepts negative numbers, a decimal point and exponents, matching what
            // NumberStyles.Float lets ConvertConditionParameter parse.
            return TextValidatorFactory.GetTextValidatorDouble(
                allowNegative: true,
                allowPoint: true,
                allowExponent: true,
                formatProvider: _conditionParameterFormatProvider);
        }

        private static NumberFormatInfo createConditionParameterFormatProvider()
        {
            // InvariantInfo is read-only, so it is cloned before NumberDecimalDigits is changed;
            // wrapping the result in ReadOnly keeps the shared instance from being altered later.
            var formatInfo = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
            formatInfo.NumberDecimalDigits = CONDITION_PARAMETER_DECIMAL_DIGITS_COUNT;
            return NumberFormatInfo.ReadOnly(formatInfo);
        }
    }
}
