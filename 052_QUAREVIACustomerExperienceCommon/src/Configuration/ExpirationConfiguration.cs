/*
 * Holds two expiration ages as auto-properties, one for collected data and one for raw binary
 * data, each with a display name and description for property editors. Each property is an
 * automatically implemented get and set with no logic of its own.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	public class ExpirationConfiguration : IExpirationConfiguration
	{
		[DisplayName("Data Expiration Age"), Description("The age at which data collected by the pac component expires and should be deleted by the Cleaner job.")]
		public QUAREVIA.Framework.Domain.DataContract.SerializableTimeSpan DataExpirationAge
		{
			get; 
			set;
		}

		[DisplayName("Raw Data Expiration Age"), Description("The age at which raw data (binary files) collected by the component expires and should be deleted by the Cleaner job. The value of Raw Data Expiration Age can not be greater than the value of Data Expiration Age, because value of Raw Data Expiration Age is responsible for removal raw data, but Data Expiration Age is responsible for removal action history data wholly.")]
		public QUAREVIA.Framework.Domain.DataContract.SerializableTimeSpan RawDataExpirationAge
		{
			get; 
			set;
		}
	}
}
