/*
 * Gives three symbol grid columns a natural sort order in which digit runs compare as numbers, so
 * "A9" sorts before "A10". The constructor subscribes to the grid view's LayoutUpgrade and
 * CustomColumnSort events, and setColumnSortModes marks the three columns as Custom so that the
 * grid asks gridViewCustomColumnSort for each comparison. That handler passes both cell values
 * through compareObjectsAsStrings to the column's comparer. Comparers split each string into text
 * and number tokens once and keep them in per-column caches, which ClearCacheAndAdjustColumns
 * empties. When no column is sorted, the default is ascending QUAREVIA symbol name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using QUAREVIA.Framework.Core.Utility;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace QUAREVIA.SymbolSearch.Client
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal sealed class ResultSortingManager
	{
		#region Static Fields

		#region Non Public Fields

		/// <summary>
		/// Compares strings ignoring the case and using the invariant culture.
		/// </summary>
		private static readonly StringComparer _stringComparer =
			StringComparer.InvariantCultureIgnoreCase;

		/// <summary>
		/// Each match is optional text (any non-digits, including inner spaces) followed by an
		/// optional number with an optional dot fraction. Because both parts are optional, the
		/// regex also yields empty matches, which tokenStringWithNumbers skips.
		/// </summary>
		private static readonly Regex _stringWithNumbersTokeningRegex = new Regex(
			@"\s*(?<str>\D+)?\s*(?<number>\d+(\.\d+)?)?\s*",
			RegexOptions.Compiled);

		#endregion

		#endregion

		#region Static Fields

		#region Non Public Fields

		/// <summary>
		/// Only columns whose FieldName equals one of these names exactly get custom sorting;
		/// gridViewCustomColumnSort handles the same three names.
		/// </summary>
		private static readonly string[] _customSortColumnNames = new[]
		{
			SymbolDataTable.QUAREVIA_SYMBOL_NAME_COLUMN_NAME,
			SymbolDataTable.EXCHANGE_SYMBOL_NAME_COLUMN_NAME,
			SymbolDataTable.DESCRIPTION_COLUMN_NAME
		};

		#endregion

		#endregion

		#region Instance Fields

		private readonly GridView _gridView;
		/// <summary>
		/// Each cache gains an entry for every distinct string compared, and entries are removed
		/// only by clearCaches.
		/// </summary>
		private readonly IDictionary<string, string> _quareviaSymbolNameLastPartsCache =
			new Dictionary<string, string>();
		private readonly IDictionary<string, IList<object>> _tokenedForSortingDescriptionsCache =
			new Dictionary<string, IList<object>>();
		private readonly IDictionary<string, IList<object>> _tokenedForSortingQuareviaSymbolNamesCache =
			new Dictionary<string, IList<object>>();
		private readonly IDictionary<string, IList<object>> _tokenedForSortingExchangeSymbolNamesCache =
			new Dictionary<string, IList<object>>();

		#endregion

		public ResultSortingManager(GridView gridView)
		{
			_gridView = QUAREVIAUtils.EnsureArgumentNotNull(gridView, "gridView");
			_gridView.LayoutUpgrade += gridViewLayoutUpgrade;
			_gridView.CustomColumnSort += gridViewCustomColumnSort;
		}

		#region Instance Methods

		/// <summary>
		/// Clearing first drops tokens built from earlier data. Sort modes are then set for the
		/// columns now present, and the default sort is applied only when nothing is sorted, so an
		/// existing user sort is kept.
		/// </summary>
		public void ClearCacheAndAdjustColumns()
		{
			clearCaches();
			setColumnSortModes();

			if (_gridView.SortedColumns.Count == 0)
			{
				setDefaultSorting();
			}
		}

		#region Non Public Methods

		private void gridViewLayoutUpgrade(object sender, LayoutUpgadeEventArgs e)
		{
			// Defaults are applied only when the event reports no previous layout version and no
			// column is sorted, which leaves a restored layout's sort alone.
			if (string.IsNullOrEmpty(e.PreviousVersion) && _gridView.SortedColumns.Count == 0)
			{
				setColumnSortModes();
				setDefaultSorting();
			}
		}

		private void gridViewCustomColumnSort(object sender, CustomColumnSortEventArgs e)
		{
			// Columns other than these three are left unhandled, so the grid uses its own
			// comparison for them.
			switch (e.Column.FieldName)
			{
				case SymbolDataTable.QUAREVIA_SYMBOL_NAME_COLUMN_NAME:
					e.Result = compareObjectsAsStrings(
						e.Value1, e.Value2, compareQuareviaSymbolNames);
					e.Handled = true;
					break;
				case SymbolDataTable.EXCHANGE_SYMBOL_NAME_COLUMN_NAME:
					e.Result = compareObjectsAsStrings(
						e.Value1, e.Value2, compareExchangeSymbolNames);
					e.Handled = true;
					break;
				case SymbolDataTable.DESCRIPTION_COLUMN_NAME:
					e.Result = compareObjectsAsStrings(
						e.Value1, e.Value2, compareDescriptions);
					e.Handled = true;
					break;
			}
		}

		private void setDefaultSorting()
		{
			GridColumn column = _gridView.Columns[SymbolDataTable.QUAREVIA_SYMBOL_NAME_COLUMN_NAME];

			if (column != null)
			{
				column.SortOrder = ColumnSortOrder.Ascending;
			}
		}

		private void clearCaches()
		{
			_quareviaSymbolNameLastPartsCache.Clear();
			_tokenedForSortingDescriptionsCache.Clear();
			_tokenedForSortingQuareviaSymbolNamesCache.Clear();
			_tokenedForSortingExchangeSymbolNamesCache.Clear();
		}

		private void setColumnSortModes()
		{
			foreach (GridColumn column in _gridView.Columns)
			{
				if (Array.IndexOf(_customSortColumnNames, column.FieldName) >= 0)
				{
					column.SortMode = ColumnSortMode.Custom;
				}
			}
		}

		private static int compareObjectsAsStrings(
			object value1, object value2, CompareObjectsAsStrings comparer)
		{
			// A null value sorts before any other value, and two nulls are equal. Otherwise both
			// values are converted with ToString and trimmed, so surrounding spaces never affect
			// the order; DBNull is not null here and becomes an empty string.
			if (value1 == null)
			{
				return value2 == null ? 0 : -1;
			}
			if (value2 == null)
			{
				return 1;
			}

			string string1 = value1.ToString().Trim();
			string string2 = value2.ToString().Trim();

			return comparer(string1, string2);
		}

		private int compareQuareviaSymbolNames(string symbolName1, string symbolName2)
		{
			string symbolNameLastPart1 = getQuareviaSymbolNameLastPart(symbolName1);
			string symbolNameLastPart2 = getQuareviaSymbolNameLastPart(symbolName2);

			int homologationComparisonResult = compareStringsWithNumbers(
				symbolNameLastPart1, symbolNameLastPart2, _tokenedForSortingQuareviaSymbolNamesCache);

			// Example: "X.ZI" and "Y.ZI" share the last part "ZI", so the tie is broken by
			// comparing the full names case-insensitively, which puts X first. When the last parts
			// differ, they decide the order on their own.
			return homologationComparisonResult == 0
				? _stringComparer.Compare(symbolName1, symbolName2)
				: homologationComparisonResult;
		}

		/// <summary>
		/// Gets the text corresponding to the symbol name last part (after the last dot).
		/// </summary>
		/// <returns>Null if the symbol name is null.</returns>
		/// <example>
		/// For the symbol name "smt/E.ZI" the text "ZI" will be returned.
		/// </example>
		private string getQuareviaSymbolNameLastPart(string symbolName)
		{
			if (symbolName == null)
			{
				return null;
			}

			string symbolNameLastPart;

			if (!_quareviaSymbolNameLastPartsCache.TryGetValue(symbolName, out symbolNameLastPart))
			{
				int lastDotIndex = symbolName.LastIndexOf('.');

				// A name with no dot is its own last part. A name ending in a dot gives an empty
				// last part, which tokenizes to no tokens and sorts before any non-empty one.
				symbolNameLastPart = lastDotIndex < 0
					? symbolName
					: symbolName.Substring(lastDotIndex + 1);

				_quareviaSymbolNameLastPartsCache.Add(symbolName, symbolNameLastPart);
			}

			return symbolNameLastPart;
		}

		private int compareExchangeSymbolNames(string exchangeSymbolName1, string exchangeSymbolName2)
		{
			return compareStringsWithNumbers(
				exchangeSymbolName1,
				exchangeSymbolName2,
				_tokenedForSortingExchangeSymbolNamesCache);
		}

		private int compareDescriptions(string description1, string description2)
		{
			return compareStringsWithNumbers(
				description1, description2, _tokenedForSortingDescriptionsCache);
		}

		private int compareStringsWithNumbers(
			string string1, string string2, IDictionary<string, IList<object>> tokenCache)
		{
			IList<object> tokens1 = getTokenedStringWithNumbers(string1, tokenCache);
			IList<object> tokens2 = getTokenedStringWithNumbers(string2, tokenCache);

			// Tokens are compared in pairs. If one list runs out while all earlier pairs were
			// equal, the shorter list sorts first, so ["A"] comes before ["A", 1].
			for (int tokenIndex = 0; tokenIndex < Math.Max(tokens1.Count, tokens2.Count); tokenIndex++)
			{
				if (tokenIndex >= tokens1.Count)
				{
					return -1;
				}
				if (tokenIndex >= tokens2.Count)
				{
					return 1;
				}

				object token1 = tokens1[tokenIndex];
				object token2 = tokens2[tokenIndex];

				int comparisionResult;
				// Two numbers compare by value, so 9 sorts before 10 and 2.5 before 10, and
				// Math.Sign turns the difference into -1, 0 or 1. A number paired with text falls
				// back to a case-insensitive comparison of their string forms.
				if (token1 is double && token2 is double)
				{
					double doubleToken1 = (double)token1;
					double doubleToken2 = (double)token2;
					comparisionResult = Math.Sign(doubleToken1 - doubleToken2);
				}
				else
				{
					string stringToken1 = token1.ToString();
					string stringToken2 = token2.ToString();

					comparisionResult = _stringComparer.Compare(stringToken1, stringToken2);
				}

				if (comparisionResult != 0)
				{
					return comparisionResult;
				}
			}

			return 0;
		}

		/// <summary>
		/// Gets the tokened string with numbers.
		/// </summary>
		/// <remarks>
		/// Returned collection items may contain only tokens of two types:<see cref="double"/> and
		/// <see cref="string"/>.
		/// </remarks>
		private IList<object> getTokenedStringWithNumbers(
			[NotNull] string text, [NotNull] IDictionary<string, IList<object>> tokenCache)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(tokenCache, "tokenCache");

			IList<object> tokens;

			// A null key would make the dictionary lookup throw, but the callers here only pass
			// strings built from non-null cell values.
			if (!tokenCache.TryGetValue(text, out tokens))
			{
				tokens = tokenStringWithNumbers(text);

				tokenCache.Add(text, tokens);
			}

			return tokens;
		}

		/// <summary>
		/// Tokenizes the string with numbers.
		/// </summary>
		/// <remarks>
		/// Returned collection items may contain only tokens of two types: <see cref="double"/> and
		/// <see cref="string"/>.
		/// </remarks>
		private static IList<object> tokenStringWithNumbers(string text)
		{
			var tokens = new List<object>();

			// Example: "ES12.5z" yields the matches "ES12.5", "z" and a final empty match, giving
			// the tokens "ES", 12.5 and "z".
			foreach (Match match in _stringWithNumbersTokeningRegex.Matches(text))
			{
				if (match.Success)
				{
					Group strGroup = match.Groups["str"];
					if (strGroup.Success)
					{
						string textToken = strGroup.Value;

						if (!string.IsNullOrEmpty(textToken))
						{
							tokens.Add(textToken);
						}
					}

					Group numberGroup = match.Groups["number"];
					if (numberGroup.Success)
					{
						string number = numberGroup.Value;

						if (!string.IsNullOrEmpty(number))
						{
							// The dot is set as the decimal separator so parsing does not depend
							// on the current culture and matches the dot in the regex; a value
							// that fails to parse is kept as text.
							var numberFormat = new NumberFormatInfo
							{
								NumberDecimalSeparator = "."
							};

							double doubleNumber;

							if (double.TryParse(
								number, NumberStyles.AllowDecimalPoint, numberFormat, out doubleNumber))
							{
								tokens.Add(doubleNumber);
							}
							else
							{
								tokens.Add(number);
							}
						}
					}
				}
			}

			return tokens;
		}

		#endregion

		#endregion

		/// <summary>
		/// Signature shared by the three column comparers that compareObjectsAsStrings calls on
		/// trimmed, non-null strings.
		/// </summary>
		[SuppressMessage(
			 "Microsoft.Naming",
			 "CA1711:IdentifiersShouldNotHaveIncorrectSuffix",
			 MessageId = "Handler")]
		private delegate int CompareObjectsAsStrings(string s1, string s2);
	}
}
