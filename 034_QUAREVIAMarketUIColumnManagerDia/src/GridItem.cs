/*
 * Builds the display text for one column item in a column selector: prefix, then the short caption
 * in bold, a space and the description. ApplyFilter recomputes Description. With filter words, it
 * finds every case-insensitive occurrence of each word in "caption description", merges
 * overlapping ranges and wraps them in backcolor tags, still bolding the caption. Tags are
 * collected per character index and spliced into the text in one pass. The constructor applies an
 * empty filter, so Description is set before first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;

namespace QUAREVIA.Market.UI.ColumnManagerDialog
{
	internal sealed class GridItem
	{
		private static readonly Color HIGHLIGHT_COLOR = Color.FromArgb(238, 185, 73);

		// constant tags for highlighting substrings
		private const string START_TAG_OF_BOLDING = "<b>";
		private const string END_TAG_OF_BOLDING = "</b>";
		private const string START_TAG_OF_HIGHLIGHTING_TEMPLATE = "<backcolor={0},{1},{2}>";
		/// <summary>
		/// Bakes the RGB components of HIGHLIGHT_COLOR into the opening tag, e.g.
		/// "&lt;backcolor=238,185,73&gt;".
		/// </summary>
		private static readonly string START_TAG_OF_HIGHLIGHTING =
			string.Format(START_TAG_OF_HIGHLIGHTING_TEMPLATE, HIGHLIGHT_COLOR.R, HIGHLIGHT_COLOR.G, HIGHLIGHT_COLOR.B);
		private const string END_TAG_OF_HIGHLIGHTING = "</backcolor>";
		/// <summary>
		/// Keeps literal placeholders while adding the bold tags, giving "{0}&lt;b&gt;{1}&lt;/b&gt;
		/// {2}" for prefix, caption and description.
		/// </summary>
		private static readonly string DESCRIPTION_TEMPLATE =
			string.Format("{0}{1}{2}{3} {4}", "{0}", START_TAG_OF_BOLDING, "{1}", END_TAG_OF_BOLDING, "{2}");

		public GridItem(IColumnItem columnItem)
		{
			const string argName = "columnItem";
			ColumnItem = columnItem.EnsureArgumentNotNull(argName);
			ApplyFilter(null);
		}

		public IColumnItem ColumnItem { get; private set; }
		public string Description { get; private set; }

		public void ApplyFilter(IList<string> filterWords)
		{
			if (filterWords == null || filterWords.Count == 0)
			{
				Description = getNotHighlightedDescription();
				return;
			}

			// The custom name wins over the short name, so matching and bolding use the caption
			// the user actually sees.
			string shortCaption = getShortCaption(ColumnItem);
			string totalStringToHighlight = string.Format("{0} {1}", shortCaption, ColumnItem.Description);
			List<Pair<int, int>> indexesOfStringsToHighlight = 
				getMatchingSubstringsIndexes(totalStringToHighlight, filterWords);

			if (indexesOfStringsToHighlight.Count == 0)
			{
				Description = getNotHighlightedDescription();
				return;
			}

			// End index shortCaption.Length points at the separating space, so the bold close tag
			// is inserted just before it.
			var indexesOfShortNameToHighlightBold = new Pair<int, int>(0, shortCaption.Length);
			// The prefix is prepended outside the searched text, so filter words are never
			// highlighted inside it.
			Description = string.Format("{0}{1}",
				ColumnItem.Prefix,
				highlightString(totalStringToHighlight, indexesOfStringsToHighlight, indexesOfShortNameToHighlightBold));
		}

		private string getNotHighlightedDescription()
		{
			return string.Format(DESCRIPTION_TEMPLATE, ColumnItem.Prefix, getShortCaption(ColumnItem), ColumnItem.Description);
		}

		private static string getShortCaption(IColumnItem columnItem)
		{
			return !string.IsNullOrEmpty(columnItem.CustomName) ? columnItem.CustomName : columnItem.ShortName;
		}

		private static string highlightString(
			string stringToHighlight, List<Pair<int, int>> substringsToHighlightIndexes,
			Pair<int, int> indexesOfPartToBold)
		{
			IEnumerable<Pair<int, int>> mergedSubstringsToHighlightIndexes = mergedOverlappingPairs(substringsToHighlightIndexes);

			var indexTagMap = new Dictionary<int, List<string>>();

			// Tags sharing an index are emitted in insertion order, so at index 0 the bold tag
			// precedes a highlight tag.
			addTagAtIndex(indexTagMap, indexesOfPartToBold.First, START_TAG_OF_BOLDING);
			addTagAtIndex(indexTagMap, indexesOfPartToBold.Second, END_TAG_OF_BOLDING);

			foreach (Pair<int, int> substringToHighlightIndexes in mergedSubstringsToHighlightIndexes)
			{
				addTagAtIndex(indexTagMap, substringToHighlightIndexes.First, START_TAG_OF_HIGHLIGHTING);
				// Ranges are inclusive, so the close tag goes one past the last matched character.
				addTagAtIndex(indexTagMap, substringToHighlightIndexes.Second + 1, END_TAG_OF_HIGHLIGHTING);
			}

			return insertTags(stringToHighlight, indexTagMap);
		}

		private static void addTagAtIndex<TKey, TValue>(Dictionary<TKey, List<TValue>> map, TKey key, TValue value)
		{
			List<TValue> existing;
			if (!map.TryGetValue(key, out existing))
			{
				existing = new List<TValue>();
				map.Add(key, existing);
			}
			existing.Add(value);
		}

		private static List<Pair<int, int>> getMatchingSubstringsIndexes(
			string stringToHighlight, IEnumerable<string> highlightWords)
		{
			var substringsOccurrences = new List<Pair<int, int>>();

			foreach (string highlightWord in highlightWords)
			{
				int index = 0;
				// Search resumes after each match, so one word's occurrences never overlap; "aaa"
				// with "aa" yields only [0,1].
				while (index != -1 && index < stringToHighlight.Length)
				{
					index = stringToHighlight.IndexOf(highlightWord, index, StringComparison.OrdinalIgnoreCase);
					if (index == -1)
						continue;

					// Inclusive end: "Last Price" with "pri" gives [5,7].
					int endIndex = index + highlightWord.Length - 1;
					var substringIndexes = new Pair<int, int>(index, endIndex);
					substringsOccurrences.Add(substringIndexes);
					index = endIndex + 1;
				}
			}

			return substringsOccurrences;
		}

		private static IEnumerable<Pair<int, int>> mergedOverlappingPairs(List<Pair<int, int>> pairs)
		{
			var mergedPairs = new List<Pair<int, int>>();
			if (pairs.Count == 0)
				return mergedPairs;

			// Sorting by start lets one pass merge; [5,7] and [6,9] become [5,9], but touching
			// ranges like [0,2] and [3,5] stay separate.
			pairs.Sort((p1, p2) => p1.First.CompareTo(p2.First));

			mergedPairs.Add(pairs[0]);
			for (int i = 1; i < pairs.Count; i++)
			{
				Pair<int, int> addedPair = mergedPairs.Last();
				Pair<int, int> currentPair = pairs[i];

				if (currentPair.First <= addedPair.Second)
				{
					if (currentPair.Second > addedPair.Second)
						addedPair.Second = currentPair.Second;
				}
				else
				{
					mergedPairs.Add(currentPair);
				}
			}

			return mergedPairs;
		}

		private static string insertTags(string stringToHighlight, Dictionary<int, List<string>> indexTagMap)
		{
			var stringBuilder = new StringBuilder();

			// Runs to Length inclusive so tags keyed at the end of the text, such as a final close
			// tag, are still written.
			for (int i = 0; i <= stringToHighlight.Length; i++)
			{
				if (indexTagMap.ContainsKey(i))
				{
					foreach (string tag in indexTagMap[i])
					{
						stringBuilder.Append(tag);
					}
				}

				if (i < stringToHighlight.Length)
				{
					stringBuilder.Append(stringToHighlight[i]);
				}
			}

			return stringBuilder.ToString();
		}
	}
}
