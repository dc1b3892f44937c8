using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Xml.Schema;
using System.Xml.Serialization;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using QUAREVIA.Framework.Domain.Data.TypeConverters;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	/// <summary>
	/// This is a base class for classes keeping agent plugin configurations.
	/// </summary>
	/// <remarks>
	/// Note that default values for properties should be assigned right here not in inherited class.
	/// E.g. agent component creates configuration object by itself and does not use <see cref="CenterConfiguration"/> 
	/// and inherited classes which could be the sources for default values. If you have to create inherited class define default value in base class.
	/// Set actual values for properties like 'temp file path' by using system variables since system variables are resolved on the Agent's machine.
	/// </remarks>
	[Serializable] //we need this.
	public class BaseComponentConfiguration
	{
		/// <summary>
		/// <see cref="object.Equals"/>.
		/// </summary>
		/// <param name="obj">An object to be compared with current one.</param>
		/// <returns>True if the storage media are equal; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// Only StorageMedia is compared here; subclasses override this to compare all public
			// members.
			return (obj is BaseComponentConfiguration) && StorageMedia == ((BaseComponentConfiguration)obj).StorageMedia;
		}

		/// <summary>
		/// <see cref="object.GetHashCode"/>.
		/// </summary>
		/// <returns>Not implemented.</returns>
		public override int GetHashCode()
		{
			// Constant hash stays consistent with Equals because equal objects always hash alike.
			return 0;
		}

		/// <summary>
		/// <see cref="object.ToString"/>.
		/// </summary>
		/// <returns>Not implemented.</returns>
		public override string ToString()
		{
			// Returns an empty string, so logging a configuration prints nothing for it.
			return string.Empty;
		}

		/// <summary>
		/// <see cref="StorageMedia"/>
		/// </summary>
		public StorageMedia StorageMedia
		{
			get;
			set;
		} = StorageMedia.AsFile;

		/// <summary>
		/// <see cref="BaseComponentConfiguration"/>.
		/// </summary>
		public BaseComponentConfiguration()
		{
		}
	}

	/// <summary>
	/// This class stores configuration data for external agent plugins.
	/// </summary>
	// no schema for external plugins so they can easily change their configs.
	// they are responsible for their xml format and no other party will be able to validate it.
	[Serializable()]
	public class ExternalComponentConfiguration : BaseComponentConfiguration, IExpirationConfiguration
	{
		/// <summary>
		/// Checks eqaulity of the current object and the specified object. 
		/// </summary>
		/// <param name="obj">An object to compare to.</param>
		/// <returns>True if the objects are equal; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// Overrides the base comparison so every public member, not just StorageMedia, must
			// match; any other type compares as null.
			return ObjectUtil.AreEqual(this, obj as ExternalComponentConfiguration,
									   ObjectEqualityMode.PublicFieldsAndProperties);
		}

		/// <summary>
		/// <see cref="Object.GetHashCode"/>
		/// </summary>
		/// <returns>Not implemented.</returns>
		public override int GetHashCode()
		{
			return 0;
		}

		/// <summary>
		/// <see cref="IExpirationConfiguration.DataExpirationAge"/>
		/// </summary>
		[DisplayName("Data Expiration Age")]
		[Description("The age at which data collected by the component expires and should be deleted by the Cleaner job.")]
		public SerializableTimeSpan DataExpirationAge
		{
			get;
			set;
		} = TimeSpan.FromDays(180);

		/// <summary>
		/// Meant to be no greater than DataExpirationAge, but nothing here enforces that; both
		/// default to 180 days.
		/// </summary>
		[DisplayName("Raw Data Expiration Age")]
		[Description("The age at which raw data (binary files) collected by the component expires and should be deleted by the Cleaner job. The value of Raw Data Expiration Age can not be greater than the value of Data Expiration Age, because value of Raw Data Expiration Age is responsible for removal raw data, but Data Expiration Age is responsible for removal action history data wholly.")]
		public SerializableTimeSpan RawDataExpirationAge
		{
			get;
			set;
		} = TimeSpan.FromDays(180);
	}
}
