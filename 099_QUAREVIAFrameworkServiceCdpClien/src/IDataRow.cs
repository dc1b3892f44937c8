/*
 * Read access to one row of values by column index. The nullable accessors read a column as an
 * optional typed value, the plain ones as a direct value, and the indexer gives the raw object.
 * Length gives the column count, and IsCompleted reports a completion flag.
 */
using System;

namespace QUAREVIA.Framework.Service.CdpClientContract
{
	public interface IDataRow
	{
		bool IsCompleted { get; }

		int Length { get; }

		object this[int index] { get; }

		double? AsNullableDouble(int index);

		decimal? AsNullableDecimal(int index);

		int? AsNullableInt32(int index);

		uint? AsNullableUInt32(int index);

		short? AsNullableInt16(int index);

		long? AsNullableInt64(int index);

		ulong? AsNullableUInt64(int index);

		DateTime? AsNullableUtcTime(int index);

		DateTime? AsNullableDate(int index);

		DateTime? AsNullableUtcDateTime(int index);

		TimeSpan? AsNullableTimeSpan(int index);

        byte AsByte(int index);

        short AsInt16(int index);

		int AsInt32(int index);

		long AsInt64(int index);

		double AsDouble(int index);

		decimal AsDecimal(int index);

		DateTime AsUtcDateTime(int index);

		TimeSpan AsTimeSpan(int index);

		string AsString(int index);

		bool AsBool(int index);
	}
}
