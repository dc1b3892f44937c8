namespace QUAREVIA.Framework.Service.CdpClient.ConsolidationMode
{
    /// <summary>
    /// Defines consolidation request query fields.
    /// </summary>
    internal static class ConsolidationModeQuery
    {
        private const string CONSOLIDATION_MODE_REQUEST_TEMPLATE = "sysconfig consolidateModeInterval {0}";

        /// <summary>
        /// Provides request string for setting consolidation mode interval.
        /// </summary>
        /// <param name="consolidateModeInterval">Consolidation interval.</param>
        /// <returns>CDP request.</returns>
        public static string Build(int consolidateModeInterval)
        {
            // Not validated, so zero or negative values are sent as they are; for example, 500
            // gives "sysconfig consolidateModeInterval 500".
            return string.Format(CONSOLIDATION_MODE_REQUEST_TEMPLATE,
                consolidateModeInterval);
        }
    }
}
