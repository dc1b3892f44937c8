/*
 * Assembles the text of a DOM request by filling a seven-slot template with clauses for value ids,
 * symbol, scale, notification mode, depth and detail. The first four clauses come from
 * CdpQueryUtility. The last three are built here and become empty strings when their option is
 * absent.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;

namespace QUAREVIA.Framework.Service.CdpClient.Dom
{
    internal static class DomDataQuery
    {
        /// <summary>
        /// Depth prices request format. {0} - indicates DOM value ids, {1} - indicates futures symbol, {2} indicates scale mode, {3} indicates notification mode, {4} indicates depth, {5} indicates detailed prices, {6} indicates detailed depth.
        /// </summary>
        private const string DOM_DATA_REQUEST_TEMPLATE = "request dom {0} for '{1}' {2} {3} {4} {5} {6}";

        public static string Build(string symbol, DomValueId domValueIds, PriceScale priceScale, int? domDepth, DetailedDomParameters detailedDomParameters, int? detailedDomDepth, DataUpdateMode updateMode, NotificationSpecification notificationSpecification)
        {
            string scaleModeStatement = CdpQueryUtility.GetScaleModeStatement(priceScale);

            // The template separates slots with single spaces, so each empty clause leaves an
            // extra space; for example, depth 10 with no detail ends the text with "depth 10"
            // followed by two spaces.
            return string.Format(DOM_DATA_REQUEST_TEMPLATE,
                CdpQueryUtility.GetDomValueIdsStatement(domValueIds),
                CdpQueryUtility.GetSymbolStatement(symbol),
                scaleModeStatement,
                CdpQueryUtility.GetNotificationModeStatement(updateMode, notificationSpecification),
                getDepthStatement(domDepth),
                getDetailedPricesStatement(detailedDomParameters),
                getDetialedPricesDepthStatement(detailedDomParameters, detailedDomDepth));
        }

        private static string getDepthStatement(int? domDepth)
        {
            // A null depth omits the clause. Otherwise the value is written as given with no range
            // check, so 10 yields "depth 10".
            if (!domDepth.HasValue)
            {
                return string.Empty;
            }

            return string.Format("depth {0}", domDepth.Value);
        }

        private static string getDetailedPricesStatement(DetailedDomParameters detailedDomParameters)
        {
            if (detailedDomParameters == DetailedDomParameters.None)
            {
                return string.Empty;
            }

            // The clause uses the enum's ToString text, so ForEachPrice gives "detailed
            // ForEachPrice".
            return "detailed " + detailedDomParameters.ToString();
        }

        private static string getDetialedPricesDepthStatement(DetailedDomParameters detailedDomParameters, int? detailedDomDepth)
        {
            // The clause is written whenever detailedDomDepth has a value, whatever the detail
            // parameters are; 5 gives "detailedDepth 5".
            if (!detailedDomDepth.HasValue)
            {
                return string.Empty;
            }

            return "detailedDepth " + detailedDomDepth.ToString();
        }
    }
}
