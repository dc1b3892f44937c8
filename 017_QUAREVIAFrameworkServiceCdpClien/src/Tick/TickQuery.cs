using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract.Tick;
using static QUAREVIA.Framework.Service.CdpClient.CdpQueryUtility;
using static QUAREVIA.Framework.Service.CdpClientContract.Tick.TickAttributes;

namespace QUAREVIA.Framework.Service.CdpClient.Tick
{
    /// <summary>
    /// Defines tick request query fields.
    /// </summary>
    internal sealed class TickQuery
    {
        /// <summary>
        /// {0} takes the attribute list and {1} the symbol statement; the request asks for ticks
        /// from now on with notification.
        /// </summary>
        private const string TICK_REQUEST_TEMPLATE = "Request ticks {0} for '{1}' range since " +
          "now notify";

        /// <summary>
        /// Provides request string for getting complete tick information for legacy symbol.
        /// </summary>
        /// <param name="symbol">Legacy symbol name.</param>
        /// <returns>CDP ticks request.</returns>
        public static string Build(string symbol)
        {
            // Goes through the same None check as the explicit overload, using AllAvailable as the
            // attribute set.
            return string.Format(TICK_REQUEST_TEMPLATE,
                getAllAvailableTickAttributes(),
                GetSymbolStatement(symbol));
        }

        /// <summary>
        /// Provides request string for getting tick attributes for legacy symbol.
        /// </summary>
        /// <param name="symbol">Legacy symbol name.</param>
        /// <param name="attributes">Requested tick attributes.</param>
        /// <returns>CDP ticks request.</returns>
        public static string Build(string symbol, TickAttributes attributes)
        {
            return string.Format(TICK_REQUEST_TEMPLATE,
                getRequestedAttributes(attributes),
                GetSymbolStatement(symbol));
        }

        // Formats attributes enumeration for CDP request.
        private static string getRequestedAttributes(TickAttributes tickAttributes)
        {
            // None would leave the attribute slot empty, so it is rejected before any request text
            // is built.
            QUAREVIAUtils.VerifyArgument(tickAttributes != TickAttributes.None,
                "Invalid tick attributes.");

            return GetTickAttributesStatement(tickAttributes);
        }

        // Formats all attributes enumeration for CDP request.
        private static string getAllAvailableTickAttributes()
        {
            // Routed through getRequestedAttributes so AllAvailable gets the same validation and
            // formatting as caller-supplied flags.
            return getRequestedAttributes(AllAvailable);
        }
    }
}
