using QUAREVIA.Framework.Core.Utility;
using System;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup
{
	/// <summary>
	/// Represents a month (YYYY-MM) description
	/// </summary>
	public sealed class MonthData : IEquatable<MonthData>
	{
		/// <summary>Constructor</summary>
		/// <param name="month">Month Number (MM)</param>
		/// <param name="year">Year Number (YYYY)</param>
		public MonthData(int month, int year)
		{
			// Month is limited to 1 to 12.
			QUAREVIAUtils.VerifyArgument(month >= 1 && month <= 12, "month");
			// Year is limited to 1900 to 2099. For example, (13, 2024) and (5, 2100) both fail.
			QUAREVIAUtils.VerifyArgument(year >= 1900 && year <= 2099, "year");
			Month = month;
			Year = year;
		}

		/// <summary>Get the Month number</summary>
		public int Month { get; private set; }

		/// <summary>Get the Year number</summary>
		public int Year { get; private set; }

		/// <summary>
		/// Equals method
		/// </summary>
		/// <param name="other">the MonthData to compare it with</param>
		public bool Equals(MonthData other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;

			// Compares by value, so new MonthData(3, 2024) equals any other MonthData(3, 2024).
			return Month == other.Month &&
			       Year == other.Year;
		}

		/// <summary>
		/// Equals method
		/// </summary>
		/// <param name="other">the MonthData to compare it with</param>
		public override bool Equals(object other)
		{
			return Equals(other as MonthData);
		}
		
		/// <summary>
		/// hash function
		/// </summary>
		public override int GetHashCode()
		{
			// Hashes month then year, the same pair as Equals.
			return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, Month), Year);
		}

		/// <summary>
		/// To string method
		/// </summary>
		public override string ToString()
		{
			// Shows year before month to read as YYYY-MM.
			return new ToStringUtility(typeof(MonthData))
				.Append("Year", Year)
				.Append("Month", Month)
				.ToString();
		}
	}

	/// <summary>
	/// Parameters controlling set of options subscribed to according to options group subscription mode
	/// </summary>
	public sealed class OptionGroupSubscriptionParameters : IEquatable<OptionGroupSubscriptionParameters>
	{
		/// <summary>The empty option group parameters</summary>
		public static readonly OptionGroupSubscriptionParameters Empty = new OptionGroupSubscriptionParameters(null, null, null, null, null);

		/// <summary>Getter for options type (call and/or put (if applicable))</summary>
		public OptionType? OptionType { get; private set; }

		/// <summary>Getter for first series month (if specified) or null</summary>
		public MonthData FirstSeriesMonth { get; private set; }

		/// <summary>Getter for last series month (if specified) or null</summary>
		public MonthData LastSeriesMonth { get; private set; }

		/// <summary>Getter for first series number (if specified) or null</summary>
		public int? FirstSeriesNumber { get; private set; }

		/// <summary>Getter for last series number (if specified) or null</summary>
		public int? LastSeriesNumber { get; private set; }

		/// <summary>Constructor</summary>
		/// <param name="optionType">Option type</param>
		/// <param name="firstSeriesMonth">First month of options</param>
		/// <param name="lastSeriesMonth">Last month of options</param>
		/// <param name="firstSeriesNumber">First number of options</param>
		/// <param name="lastSeriesNumber">Last number of options</param>
		public OptionGroupSubscriptionParameters(OptionType? optionType, MonthData firstSeriesMonth, MonthData lastSeriesMonth, int? firstSeriesNumber, int? lastSeriesNumber)
		{
			// A month range needs both ends or neither. Giving only a first month fails.
			QUAREVIAUtils.VerifyArgument(firstSeriesMonth == null && lastSeriesMonth == null || firstSeriesMonth != null && lastSeriesMonth != null, "Both or none of the firstSeriesMonth and lastSeriesMonth shall be provided.");
			// The same both-or-neither rule applies to series numbers.
			QUAREVIAUtils.VerifyArgument(firstSeriesNumber == null && lastSeriesNumber == null || firstSeriesNumber != null && lastSeriesNumber != null, "Both or none of the firstSeriesNumber and lastSeriesNumber shall be provided.");
			// A filter is by months or by numbers, never both. Empty passes all three checks with
			// every argument null.
			QUAREVIAUtils.VerifyArgument(firstSeriesMonth == null || firstSeriesNumber == null, "Both series months and number can not be provided.");
			OptionType = optionType;
			FirstSeriesMonth = firstSeriesMonth;
			LastSeriesMonth = lastSeriesMonth;			
			FirstSeriesNumber = firstSeriesNumber;
			LastSeriesNumber = lastSeriesNumber;
		}

		/// <summary>
		/// Comparison
		/// </summary>
		/// <param name="other">the OptionGroupSubscriptionParameters to compare it with</param>
		public bool Equals(OptionGroupSubscriptionParameters other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;

			// The static Equals handles null months. Nullable ints compare with lifted ==, so null
			// equals null and null differs from any value.
			return OptionType == other.OptionType &&
			       Equals(FirstSeriesMonth, other.FirstSeriesMonth) &&
			       Equals(LastSeriesMonth, other.LastSeriesMonth) &&
			       FirstSeriesNumber == other.FirstSeriesNumber &&
			       LastSeriesNumber == other.LastSeriesNumber;
		}

		/// <summary>
		/// Equality
		/// </summary>
		public override bool Equals(object other)
		{
			return Equals(other as OptionGroupSubscriptionParameters);
		}
		
		/// <summary>
		/// hash
		/// </summary>
		public override int GetHashCode()
		{
			// Folds the same five members as Equals, in constructor order.
			return
				HashCodeUtility.hash(
					HashCodeUtility.hash(
						HashCodeUtility.hash(
							HashCodeUtility.hash(
								HashCodeUtility.hash(HashCodeUtility.SEED, OptionType),
								FirstSeriesMonth), LastSeriesMonth), FirstSeriesNumber), LastSeriesNumber);
		}

		/// <summary>
		/// To string
		/// </summary>
		public override string ToString()
		{
			return new ToStringUtility(typeof(OptionGroupSubscriptionParameters))
				.Append("OptionType", OptionType)
				.Append("FirstSeriesMonth", FirstSeriesMonth)
				.Append("LastSeriesMonth", LastSeriesMonth)
				.Append("FirstSeriesNumber", FirstSeriesNumber)
				.Append("LastSeriesNumber", LastSeriesNumber)
				.ToString();
		}
	}
}
