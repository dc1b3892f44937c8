/*
 * Holds one column's identity, display names, prefix and the categories it belongs to, and answers
 * two filter questions: does its search text contain every typed word, and does it belong to the
 * chosen categories and subcategories. Columns sort by the index passed at construction, so a
 * sorted list follows that index rather than any name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

namespace QUAREVIA.Market.Service.ColumnManager.MetaData
{
    internal sealed class Column : IComparable<Column>
    {
        private readonly IList<ColumnCategory> _associatedCategories;
        private readonly int _index;
        private readonly string _searchString;

        public Column(ColumnTypeId typeId,
            IList<ColumnCategory> associatedCategories,
            int index,
            string name,
            string shortName,
            string longName,
            string description,
            string searchString,
            string prefix = "")
        {
            _associatedCategories = associatedCategories.EnsureArgumentNotNull<IList<ColumnCategory>>("associatedCategories");
            _index = index;
            TypeId = typeId.EnsureArgumentNotNull<ColumnTypeId>("typeId");
            Name = name.EnsureArgumentNotNullOrEmpty("name");
            ShortName = shortName.EnsureArgumentNotNullOrEmpty("shortName");
            LongName = longName.EnsureArgumentNotNullOrEmpty("longName");
            Description = description.EnsureArgumentNotNullOrEmpty("description");
            // The search text is upper-cased once here, and IsMatch compares filter words against
            // it with an ordinal, case-sensitive Contains, so filter words must already be
            // upper-case to match.
            _searchString = searchString.EnsureArgumentNotNullOrEmpty("searchString").ToUpper();
            // Prefix may be empty (order columns pass none), unlike the names above; only null is
            // rejected.
            Prefix = prefix.EnsureArgumentNotNull<string>();
        }

        public int CompareTo(Column other)
        {
            // A null other sorts before every column; two columns with the same index compare as
            // equal whatever their names.
            if (other == null)
            {
                return 1;
            }
            return _index.CompareTo(other._index);
        }

        public ColumnTypeId TypeId { get; private set; }

        public string Name { get; private set; }

        public string ShortName { get; private set; }

        public string LongName { get; private set; }

        public string Description { get; private set; }

        public string Prefix { get; private set; }

        public bool IsMatch(IList<string> filterWords)
        {
            // No words means no text filter, so every column passes; otherwise each word must
            // occur somewhere in the search text, e.g. ["BID", "SIZE"] matches "BID SIZE" but not
            // "BID PRICE".
            if (filterWords == null || filterWords.Count == 0)
            {
                return true;
            }
            foreach (string filterWord in filterWords)
            {
                if (!_searchString.Contains(filterWord))
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsMatchAny(IEnumerable<ColumnCategory> categories)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(categories, "categories");
            return containsCategory(categories);
        }

        public bool IsMatch(IEnumerable<ColumnCategory> categories, IEnumerable<ColumnCategory> subcategories)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(categories, "categories");
            QUAREVIAUtils.VerifyArgumentNotNull(subcategories, "subcategories");

            // An empty side places no restriction; when both sides are non-empty the column must
            // match at least one entry on each side, e.g. categories {A} with no subcategories
            // passes any column associated with A.
            bool isCategoriesEmpty = CollectionsUtil.IsEmpty(categories);
            bool isSubcategoriesEmpty = CollectionsUtil.IsEmpty(subcategories);
            if (isCategoriesEmpty && isSubcategoriesEmpty)
            {
                return true;
            }
            if (isCategoriesEmpty)
            {
                return containsCategory(subcategories);
            }
            if (isSubcategoriesEmpty)
            {
                return containsCategory(categories);
            }

            return containsCategory(categories) && containsCategory(subcategories);
        }

        /// <summary>
        /// An all-categories entry matches every column, so selecting it behaves like selecting
        /// everything on that side.
        /// </summary>
        private bool containsCategory(IEnumerable<ColumnCategory> categories)
        {
            // Membership is tested with the associated list's Contains, so it depends on how
            // ColumnCategory defines equality.
            return categories.Find(category =>
                category.CategoryType == ColumnCategoryType.AllCategories
                || _associatedCategories.Contains(category)) != null;
        }
    }
}
