namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    /// <summary>Enumeration of all ID for global configuration pack</summary>
    public enum GlobalConfigurationId
    {
        /// <summary>Storage configuration ID</summary>
        StorageConfiguration = 2,

        /// <summary>Center configuration ID</summary>
        CenterConfiguration = 1        
    }
}
