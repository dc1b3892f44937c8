using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Represents item of the checkin filter field.
    /// </summary>
    public class FilterFieldItemData: IComparable<FilterFieldItemData>
    {
        /// <summary>
        /// Readonly and validated non-empty in the constructor, so CompareTo never dereferences
        /// null.
        /// </summary>
        private readonly string _itemValue;

        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        /// <param name="itemValue">
        /// The value of the item.
        /// </param>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="itemValue"/> is null or an empty string (""). 
        /// </exception>
        public FilterFieldItemData(string itemValue)
        {
            // Rejects null and empty values; the message argument is only the parameter name.
            QUAREVIAUtils.Verify(!string.IsNullOrEmpty(itemValue), "itemValue");
            _itemValue = itemValue;
        }

        /// <summary>
        /// Gets the value of the item.
        /// </summary>
        public string ItemValue
        {
            get { return _itemValue; }
        }

        /// <summary>
        /// See <see cref="System.Object.Equals(object)" />.
        /// </summary>
        /// <param name="obj">
        /// <inheritdoc cref="System.Object.Equals(object)" />
        /// </param>
        /// <returns>
        /// <inheritdoc cref="System.Object.Equals(object)" />
        /// </returns>
        public override bool Equals(object obj)
        {
            FilterFieldItemData itemData = obj as FilterFieldItemData;
            if (itemData == null)
            {
                return false;
            }
            // Ordinal, case-sensitive string equality.
            return _itemValue == itemData._itemValue;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <returns>
        /// Always 0.
        /// </returns>
        public override int GetHashCode()
        {
            // Constant hash keeps hash collections consistent with value equality at the cost of
            // linear lookups.
            return 0;
        }

        /// <summary>
        /// See <see cref="System.IComparable{T}.CompareTo(T)" />.
        /// </summary>
        /// <param name="other">
        /// <inheritdoc cref="System.IComparable{T}.CompareTo(T)" />
        /// </param>
        /// <returns>
        /// <inheritdoc cref="System.IComparable{T}.CompareTo(T)" />
        /// </returns>
        public int CompareTo(FilterFieldItemData other)
        {
            if (other == null)
            {
                // A null other sorts before this item.
                return 1;
            }

            // Uses culture-sensitive string comparison, unlike the ordinal comparison in Equals,
            // so ordering and equality can disagree for some strings.
            return ItemValue.CompareTo(other.ItemValue);
        }
    }
}
