using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Service.CdpClientContract.Dom
{
	/// <summary>
	/// Specifies set of parameters for DomService.Subscribe method.
	/// </summary>
	public sealed class NotificationSpecification
	{
		/// <summary>Creates instance of <see cref="NotificationSpecification"/> containing specified values.</summary>
		/// <param name="notificationPeriod">Denotes notification frequency mode</param>
		/// <param name="snapshot">Denotes snapshot flag</param>
		public NotificationSpecification(int? notificationPeriod, bool snapshot)
		{
			NotificationPeriod = notificationPeriod;
			Snapshot = snapshot;
		}

		/// <summary>
		/// Denotes notification frequency mode.
		/// Possible values: Continuous mode (value of zero), Periodic mode (period in milliseconds), Predictive period compression.
		/// </summary>
		public int? NotificationPeriod { get; private set; }

		/// <summary>Denotes snapshot flag</summary>
		public bool Snapshot { get; private set; }

		#region Public members

		/// <summary>Overridden ToString</summary>
		public override string ToString()
		{
			// Without the snapshot flag the middle part is empty, leaving a double space.
			string snapshotPart = Snapshot ? "snapshot" : string.Empty;
			// For example, period 500 with snapshot gives "500 snapshot compress", and a null
			// period gives " snapshot compress".
			return string.Format("{0} {1} compress", NotificationPeriod, snapshotPart);
		}

		#endregion
	}
}
