namespace QUAREVIA.Metadata.Service.Provisioning.Configuration
{
    /// <summary>
    /// The segments configuration that provisioning keeps for the system.
    /// </summary>
    public interface ISegmentsConfiguration
    {
        /// <summary>
        /// Gets the segments configuration XML; failures are thrown as provisioning exceptions.
        /// </summary>
        string GetSegmentsConfiguration();
    }
}
