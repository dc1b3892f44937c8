namespace QUAREVIA.Framework.Core.ComponentsContract
{
    /// <summary>
    /// Configuration of a system as provisioning hands it out: the component configuration XML and
    /// the system's identity.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets the component configuration XML of the system.
        /// </summary>
        string GetConfigurationXML();

        /// <summary>
        /// Gets the system id.
        /// </summary>
        int GetSystemId();

        /// <summary>
        /// Sets the system id.
        /// </summary>
        void SetSystemId(int newSystemId);

        /// <summary>
        /// Gets the system type.
        /// </summary>
        SystemTypeCode GetSystemType();

        /// <summary>
        /// Gets the system version.
        /// </summary>
        string GetSystemVersion();
    }
}
