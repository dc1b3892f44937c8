using System;

namespace QUAREVIA.Market.UI.SymbolGroup.Controls
{
    /// <remarks>Different group has the same organization, all groups are seperate symbols list.</remarks>
    public sealed class GroupInfo
    {
        private readonly string _name;
        private readonly bool _isReadOnly;

        /// <summary>Create the group info.</summary>
        /// <param name="name">The name of the group.</param>
        public GroupInfo(string name)
            : this(name, false)
        {
        }

        /// <summary>Create the group info.</summary>
        /// <param name="name">The name of the group.</param>
        /// <param name="isReadOnly">Is the group readonlyed.</param>
        public GroupInfo(string name, bool isReadOnly)
        {
            // After this check _name is never null or empty, so Equals, GetHashCode and ToString
            // use it without a null test.
            if (name == null)
                throw new ArgumentNullException("name");
            if (name.Length == 0)
                throw new ArgumentException("Empty group name.", "name");
            _name = name;
            _isReadOnly = isReadOnly;
        }

        /// <summary>Gets the name of the group.</summary>
        public string Name { get { return _name; } }

        /// <summary>Gets the value that indicates whether the group is readonly.</summary>
        public bool IsReadOnly { get { return _isReadOnly; } }

        /// <summary>Return the string that describes this instance.</summary>
        /// <returns>The string that describes this instance.</returns>
        public override string ToString()
        {
            return _name;
        }

        public override bool Equals(object obj)
        {
            GroupInfo groupInfo = obj as GroupInfo;
            // Equality is by name alone, ordinal and case-sensitive. IsReadOnly is ignored, so a
            // read-only group and a writable group with the same name are equal.
            return groupInfo != null && _name.Equals(groupInfo._name);
        }

        public override int GetHashCode()
        {
            // Hashes only the name, to stay consistent with Equals.
            return _name.GetHashCode();
        }
    }
}
