namespace QUAREVIA.Metadata.System.Provisioning.DB.Domain
{
	/// <summary>
	/// Contains information about provisioning changes that was caused by 
	/// some software state (versioning key) change.
	/// </summary>
	public class ProvisioningAtVersioningInfo
	{
		/// <summary>
		/// Provisioning key found for the requested versioning key.
		/// </summary>
		public readonly int ProvisioningKey;
		/// <summary>
		/// Versioning key the procedure actually used, which may differ from the one requested.
		/// </summary>
		public readonly int ActualVersioningKey;

		public ProvisioningAtVersioningInfo(int provisioningKey, int actualVersioningKey)
		{
			ProvisioningKey = provisioningKey;
			ActualVersioningKey = actualVersioningKey;
		}
	}
}
