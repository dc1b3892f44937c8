using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.ColumnManager.MetaData
{
    /// <summary>
    /// The ColumInfo class contains description of category and subcategory columns.
    /// </summary>
    /// <remarks>The ColumInfo class is immutable.</remarks>
    [SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes")]
    internal sealed class ColumnInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnInfo"/> class.
        /// </summary>
        /// <param name="categoryNames">Full list of Category names.</param>
        /// <param name="categoryNumbers">Full list of Category numbers.</param>
        /// <param name="subcategoryNames">Full list of Subcategory names.</param>
        /// <param name="subcategoryNumbers">Full list of Subcategory numbers.</param>
        /// <param name="quareviaName">The unique QUAREVIA name of a column.</param>
        /// <param name="labelIndex">The value translating to internal label indices for a column.</param>
        /// <param name="shortName">The short display name. Used as column header.</param>
        /// <param name="longName">The long display name.</param>
        /// <param name="description">The tooltip text.</param>
        /// <param name="searchString"> Additional information used in search.</param>
        /// <exception cref="ArgumentNullException"><paramref name="categoryNames"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="categoryNumbers"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">Lengths of <paramref name="categoryNames"/> and <paramref name="categoryNumbers"/> are different.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="subcategoryNames"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="subcategoryNumbers"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">Lengths of <paramref name="subcategoryNames"/> and <paramref name="subcategoryNumbers"/> are different.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="quareviaName"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="shortName"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="longName"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="description"/> is <see langword="null"/>.</exception>
        public ColumnInfo(string[] categoryNames, int[] categoryNumbers, string[] subcategoryNames, int[] subcategoryNumbers,
            string quareviaName, int labelIndex, string shortName, string longName, string description, string searchString)
        {
            // Category lists must be non-empty and parallel; subcategory lists below may be empty
            // but must still be parallel.
            QUAREVIAUtils.VerifyArgumentNotNull(categoryNames, "categoryNames");
            QUAREVIAUtils.VerifyArgumentNotNull(categoryNumbers, "categoryNumbers");
            QUAREVIAUtils.VerifyArgument(categoryNames.Length != 0, "CategoryNames arrays shall not be empty");
            QUAREVIAUtils.VerifyArgument(categoryNames.Length == categoryNumbers.Length,
                "Lengths of CategoryNames and CategoryNumbers arrays shall be equal");
            // Names and numbers are filtered together so index i still pairs the same name and
            // number; blank names drop their numbers too. If every name is blank the result is
            // empty even though the input was not.
            removeEmptyElements(ref categoryNames, ref categoryNumbers);
            CategoryNames = categoryNames;
            CategoryNumbers = categoryNumbers;
            
            QUAREVIAUtils.VerifyArgumentNotNull(subcategoryNames, "subcategoryNames");
            QUAREVIAUtils.VerifyArgumentNotNull(subcategoryNumbers, "subcategoryNumbers");
            QUAREVIAUtils.VerifyArgument(subcategoryNames.Length == subcategoryNumbers.Length,
                "Lengths of SubcategoryNames and SubcategoryNumbers arrays shall be equal");
            removeEmptyElements(ref subcategoryNames, ref subcategoryNumbers);
            SubcategoryNames = subcategoryNames;
            SubcategoryNumbers = subcategoryNumbers;

            QuareviaName = quareviaName.EnsureArgumentNotNullOrEmpty("quareviaName");

            LabelIndex = labelIndex;

            ShortName = shortName.EnsureArgumentNotNullOrEmpty("shortName");
            LongName = longName.EnsureArgumentNotNullOrEmpty("longName");
            Description = description.EnsureArgumentNotNullOrEmpty("description");
            // Joins the id, the three display texts and the extra search text with spaces, e.g. "A
            // B C D E". A null searchString becomes empty text here; this value is not
            // upper-cased.
            SearchString = string.Format("{0} {1} {2} {3} {4}", quareviaName, shortName, longName, description, searchString);
        }

        /// <summary>
        /// Complete list of names of category.
        /// </summary>
        public string[] CategoryNames { get; private set; }

        /// <summary>
        /// Parallel list of assigned numbers of category categories. Lenements of this list correspond to elements of <see cref="CategoryNames"/> list.
        /// </summary>
        public int[] CategoryNumbers { get; private set; }

        /// <summary>
        /// Complete list of names of subcategory.
        /// </summary>
        public string[] SubcategoryNames { get; private set; }

        /// <summary>
        /// Parallel list of assigned numbers of subcategory categories. Lenements of this list correspond to elements of <see cref="SubcategoryNames"/> list.
        /// </summary>
        public int[] SubcategoryNumbers { get; private set; }

        /// <summary>
        /// The unique QUAREVIA name of a column.
        /// </summary>
        public string QuareviaName { get; private set; }

        /// <summary>
        /// The value translating to internal label indices for a column.
        /// </summary>
        public int LabelIndex { get; private set; }

        /// <summary>
        /// The short display name. Used as column header.
        /// </summary>
        public string ShortName { get; private set; }

        /// <summary>
        /// The long display name.
        /// </summary>
        public string LongName { get; private set; }

        /// <summary>
        /// The tooltip text.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Additional information used in search.
        /// </summary>
        public string SearchString { get; private set; }

        /// <summary>
        /// Removes empty elements from parameters and shirnks it.
        /// </summary>
        /// <param name="names">Array of names.</param>
        /// <param name="numbers">Array of numbers.</param>
        /// <remarks>On exit parameters contain only non emty elements.</remarks>
        private static void removeEmptyElements(ref string[] names, ref int[] numbers)
        {
            // Walks names and takes numbers at the same index; the caller has already checked that
            // lengths are equal, otherwise numbers[i] could go out of range.
            List<string> nameList = new List<string>();
            List<int> numberList = new List<int>();

            for (int i = 0; i < names.Length; ++i)
            {
                string name = names[i];
                if (!string.IsNullOrEmpty(name))
                {
                    nameList.Add(name);
                    numberList.Add(numbers[i]);
                }
            }

            // Fresh arrays replace the caller's references, so the arrays passed in are left
            // untouched.
            names = nameList.ToArray();
            numbers = numberList.ToArray();
        }
    }
}
