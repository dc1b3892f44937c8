using System.ComponentModel;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
    /// <summary>Contract for configuration with expiration options</summary>
    public interface IExpirationConfiguration
    {
        /// <summary>The age at which data collected by the pac component expires and should be deleted by the Cleaner job.</summary>
        [DisplayName("Data Expiration Age"), Description("The age at which data collected by the pac component expires and should be deleted by the Cleaner job.")]
        SerializableTimeSpan DataExpirationAge { get; set; }

        /// <summary>The age at which raw data (binary files) collected by the component expires and should be deleted by the Cleaner job. The value of Raw Data Expiration Age can not be greater than the value of Data Expiration Age, because value of Raw Data Expiration Age is responsible for removal raw data, but Data Expiration Age is responsible for removal action history data wholly.</summary>
        [DisplayName("Raw Data Expiration Age"), Description("The age at which raw data (binary files) collected by the component expires and should be deleted by the Cleaner job. The value of Raw Data Expiration Age can not be greater than the value of Data Expiration Age, because value of Raw Data Expiration Age is responsible for removal raw data, but Data Expiration Age is responsible for removal action history data wholly.")]
        SerializableTimeSpan RawDataExpirationAge { get; set; }
    }
}
