/*
 * Describes an option month as a letter month code plus a year string, and derives the numeric
 * month and year from them. It converts to the service's month data, compares by both strings, and
 * serializes them after a version byte.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract;
using System;
using InstrumentGroup = QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;

namespace QUAREVIA.Options.OptionWindow.Domain
{
	public sealed class MonthSpecification : IEquatable<MonthSpecification>, IArchiveSerializable
	{
		public static readonly MonthSpecification Empty =
			new MonthSpecification();

		public MonthSpecification()
		{
			MonthCode = string.Empty;
			Year = string.Empty;
		}

		public MonthSpecification(string monthCode, string year)
		{
			// Null inputs become empty strings, so MonthCode and Year are never null after either
			// constructor.
			MonthCode = monthCode ?? string.Empty;
			Year = year ?? string.Empty;
		}

		public int Month
		{
			get
			{
				// Only a single-letter code is looked up, case-insensitively. Any other length
				// maps to '\0' and then to 0, which is logged each time Month is read.
				char monthCodeChar = MonthCode.Length == 1 ? char.ToUpperInvariant(MonthCode[0]) : '\0';

				int month = (('A' <= monthCodeChar) && (monthCodeChar <= 'Z')) ? MONTH_NUMBERS[monthCodeChar - 'A'] : 0;

				if (month == 0)
				{
					Log.Error("[MonthSpecification.Month] Unknown month code: '{0}'.", MonthCode);
				}

				return month;
			}
		}

		public string MonthCode { get; private set; }

		public string Year { get; private set; }

		public int YearFull
		{
			get
			{
				int yearFull;
				// An unparseable or empty Year gives -1, and YearCode is then -1 too because the
				// C# remainder keeps the sign. Year "123" gives 123 and YearCode 23.
				return int.TryParse(Year, out yearFull) ? yearFull : -1;
			}
		}

		public int YearCode { get { return YearFull % 100; } }

		public InstrumentGroup.MonthData ToMonthData()
		{
			return new InstrumentGroup.MonthData(Month, YearFull);
		}

		#region IEquatable

		public bool Equals(MonthSpecification other)
		{
			if ((other == null))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// This is an ordinal, case-sensitive string comparison, so codes "f" and "F" are
			// unequal even though Month maps both to the same number.
			return MonthCode == other.MonthCode && Year == other.Year;
		}

		#endregion IEquatable

		#region Object overrides

		public override bool Equals(object obj)
		{
			return Equals(obj as MonthSpecification);
		}

		public override int GetHashCode()
		{
			int hash = HashCodeUtility.SEED;

			hash = HashCodeUtility.hash(hash, MonthCode);
			hash = HashCodeUtility.hash(hash, Year);

			return hash;
		}

		public override string ToString()
		{
			return new ToStringUtility(typeof(MonthSpecification)).
				Append("MonthCode", MonthCode).
				Append("Year", Year).
				ToString();
		}

		#endregion Object overrides

		#region IArchiveSerializable

		private const byte SERIALIZATION_VERSION = 1;

		/// <summary>
		/// Writes MonthCode before Year, and Deserialize must read them in the same order.
		/// </summary>
		public void Serialize(IBitWriter archive)
		{
			archive.WriteByte(SERIALIZATION_VERSION);
			archive.WriteString(MonthCode);
			archive.WriteString(Year);
		}

		public void Deserialize(IBitReader archive)
		{
			byte version = archive.ReadByte();
			if (version == SERIALIZATION_VERSION)
			{
				MonthCode = archive.ReadString();
				Year = archive.ReadString();
			}
			else
			{
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(MonthSpecification));
			}
		}
		#endregion IArchiveSerializable

		private static readonly int[] MONTH_NUMBERS =
		{
			 0,  0,  0,  0,  0,  1,
			 2,  3,  0,  4,  5,  0,
			 6,  7,  0,  0,  8,  0,
			 0,  0,  9, 10,  0, 11,
			 0, 12,
		};
	}
}
