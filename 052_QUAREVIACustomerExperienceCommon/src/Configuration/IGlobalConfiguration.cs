namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    /// <summary>Info with global configuration ID</summary>
    public interface IGlobalConfiguration
    {
        /// <summary>Global configuration ID (PK)</summary>
        GlobalConfigurationId ID { get; set; }        
    }
}
