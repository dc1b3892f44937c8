namespace QUAREVIA.Framework.Service.RtdLinkBuilderContract
{
    /// <summary>
    /// Builds the Excel RTD link text of a symbol's value.
    /// </summary>
    public interface IRtdLinkBuilder
    {
        /// <summary>
        /// The RTD link of the value named <paramref name="labelName"/> of <paramref name="symbol"/>;
        /// empty when it can't be built.
        /// </summary>
        string BuildLink(string symbol, string labelName);
    }
}
