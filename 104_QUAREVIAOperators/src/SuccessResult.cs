namespace QUAREVIA.Operators
{
    /// <summary>
    /// Result of IOperator.Initialize when the operator keeps no extra steps.
    /// </summary>
    public enum SuccessResult
    {
        Success = 0
    }
}
