/*
 * Computes the differences between two integer arrays with a divide-and-conquer
 * longest-common-subsequence search. DiffInt wraps each array in a DiffData whose Modified flags
 * start false. lcs recursively trims matching ends, splits the remaining range at a middle point
 * found by sms, and marks unmatched positions as it goes. createDiffs then scans both flag arrays
 * together to group adjacent changes into DiffItem runs. The two work vectors are allocated once
 * and shared by every recursive call.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	public class Diff
	{
		#region Inner Classes/Structures
		private class DiffData
		{
			#region Data members
			public readonly int Length;
			public readonly int[] Data;
			public readonly bool[] Modified;
			#endregion

			#region Constructors
			internal DiffData(int[] data)
			{
				this.Data = QUAREVIAUtils.EnsureArgumentNotNull(data, "data");
				this.Length = data.Length;
				this.Modified = new bool[this.Length + 2];
			}
			#endregion
		}
		#endregion

		#region Methods
		public static DiffItem[] DiffInt(int[] arrayA, int[] arrayB)
		{
			DiffData dataA = new DiffData(arrayA);
			DiffData dataB = new DiffData(arrayB);
			// The vectors hold one entry per diagonal. Diagonals span roughly plus or minus max,
			// so 2*max+2 slots cover them once they are shifted by an offset.
			int max = dataA.Length + dataB.Length + 1;
			int[] downVector = new int[2 * max + 2];
			int[] upVector = new int[2 * max + 2];
			Diff.lcs(dataA, 0, dataA.Length, dataB, 0, dataB.Length, downVector, upVector);
			return createDiffs(dataA, dataB);
		}

		/// <summary>
		/// Finds a point on the middle snake of the given ranges. It runs a forward search from the
		/// lower corner and a reverse search from the upper corner, one edit distance d at a time,
		/// until the furthest-reaching paths on some diagonal meet. It returns that point as the
		/// index in A (First) and the index in B (Second).
		/// </summary>
		private static Pair<int> sms(DiffData dataA, int lowerA, int upperA, DiffData dataB, int lowerB, int upperB, IList<int> downVector, IList<int> upVector)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(dataA, "dataA");
			QUAREVIAUtils.VerifyArgumentNotNull(dataB, "dataB");
			QUAREVIAUtils.VerifyArgumentNotNull(downVector, "downVector");
			QUAREVIAUtils.VerifyArgumentNotNull(upVector, "upVector");

			int max = dataA.Length + dataB.Length + 1;
			int downK = lowerA - lowerB;
			int upK = upperA - upperB;
			// When the length difference is odd, the paths can first meet during a forward step;
			// otherwise they meet during a reverse step. This decides which loop runs the overlap
			// test.
			bool oddDelta = ((upperA - lowerA - (upperB - lowerB)) & 1) != 0;
			// The offsets map diagonal k to index max+(k-downK) or max+(k-upK), which keeps
			// negative diagonals inside the arrays.
			int downOffset = max - downK;
			int upOffset = max - upK;
			int maxD = ((upperA - lowerA + upperB - lowerB) / 2) + 1;

			// Seeds the diagonal next to each start, so that at d=0 the forward path begins at
			// lowerA and the reverse path begins at upperA.
			downVector[downOffset + downK + 1] = lowerA;
			upVector[upOffset + upK - 1] = upperA;

			int k, x, y;
			for (int d = 0; d <= maxD; d++)
			{
				// Extend the forward path.
				for (k = downK - d; k <= downK + d; k += 2)
				{
					// Find the only or better starting point.
					if (k == downK - d)
					{
						x = downVector[downOffset + k + 1]; // down
					}
					else
					{
						x = downVector[downOffset + k - 1] + 1; // right
						if (k < (downK + d) && downVector[downOffset + k + 1] >= x)
						{
							x = downVector[downOffset + k + 1]; // down
						}
					}
					y = x - k;
					// Find the end of the furthest reaching forward D-path in diagonal k.
					while (x < upperA && y < upperB && dataA.Data[x] == dataB.Data[y])
					{
						x++;
						y++;
					}
					downVector[downOffset + k] = x;
					// Overlap ?
					if (oddDelta && (upK - d) < k && k < (upK + d))
					{
						if (upVector[upOffset + k] <= downVector[downOffset + k])
						{
							return new Pair<int>(downVector[downOffset + k], downVector[downOffset + k] - k);
						}
					}
				}

				// Extend the reverse path.
				for (k = upK - d; k <= upK + d; k += 2)
				{
					// Find the only or better starting point.
					if (k == upK + d)
					{
						x = upVector[upOffset + k - 1]; // up
					}
					else
					{
						x = upVector[upOffset + k + 1] - 1; // left
						if (k > (upK - d) && upVector[upOffset + k - 1] < x)
						{
							x = upVector[upOffset + k - 1]; // up
						}
					}
					y = x - k;
					while (x > lowerA && y > lowerB && dataA.Data[x - 1] == dataB.Data[y - 1])
					{
						x--;
						y--; // diagonal
					}
					upVector[upOffset + k] = x;
					// Overlap ?
					if (!oddDelta && (downK - d) <= k && k <= (downK + d))
					{
						if (upVector[upOffset + k] <= downVector[downOffset + k])
						{
							return new Pair<int>(downVector[downOffset + k], downVector[downOffset + k] - k);
						}
					}
				}
			}

			// Reached only if no overlap is found within maxD rounds.
			throw new InvalidOperationException("The algorithm should never come here.");
		}

		/// <summary>
		/// Marks every item of A and B in the given ranges that is not part of the common
		/// subsequence.
		/// </summary>
		private static void lcs(DiffData dataA, int lowerA, int upperA, DiffData dataB, int lowerB, int upperB, IList<int> downVector, IList<int> upVector)
		{
			// Find the matching prefix.
			while (lowerA < upperA && lowerB < upperB && dataA.Data[lowerA] == dataB.Data[lowerB])
			{
				lowerA++;
				lowerB++;
			}

			// Find the matching suffix.
			while (lowerA < upperA && lowerB < upperB && dataA.Data[upperA - 1] == dataB.Data[upperB - 1])
			{
				upperA--;
				upperB--;
			}

			// Add the unmatched items of B
			if (lowerA == upperA)
			{
				while (lowerB < upperB)
				{
					dataB.Modified[lowerB++] = true;
				}
				return;
			}
			// Add the unmatched items of A
			if (lowerB == upperB)
			{
				while (lowerA < upperA)
				{
					dataA.Modified[lowerA++] = true;
				}
				return;
			}

			Pair<int> middle = Diff.sms(dataA, lowerA, upperA, dataB, lowerB, upperB, downVector, upVector);

			// Both halves share the same work vectors. sms writes each entry it reads within the
			// same call, so no clearing is needed between calls.
			Diff.lcs(dataA, lowerA, middle.First, dataB, lowerB, middle.Second, downVector, upVector);
			Diff.lcs(dataA, middle.First, upperA, dataB, middle.Second, upperB, downVector, upVector);
		}

		/// <summary>
		/// Walks both arrays in step. Unmodified pairs are skipped together. At a change, each
		/// index runs past its modified items, or past all remaining items once the other array is
		/// exhausted. Each run becomes one DiffItem holding start positions and counts, such as
		/// (1,1,1,1) for the example above.
		/// </summary>
		private static DiffItem[] createDiffs(DiffData dataA, DiffData dataB)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(dataA, "dataA");
			QUAREVIAUtils.VerifyArgumentNotNull(dataB, "data");

			List<DiffItem> list = new List<DiffItem>();
			int startA, startB;

			int indexA = 0, indexB = 0;
			while (indexA < dataA.Length || indexB < dataB.Length)
			{
				if ((indexA < dataA.Length) && (!dataA.Modified[indexA])
					&& (indexB < dataB.Length) && (!dataB.Modified[indexB]))
				{
					// Equal item
					indexA++;
					indexB++;
				}
				else
				{
					// Different item
					startA = indexA;
					startB = indexB;

					while (indexA < dataA.Length && (indexB >= dataB.Length || dataA.Modified[indexA]))
						indexA++;

					while (indexB < dataB.Length && (indexA >= dataA.Length || dataB.Modified[indexB]))
						indexB++;

					if ((startA < indexA) || (startB < indexB))
					{
						// store a new difference-item
						DiffItem aDif = new DiffItem(startA, startB, indexA - startA, indexB - startB);
						list.Add(aDif);
					}
				}
			}
			return list.ToArray();
		}
		#endregion
	}

	/// <summary>
	/// Describes one changed run: StartA and ChangesA locate the items of A being replaced, and
	/// StartB and ChangesB locate the items of B that take their place.
	/// </summary>
	public struct DiffItem
	{
		#region Data members
		public readonly int StartA;
		public readonly int StartB;
		public readonly int ChangesA;
		public readonly int ChangesB;
		#endregion

		#region Constructors
		public DiffItem(int startA, int startB, int changesA, int changesB)
		{
			this.StartA = startA;
			this.StartB = startB;
			this.ChangesA = changesA;
			this.ChangesB = changesB;
		}
		#endregion
	}
}
