/*
 * Wraps a native LegInfo as an ILegInfo, passing most values through unchanged. The constructor
 * turns the leg's study-string template into a format string once, so GetStudyString only has to
 * substitute a symbol name into it.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using SpreadMatrixLib;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    internal sealed class SpreadExpressionLegInfo : ILegInfo
    {
        /// <summary>
        /// Placeholder in the native template that marks where the symbol name goes.
        /// </summary>
        internal const string STUDY_STRING_TEMPLATE_REPLACE_SYMBOL = "%s";

        private readonly LegInfo _legInfo;
        private readonly string _studyStringFormat;

        public SpreadExpressionLegInfo(LegInfo legInfo)
        {
            // For example, the template "AVG(%s)" becomes "AVG({0})", so GetStudyString("X") later
            // returns "AVG(X)".
            var studyStringFormat = getFormatString(legInfo.StudyStringTemplate, STUDY_STRING_TEMPLATE_REPLACE_SYMBOL);

            if (string.IsNullOrEmpty(studyStringFormat))
            {
                Log.Error("[SpreadExpressionLegInfo] Not expected study string template '{0}' for commodity '{1}'. It is possible that wrong template '{2}' will be used.",
                          legInfo.StudyStringTemplate, legInfo.Commodity, STUDY_STRING_TEMPLATE_REPLACE_SYMBOL);
                // Fallback format: when no usable template exists, GetStudyString returns the
                // symbol name unchanged.
                studyStringFormat = "{0}";
            }

            _legInfo = legInfo;
            _studyStringFormat = studyStringFormat;
        }

        #region ILegInfo members

        bool ILegInfo.IsContractTypeSupported
        {
            get
            {
                // Only future, pit and spot contract types count as supported; every other type
                // yields false.
                return _legInfo.ContractType == EContractType.contTypeFuture || 
                       _legInfo.ContractType == EContractType.contTypePit ||
                       _legInfo.ContractType == EContractType.contTypeSpot;
            }
        }

        string ILegInfo.OperatorName
        {
            // A null operator name is turned into an empty string.
            get { return _legInfo.OperatorName ?? string.Empty; }
        }

        string ILegInfo.Commodity
        {
            get { return _legInfo.Commodity; }
        }

        double ILegInfo.PriceMultiplier
        {
            get { return _legInfo.PriceMultiplier; }
        }

        InstrumentTypes ILegInfo.InstrumentType
        {
            get
            {
                // Any nonzero IsPitContract value maps to FutureOption; zero maps to Future.
                return _legInfo.IsPitContract != 0 ? InstrumentTypes.FutureOption : InstrumentTypes.Future;
            }
        }

        string ILegInfo.RawName
        {
            get { return _legInfo.RawName; }
        }

        string ILegInfo.CommodityDisplayShort
        {
            get { return _legInfo.CommodityDisplayShort; }
        }

        string ILegInfo.CommodityDescription
        {
            get { return _legInfo.CommodityDescription; }
        }

        string ILegInfo.ContractDescription
        {
            get { return _legInfo.ContractDescription; }
        }

        string ILegInfo.RootSymbol
        {
            get { return _legInfo.RootSymbol; }
        }

        double ILegInfo.TradeRatio
        {
            get { return _legInfo.TradeRatio; }
        }

        string ILegInfo.GetStudyString(string symbolName)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbolName, "symbolName");

            return string.Format(_studyStringFormat, symbolName);
        }
        #endregion

        #region Private functions

        private static string getFormatString(string template, string replaceSymbol)
        {
            // Returns null when the template or placeholder is null or empty, or the template
            // lacks the placeholder; the constructor treats null as the signal to log and fall
            // back.
            if (string.IsNullOrEmpty(template) || string.IsNullOrEmpty(replaceSymbol) || !template.Contains(replaceSymbol))
            {
                return null;
            }

            // Every occurrence of the placeholder is replaced, so each one receives the same
            // symbol name.
            return template.Replace(replaceSymbol, "{0}");
        }
        #endregion
    }
}
