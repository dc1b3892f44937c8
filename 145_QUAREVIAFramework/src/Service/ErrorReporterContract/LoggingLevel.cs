namespace QUAREVIA.Framework.Service.ErrorReporterContract
{
    /// <summary>
    /// Level of a reported error.
    /// </summary>
    public enum LoggingLevel
    {
    }
}
