/*
 * Builds text formulas for a spread from its legs, each a parsed contract with a signed trade
 * ratio, kept in the given order. The short notation writes each leg's month and year with its
 * sign and multiplier. The extended notation writes the full contract symbols inside SPREAD(...),
 * followed by the absolute ratios joined by colons.
 */
using System;
using System.Linq;
using System.Text;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescription
{
    internal class SpreadFormulaConvention : ISpreadFormulaConvention
    {
        public SpreadFormulaConvention(SFCNodeData[] data)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(data, "data");
            _data = data;
        }

        /// <summary>
        /// Only these two notations are handled, and any other type returns null. The operator
        /// function is applied only in the extended notation, once per leg name.
        /// </summary>
        public string GetFormula(SpreadFormulaType formulaType, System.Func<string, string> applyOperatorFunction = null)
        {
            switch (formulaType)
            {
                case SpreadFormulaType.ExtendedNotation:
                    return createExtendedFormula(applyOperatorFunction);
                case SpreadFormulaType.ShortCommonNotation:
                    return createFormula(false, null);
                default:
                    return null;
            }
        }

        private static string appendNearestMonthSuffix(NativeContractData nodeData)
        {
            return string.Format("{0}{1}", nodeData.MonthAsText, nodeData.YearAsText);
        }

        /// <summary>
        /// The first leg gets a sign only when its ratio is negative, while later legs always get
        /// one. A multiplier appears only when the absolute ratio is not 1, so ratios +1 then -2
        /// produce "" and then "-2*".
        /// </summary>
        private static StringBuilder appendSignAndMultiplier(StringBuilder buffer, SFCNodeData nodeData, bool isFirstNode)
        {
            if (!isFirstNode || nodeData.TradeRatio < 0)
            {
                buffer.Append(nodeData.TradeRatio < 0 ? "-" : "+");
            }

            int absTradeRatio = System.Math.Abs(nodeData.TradeRatio);
            if (absTradeRatio != 1)
            {
                buffer.AppendFormat("{0}*", absTradeRatio);
            }

            return buffer;
        }

        private string createFormula(bool withUnderlyingCommodity, System.Func<string, string> applyOperatorFunction)
        {
            StringBuilder buffer = new StringBuilder();
            bool isFirstNode = true;
            foreach (SFCNodeData nodeData in _data)
            {
                buffer = appendSignAndMultiplier(buffer, nodeData, isFirstNode);
                string rowContractName = nodeData.RowContract;
                // Bond and alias legs keep their full symbol even in the short notation. Other
                // legs shrink to month plus year, so legs ABCH5 (+1) and ABCM5 (-2) give
                // "H5-2*M5".
                if (!withUnderlyingCommodity &&
                    !nodeData.IsAlias &&
                    nodeData.ContractType != ContractTypes.BOND)
                {
                    rowContractName = appendNearestMonthSuffix(nodeData);
                }

                buffer.Append((applyOperatorFunction == null) ?
                    rowContractName :
                    applyOperatorFunction(rowContractName));
                isFirstNode = false;
            }

            return buffer.ToString();
        }

        /// <summary>
        /// With the same legs this gives "SPREAD(ABCH5-2*ABCM5,,,1:2)", where the three commas
        /// leave the middle arguments empty.
        /// </summary>
        private string createExtendedFormula(System.Func<string, string> applyOperatorFunction)
        {
            StringBuilder buffer = new StringBuilder();
            buffer.Append("SPREAD(");
            buffer.Append(createFormula(true, applyOperatorFunction));
            buffer.Append(",,,");
            buffer.Append(createTradeRationProportion());
            buffer.Append(")");
            return buffer.ToString();
        }

        /// <summary>
        /// Joins the absolute ratios with ':' in leg order; an empty leg array gives an empty
        /// string.
        /// </summary>
        private string createTradeRationProportion()
        {
            if (_data.Length == 0)
            {
                return string.Empty;
            }

            string result = System.Math.Abs(_data[0].TradeRatio).ToString();
            for (int i = 1; i < _data.Length; i++)
            {
                result += ":" + System.Math.Abs(_data[i].TradeRatio).ToString();
            }

            return result;
        }
        private readonly SFCNodeData[] _data;
    }
}
