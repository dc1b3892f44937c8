/*
 * An indexed, enumerable sequence with a binary search that relies on items being ordered
 * consistently with the CompareDelegate.
 */
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClientContract
{
	public interface ISeries<TData> : IEnumerable<TData>
	{
		int Length { get; }
		TData this[int index] { get; }
		int BinarySearch<TValue>(CompareDelegate<TData, TValue> compareMethod, TValue value);
	}
}
