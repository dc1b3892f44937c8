/*
 * Orders row serialization records: by tree index under the same parent index, otherwise by the
 * parents' tree index, with a parented row placed after one without.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor
{
	using System.Collections.Generic;

	using QUAREVIA.Framework.Core.Utility;

	/// <summary>
	/// Compares two instances of <see cref="RowSerializationInfo" />.
	/// </summary>
	internal sealed class RowSerializationInfoComparer : IComparer<RowSerializationInfo>
	{
		int IComparer<RowSerializationInfo>.Compare(RowSerializationInfo x, RowSerializationInfo y)
		{
			x.VerifyArgumentNotNull(nameof(x));
			y.VerifyArgumentNotNull(nameof(y));

			if (x.ParentIndex == y.ParentIndex)
			{
				// The sign of the difference sets the order. Tree indexes 3 and 5 return -2, which
				// puts x first.
				return x.TreeIndex - y.TreeIndex;
			}
			else if (x.Parent != null && y.Parent != null)
			{
				return x.Parent.TreeIndex - y.Parent.TreeIndex;
			}
			else if (x.Parent != null)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}
	}
}
