/*
 * Turns a resolved native spread expression into a read-only ISpreadExpressionInfo. The
 * constructor copies the Q-formula details, wraps each leg, and collects the distinct commodities,
 * rewriting some futures legs' names first. It then derives a format template in which {0} and {1}
 * stand for the first two legs' raw names. That template is filled four ways: with short display
 * names, long display names, raw names and commodity names. The raw result becomes a second
 * template whose fourth argument is {0}:{1}. The template step reads the leg array, so it runs
 * after the leg loop and before a one-leg expression is padded to two legs.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using SpreadMatrixLib;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    /// <summary>
    /// Every interface property returns a field set in the constructor; RawSpreadExpression and
    /// QuareviaSpreadExpression have private setters that are also assigned only there.
    /// </summary>
    internal sealed class SpreadExpressionData : ISpreadExpressionInfo
    {
        #region Members
        private readonly bool _isQFormula;
        private readonly Guid _qFormulaGuid;
        private readonly string _qFormulaCode;
        private readonly string _qFormulaName;
        private readonly string _qFormulaDescription;
        private readonly string _qFormulaFormula;
        private readonly bool _isQFormulaFormulaAvailable;
        private readonly string _qFormulaDisplayString;
        /// <summary>
        /// After construction it holds at least two entries, because a one-leg expression has its
        /// single leg repeated in slot 1.
        /// </summary>
        private readonly ILegInfo[] _expressionLegs;
        private readonly string _proposedExpression;
        private readonly string _shortSpreadExpression;
        private readonly string _longSpreadExpression;
        /// <summary>
        /// Runs parallel to _uniqueCommoditiyInfos: the same names in the same order, with one
        /// CommodityInfo per distinct name.
        /// </summary>
        private readonly IList<string> _uniqueCommodities;
        /// <summary>
        /// Format string with {0} and {1} in place of the first and second leg; it is null when the
        /// expression text has no opening bracket.
        /// </summary>
        private readonly string _spreadExpressionTemplate;
        /// <summary>
        /// The raw spread text with its fourth bracketed argument replaced by {0}:{1}, so two
        /// values can be formatted into that slot.
        /// </summary>
        private readonly string _spreadExpressionTradeRatioTemplate;
        private readonly IList<CommodityInfo> _uniqueCommoditiyInfos;
        #endregion

        #region C'tor
        public SpreadExpressionData(string proposedExpression, ISpreadExpression expression)
        {
            _uniqueCommodities = new List<string>();
            _uniqueCommoditiyInfos = new List<CommodityInfo>();
            QUAREVIAUtils.VerifyArgumentNotNull(expression, "spreadExpression.");
            QUAREVIAUtils.VerifyArgument(expression.LegsCount > 0, "Expression does not have legs.");
            _isQFormula = expression.IsQFormula;
            if (_isQFormula)
            {
                // The native object fills the formula fields by reference. The proposed text then
                // becomes Q. followed by the formula name, so callers see that form instead of
                // what was typed.
                expression.GetQFormulaInfo(ref _qFormulaGuid, ref _qFormulaCode, ref _qFormulaName, ref _qFormulaDescription,
                                          ref _qFormulaFormula, ref _qFormulaDisplayString, ref _isQFormulaFormulaAvailable);
                _proposedExpression = string.Format("Q.{0}", _qFormulaName);
            }
            else
                _proposedExpression = proposedExpression;

            // Only the first two legs feed the two-placeholder templates. Later legs are still
            // wrapped and deduplicated but never appear in the short or long texts.
            string[] shortLegs = new string[2];
            string[] longLegs = new string[2];
            _expressionLegs = new ILegInfo[expression.LegsCount];
            for (short i = 0; i < expression.LegsCount; i++)
            {
                // Starts each leg from a fully initialized value, so the by-reference call
                // receives defined input.
                LegInfo legInfo = buildEmptyLegInfo();
                expression.GetLegInfo(i, ref legInfo);
                if (i < 2)
                {
                    shortLegs[i] = legInfo.CommodityDisplayShort;
                    longLegs[i] = legInfo.CommodityDisplayLong;
                }
                // Deduplicates on the native Commodity here, and again on commodityName, which may
                // be rewritten below, before recording it.
                if (!_uniqueCommodities.Contains(legInfo.Commodity))
                {
                    string commodityRawName = legInfo.Commodity;
                    string commodityName = legInfo.Commodity;
                    ContractTypes contractType = getContractType(legInfo.ContractType);
                    bool illAffectedIC = false;
                    if (contractType == ContractTypes.Futures)
                    {
                        // A futures leg whose Commodity equals its RawName has its description
                        // rewritten below and, under the dialect branding, its names too. The flag
                        // is stored in the leg's CommodityInfo.
                        illAffectedIC = legInfo.Commodity == legInfo.RawName;
                        commodityRawName = legInfo.RawName;
                        if (illAffectedIC)
                        {
                            commodityRawName = legInfo.Commodity;
                            string commodityDescription = legInfo.CommodityDescription;
                            // Drops the last two space-separated words. For "A B C D" the last
                            // space is at 5 and the one before it at 3, so Remove(3) leaves "A B".
                            // With fewer than two spaces the description is left as is.
                            int lastIndexOfSpace = commodityDescription.LastIndexOf(' ');
                            if (lastIndexOfSpace != -1)
                            {
                                lastIndexOfSpace = commodityDescription.LastIndexOf(' ', lastIndexOfSpace - 1);
                                if (lastIndexOfSpace != -1)
                                {
                                    commodityDescription = commodityDescription.Remove(lastIndexOfSpace);
                                    legInfo.CommodityDescription = commodityDescription;
                                }
                            }
                            if (BrandingHelper.Instance.IsQuareviaDialectResolution)
                            {
                                // Dropping the last two characters gives the new commodity name.
                                // For "AB.CDE01" that is "AB.CDE", while the display name keeps
                                // only "CDE", the part after the last dot. With no dot, the whole
                                // trimmed text stays the display name.
                                string commodityDisplayLong = legInfo.CommodityDisplayLong;
                                commodityDisplayLong = commodityDisplayLong.Remove(commodityDisplayLong.Length - 2);
                                commodityName = commodityDisplayLong;
                                legInfo.Commodity = commodityName;
                                int lastIndexOfDot = commodityDisplayLong.LastIndexOf('.');
                                if (lastIndexOfDot != -1)
                                {
                                    commodityDisplayLong = commodityDisplayLong.Substring(lastIndexOfDot + 1);
                                }
                                legInfo.CommodityDisplayLong = commodityDisplayLong;
                                // The first two legs' texts follow the rewrite, so the short and
                                // long spread texts use the trimmed display name and the new
                                // commodity name.
                                if (i < 2)
                                {
                                    shortLegs[i] = commodityDisplayLong;
                                    longLegs[i] = commodityName;
                                }
                            }
                        }
                    }
                    // Two legs that differ natively but map to the same rewritten name yield a
                    // single CommodityInfo.
                    if (!_uniqueCommodities.Contains(commodityName))
                    {
                        // The stored raw name is the leg's RawName for futures (equal to Commodity
                        // when the flag is set); for other types it is the native Commodity.
                        CommodityInfo commodityInfo = new CommodityInfo(commodityName, commodityRawName, illAffectedIC, contractType);
                        _uniqueCommoditiyInfos.Add(commodityInfo);
                        _uniqueCommodities.Add(commodityName);
                    }
                }
                // Wrapped after any rewrite, so the leg is built from the trimmed description and,
                // under the branding, the new commodity and display names.
                _expressionLegs[i] = new SpreadExpressionLegInfo(legInfo);
            }
            // Must run at this point. The template builder reads _expressionLegs and tests for
            // exactly one leg, which holds only before the padding below.
            _spreadExpressionTemplate = createSpreadExpressionTemplate(expression.AsText);
            if (expression.LegsCount == 1)
            {
                // Repeats the single leg so the formats below can always index legs 0 and 1.
                Array.Resize(ref _expressionLegs, 2);
                _expressionLegs[1] = _expressionLegs[0];
                shortLegs[1] = shortLegs[0];
                longLegs[1] = longLegs[0];
            }
            _shortSpreadExpression = string.Format(_spreadExpressionTemplate, shortLegs[0], shortLegs[1]);
            _longSpreadExpression = string.Format(_spreadExpressionTemplate, longLegs[0], longLegs[1]);
            // Raw and commodity forms take their names from the leg wrappers, so for a one-leg
            // expression both placeholders receive the same name.
            RawSpreadExpression = string.Format(_spreadExpressionTemplate, _expressionLegs[0].RawName, _expressionLegs[1].RawName);
            QuareviaSpreadExpression = string.Format(_spreadExpressionTemplate, _expressionLegs[0].Commodity, _expressionLegs[1].Commodity);
            // Built from the filled raw text, not from the template, so leg names are already in
            // place and only the ratio slot is left open.
            _spreadExpressionTradeRatioTemplate = createTradeRatioTemplate(RawSpreadExpression);
        }

        #endregion

        public string RawSpreadExpression { get; private set; }
        public string QuareviaSpreadExpression { get; private set; }

        #region Implementation of ISpreadExpressionInfo

        /// <summary>
        /// Exposed publicly as well as through the interface; it returns the same list the
        /// constructor filled.
        /// </summary>
        public IList<CommodityInfo> UniqueCommoditiyInfos
        {
            get
            {
                return _uniqueCommoditiyInfos;
            }
        }

        bool ISpreadExpressionInfo.IsQFormula
        {
            get
            {
                return _isQFormula;
            }
        }

        Guid ISpreadExpressionInfo.QFormulaGuid
        {
            get
            {
                return _qFormulaGuid;
            }
        }

        string ISpreadExpressionInfo.QFormulaCode
        {
            get
            {
                return _qFormulaCode;
            }
        }

        string ISpreadExpressionInfo.QFormulaName
        {
            get
            {
                return _qFormulaName;
            }
        }

        string ISpreadExpressionInfo.QFormulaDescription
        {
            get
            {
                return _qFormulaDescription;
            }
        }

        string ISpreadExpressionInfo.QFormulaFormula
        {
            get
            {
                return _qFormulaFormula;
            }
        }

        bool ISpreadExpressionInfo.IsQFormulaFormulaAvailable
        {
            get
            {
                return _isQFormulaFormulaAvailable;
            }
        }

        string ISpreadExpressionInfo.QFormulaDisplayString
        {
            get
            {
                return _qFormulaDisplayString;
            }
        }

        ILegInfo[] ISpreadExpressionInfo.ExpressionLegs
        {
            get
            {
                return _expressionLegs;
            }
        }

        IList<string> ISpreadExpressionInfo.UniqueCommodities
        {
            get
            {
                return _uniqueCommodities;
            }
        }

        string ISpreadExpressionInfo.ProposedExpression
        {
            get
            {
                return _proposedExpression;
            }
        }

        string ISpreadExpressionInfo.ShortSpreadExpression
        {
            get
            {
                return _shortSpreadExpression;
            }
        }

        string ISpreadExpressionInfo.LongSpreadExpression
        {
            get
            {
                return _longSpreadExpression;
            }
        }

        string ISpreadExpressionInfo.SpreadExpressionTemplate
        {
            get
            {
                return _spreadExpressionTemplate;
            }
        }

        string ISpreadExpressionInfo.SpreadExpressionTradeRatioTemplate
        {
            get
            {
                return _spreadExpressionTradeRatioTemplate;
            }
        }

        #endregion
        
        #region Static methods
        
        /// <summary>
        /// Replaces the fourth comma-separated argument between the first opening and last closing
        /// bracket with {0}:{1}, padding with empty arguments when there are fewer than four. For
        /// "SPREAD(A-B,,,1:1)" the inside "A-B,,,1:1" splits into four parts, and the last becomes
        /// {0}:{1}, giving "SPREAD(A-B,,,{0}:{1})". For "SPREAD(A-B)" the one part is padded to
        /// four, giving "SPREAD(A-B,,,{0}:{1})". Arguments past the fourth are kept unchanged.
        /// </summary>
        private static string createTradeRatioTemplate(string expression)
        {
            int firstIndexOfBracket = expression.IndexOf('(');
            int lastIndexOfBracket = expression.LastIndexOf(')');
            // When no closing bracket follows the first opening one, everything after the opening
            // bracket is treated as arguments and no suffix is appended.
            lastIndexOfBracket = lastIndexOfBracket <= firstIndexOfBracket ? expression.Length : lastIndexOfBracket;

            string expressionParameters = expression.Substring(firstIndexOfBracket + 1, lastIndexOfBracket - firstIndexOfBracket - 1);
            List<string> expressionParametersList = new List<string>(expressionParameters.Split(','));
            while(expressionParametersList.Count < 4)
                expressionParametersList.Add("");
            expressionParametersList[3] = "{0}:{1}";
            expressionParameters = string.Join(",", expressionParametersList.ToArray());

            string formulaSuffix = (lastIndexOfBracket < expression.Length)
                                       ? expression.Substring(lastIndexOfBracket, expression.Length - lastIndexOfBracket)
                                       : string.Empty;

            return expression.Substring(0, firstIndexOfBracket + 1)
                   + expressionParameters
                   + formulaSuffix;
        }

        /// <summary>
        /// Finds the first leg's raw name after the opening bracket and the second leg's raw name
        /// after that. It replaces them with {0} and {1} up to the first comma and keeps the rest
        /// of the text unchanged. For "SPREAD(A-B,,,1:1)" with raw names A and B, the bracket ends
        /// at 7, leg 1 is at 7 and leg 2 at 9. "A-" becomes "{0}-" and "B" becomes "{1}", then
        /// ",,,1:1)" is appended, giving "SPREAD({0}-{1},,,1:1)".
        /// </summary>
        private string createSpreadExpressionTemplate(string expression)
        {
            // A one-leg text not already in SPREAD form is wrapped so that both placeholders refer
            // to the same leg. For text X with raw name X, the wrapped text SPREAD(X-X,,,1:1)
            // yields SPREAD({0}-{1},,,1:1).
            if (_expressionLegs.Length == 1 && !expression.StartsWith("SPREAD", StringComparison.InvariantCultureIgnoreCase))
            {
                // A one-leg Q formula is built directly from the leg's study string, once per
                // placeholder, and skips the name search below.
                if (_isQFormula)
                {
                    ILegInfo legInfo = _expressionLegs[0];
                    string leg1StudyString = legInfo.GetStudyString("{0}");
                    string leg2StudyString = legInfo.GetStudyString("{1}");
                    return string.Format("SPREAD({0}-{1},,,1:1)", leg1StudyString, leg2StudyString);
                }
                expression = string.Format("SPREAD({0}-{1},,,1:1)", expression, expression);
            }

            int indexOfFirstBracket = expression.IndexOf("(");
            if (indexOfFirstBracket < 0)
            {
                // Without a bracket there is nothing to split into legs, so the error is reported
                // and the caller gets null.
                ErrorHandlingUtils.HandleError("ReplaceExpressionLegsPair: Expression '" + expression + "' is not in extended notation");
                return null;
            }
            string leg1 = _expressionLegs[0].RawName;
            // A one-leg text that already starts with SPREAD uses the same raw name for both
            // placeholders.
            string leg2 = _expressionLegs.Length > 1 ? _expressionLegs[1].RawName : leg1;

            indexOfFirstBracket++;
            string newExpression = expression.Substring(0, indexOfFirstBracket);
            int indexOfLeg1 = expression.IndexOf(leg1, indexOfFirstBracket);
            // Searching from the end of leg 1 stops a second leg with the same name from being
            // found at leg 1's position.
            int indexOfLeg2 = expression.IndexOf(leg2, indexOfLeg1 + leg1.Length);
            string legsDesc = expression.Substring(indexOfFirstBracket, indexOfLeg2 - indexOfFirstBracket);
            // Every occurrence of leg 1 before leg 2's position becomes {0}, not only the first.
            legsDesc = legsDesc.Replace(leg1, "{0}");
            int indexOfDiv = expression.IndexOf(",");
            // I.e. no trailing part /1/1
            if (indexOfDiv < 0)
                indexOfDiv = expression.Length - 1;
            // With no comma, the split falls on the last character, so a closing bracket is kept
            // as literal text rather than scanned for leg 2.
            string tail = expression.Substring(indexOfLeg2, indexOfDiv - indexOfLeg2);
            tail = tail.Replace(leg2, "{1}");
            string template = expression.Substring(indexOfDiv, expression.Length - indexOfDiv);
            
            return newExpression + legsDesc + tail + template;
        }
        
        #endregion
        
        /// <summary>
        /// Gives every by-reference field a defined starting value before the native call fills it:
        /// empty strings rather than null, and zero numbers.
        /// </summary>
        private static LegInfo buildEmptyLegInfo()
        {
            return new LegInfo
                       {
                           Commodity = string.Empty,
                           IsPitContract = 0,
                           RawName = string.Empty,
                           TradeRatio = 0.0,
                           PriceMultiplier = 0.0,
                           ContractType = (EContractType)(-1),
                           CommodityDescription = string.Empty,
                           CommodityDisplayShort = string.Empty,
                           CommodityDisplayLong = string.Empty,
                           ContractDescription = string.Empty,
                           OperatorName = string.Empty,
                           StudyStringTemplate = string.Empty
                       };
        }

        /// <summary>
        /// Maps the native contract type onto the widget's enum. Option-on-physical is reported as
        /// Cash, and any value not listed becomes None.
        /// </summary>
        private static ContractTypes getContractType(EContractType contractType)
        {
            switch (contractType)
            {
                case EContractType.eCtOptionOnFutures:
                    return ContractTypes.OptionOnFutures;
                case EContractType.eCtFutures:
                    return ContractTypes.Futures;
                case EContractType.eCtOptionOnPhysical:
                    return ContractTypes.Cash;
                default:
                    return ContractTypes.None;
            }
        }
    }
}
