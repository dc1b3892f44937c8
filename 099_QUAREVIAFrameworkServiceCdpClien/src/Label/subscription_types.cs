using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Service.CdpClientContract.Label
{
	/// <summary>How interpreting <see cref="DataUpdateMode"/> from CDP 10+</summary>
	public class DataUpdateNotificationMode : IEquatable<DataUpdateNotificationMode>
	{
		/// <summary>No notification mode</summary>
		public static readonly DataUpdateNotificationMode NoNotificationMode = new DataUpdateNotificationMode(string.Empty);
		/// <summary>Notification based on collaboration with DataFlow (from CDP 10+)</summary>
		public static readonly DataUpdateNotificationMode SessionInheritedMode = new DataUpdateNotificationMode(string.Empty);

		private readonly string _notificationMode;

		/// <summary>Get or create properly formed <see cref="DataUpdateNotificationMode"/></summary>
		/// <param name="code">One of the notification mode variants (except Undefined)</param>
		/// <param name="consolidationInterval">Consolidation Interval in ms. Should be zero for all the notification modes without consolidation</param>
		/// <returns>The notification mode for the specified code.</returns>
		public static DataUpdateNotificationMode GetOrCreateNotificationMode(DataUpdateNotificationModeCode code,
			int consolidationInterval)
		{
			// None and SessionInherited return shared static instances. Only Consolidate builds a
			// new object, because it carries its own interval.
			switch (code)
			{
				case DataUpdateNotificationModeCode.None:
					return NoNotificationMode;
				case DataUpdateNotificationModeCode.Consolidate:
					// Each call yields a new instance. Equality rests on the text and the
					// interval, not on the reference, so two calls with the same interval compare
					// equal.
					return new ConsolidateAndPeriodDataUpdateNotificationMode(consolidationInterval);
				case DataUpdateNotificationModeCode.SessionInherited:
					return SessionInheritedMode;
				default:
					// Reports the unknown code through Verify. The null return is reached only if
					// Verify does not throw.
					QUAREVIAUtils.Verify(false, "Invalid notification mode code: {0}", code);
					return null;
			}
		}

		/// <summary>
		/// Comparer
		/// </summary>
		public virtual bool Equals(DataUpdateNotificationMode other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;

			// Compares the mode text ordinally, ignoring case.
			return string.Equals(_notificationMode, other._notificationMode, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Comparer
		/// </summary>
		public override bool Equals(object other)
		{
			return Equals(other as DataUpdateNotificationMode);
		}

		/// <summary>
		/// Hash code
		/// </summary>
		public override int GetHashCode()
		{
			return HashCodeUtility.hash(HashCodeUtility.SEED, _notificationMode);
		}

		/// <summary>
		/// To string
		/// </summary>
		public override string ToString()
		{
			return _notificationMode;
		}

		/// <summary>Constructor</summary>
		protected DataUpdateNotificationMode(string notificationMode)
		{
			_notificationMode = notificationMode;
		}
	}

	/// <summary>
	/// Consolidate and Period notification mode
	/// </summary>
	public sealed class ConsolidateAndPeriodDataUpdateNotificationMode : DataUpdateNotificationMode,
		IEquatable<ConsolidateAndPeriodDataUpdateNotificationMode>
	{
		/// <summary>Number of ms between notifications</summary>
		public int ConsolidationInterval { get; private set; }

		/// <summary>Constructor</summary>
		public ConsolidateAndPeriodDataUpdateNotificationMode(int consolidationInterval) : base(string.Format("{0} {1}",
			DataUpdateNotificationModeCode.Consolidate, consolidationInterval))
		{
			// Zero or negative intervals are rejected, so a consolidating mode always carries a
			// positive period. The text passed to the base, for example "Consolidate 500", is
			// built before this check runs.
			QUAREVIAUtils.VerifyArgument(consolidationInterval > 0, "consolidationInterval");
			ConsolidationInterval = consolidationInterval;
		}

		/// <summary>
		/// Comparer
		/// </summary>
		public bool Equals(ConsolidateAndPeriodDataUpdateNotificationMode other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;

			// The base text already contains the interval, so the interval check only repeats what
			// the text comparison decides.
			return base.Equals(other) && ConsolidationInterval == other.ConsolidationInterval;
		}

		/// <summary>
		/// Comparer
		/// </summary>
		public override bool Equals(DataUpdateNotificationMode other)
		{
			// Routes the base-typed overload to the typed one. A plain DataUpdateNotificationMode
			// given to this instance therefore becomes null there and compares unequal.
			return Equals(other as ConsolidateAndPeriodDataUpdateNotificationMode);
		}

		/// <summary>
		/// Comparer
		/// </summary>
		public override bool Equals(object other)
		{
			return Equals(other as ConsolidateAndPeriodDataUpdateNotificationMode);
		}

		/// <summary>
		/// Hash code
		/// </summary>
		public override int GetHashCode()
		{
			// Extends the base text hash with the interval so that it stays consistent with the
			// typed Equals.
			return HashCodeUtility.hash(base.GetHashCode(), ConsolidationInterval);
		}
	}

	/// <summary>
	/// Parameters to use when subscribing with the ISubscriptionService
	/// </summary>
	public sealed class LabelSubscriptionParameters : IEquatable<LabelSubscriptionParameters>
	{
		/// <summary>Constructor - subscription with default parameters</summary>
		public LabelSubscriptionParameters()
		{
			// Default parameters: continuous updates with a snapshot, no notification mode, no
			// session, an empty option context and an undefined error mode.
			DataUpdateMode = DataUpdateMode.ContinuousWithSnapshot;
			DataUpdateNotificationMode = DataUpdateNotificationMode.NoNotificationMode;
			SessionNumber = null;
			OptionContextId = Guid.Empty;
			ErrorMode = ErrorMode.NotDefined;
		}

		/// <summary>
		/// Getter/Setter for sub mode
		/// </summary>
		public DataUpdateMode DataUpdateMode { get; set; }

		/// <summary>
		/// Getter/Setter for sub notification mode
		/// </summary>
		public DataUpdateNotificationMode DataUpdateNotificationMode { get; set; }

		/// <summary>
		/// Getter/Setter for session number
		/// </summary>
		public int? SessionNumber { get; set; }

		/// <summary>
		/// Getter/Setter for option context id
		/// </summary>
		public Guid OptionContextId { get; set; }

		/// <summary>
		/// Getter/Setter for error mode
		/// </summary>
		public ErrorMode ErrorMode { get; set; }

		/// <summary>
		/// Comparer
		/// </summary>
		public bool Equals(LabelSubscriptionParameters other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;

			// The static object.Equals is used for the notification mode and the nullable session
			// number so that nulls on either side compare without throwing.
			return DataUpdateMode == other.DataUpdateMode &&
			       Equals(DataUpdateNotificationMode, other.DataUpdateNotificationMode) &&
			       Equals(SessionNumber, other.SessionNumber) &&
			       OptionContextId.Equals(other.OptionContextId) &&
			       ErrorMode == other.ErrorMode;
		}

		/// <summary>
		/// Comparer
		/// </summary>
		public override bool Equals(object other)
		{
			return Equals(other as LabelSubscriptionParameters);
		}

		/// <summary>
		/// Hash code
		/// </summary>
		public override int GetHashCode()
		{
			// Folds the same five members as Equals, in declaration order.
			return HashCodeUtility.hash(
				HashCodeUtility.hash(
					HashCodeUtility.hash(
						HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, DataUpdateMode),
							DataUpdateNotificationMode), SessionNumber), OptionContextId), ErrorMode);
		}

		/// <summary>
		/// To string
		/// </summary>
		public override string ToString()
		{
			return new ToStringUtility(typeof (LabelSubscriptionParameters))
				.Append("DataUpdateMode", DataUpdateMode)
				.Append("DataUpdateNotificationMode", DataUpdateNotificationMode)
				.Append("SessionNumber", SessionNumber)
				.Append("OptionContextId", OptionContextId)
				.Append("ErrorMode", ErrorMode)
				.ToString();
		}
	}
}
