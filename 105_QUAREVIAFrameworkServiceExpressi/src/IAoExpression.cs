namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
    /// <summary>
    /// Represents interface of AO expression
    /// </summary>
    public interface IAoExpression
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        string Id { get; }
    }
}
