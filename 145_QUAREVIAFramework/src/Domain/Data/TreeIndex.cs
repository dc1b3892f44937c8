using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Position of an item in a tree: its index on each level, from the top level down. Tree
    /// indices sort as the items appear in the tree.
    /// </summary>
    public sealed class TreeIndex : IComparable<TreeIndex>
    {
        private readonly int[] _levelIndices;

        /// <summary>
        /// Creates a tree index.
        /// </summary>
        /// <param name="levelIndices">Index on each level, from the top level (level 1) down.</param>
        public TreeIndex(params int[] levelIndices)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(levelIndices, "levelIndices");
            _levelIndices = (int[])levelIndices.Clone();
        }

        /// <summary>
        /// Gets the index on a level.
        /// </summary>
        /// <param name="level">The level, 1 for the top level.</param>
        public int GetLevelIndex(int level)
        {
            QUAREVIAUtils.VerifyArgumentInRange(level, 1, _levelIndices.Length, "level");
            return _levelIndices[level - 1];
        }

        /// <summary>
        /// Compares level by level from the top; an index that is a prefix of the other comes
        /// first.
        /// </summary>
        public int CompareTo(TreeIndex other)
        {
            if (ReferenceEquals(other, null))
                return 1;
            for (int i = 0; i < _levelIndices.Length && i < other._levelIndices.Length; ++i)
            {
                int result = _levelIndices[i].CompareTo(other._levelIndices[i]);
                if (result != 0)
                    return result;
            }
            return _levelIndices.Length.CompareTo(other._levelIndices.Length);
        }
    }
}
