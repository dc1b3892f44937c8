using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.SymbolSearch.Client.Tokening
{

    /// <summary>Splits strings to tokenized texts by using regex-based token finding</summary>
    internal static class Tokenizer
    {
        private const char SEARCH_TOKEN_SEPARATOR = ' ';

        /// <summary>
        /// Marks sequences of characters in a collection of strings using regular expression matching on a given search term
        /// </summary>
        public static void MarkSearchTerm(DataTable symbolsTable, string searchTerm)
        {
            // Empty search or no rows leaves the table untouched.
            if (string.IsNullOrEmpty(searchTerm) || symbolsTable.Rows.Count == 0)
                return; // nothing to search

            int[] tokenedIndexes = getTokenedColumnIndexes(symbolsTable);
            IEnumerable<Regex> regexps = CreateRegexps(GetSearchTokens(searchTerm));

            foreach (DataRow row in symbolsTable.Rows)
            {
                foreach (int tokenedColumnIndex in tokenedIndexes)
                {
                    // Concatenating with an empty string turns DBNull and null cells into an empty
                    // string before marking.
                    row[tokenedColumnIndex] = MarkSearchTokens(row[tokenedColumnIndex] + string.Empty, regexps);
                }
            }
        }

        /// <summary>
        /// Calculates "term" length it means how many letter-like and number-like symbols it contains
        /// </summary>
        public static int CalculateTermLength(string term)
        {
            if(term == null)
                return 0;

            int lengthOfTerm = 0;
            foreach (char character in term)
            {
                if(isValidSearchCharacter(character))
                    lengthOfTerm++;
            }
            return lengthOfTerm;
        }

        private static int[] getTokenedColumnIndexes(DataTable symbolsTable)
        {
            List<int> tokenedIndexes = new List<int>();
            for (int i = 0; i < symbolsTable.Columns.Count; i++)
            {
                // Every column must be a SymbolDataColumn; any other column type makes the cast
                // throw.
                if (((SymbolDataColumn)symbolsTable.Columns[i]).IsSearchTermHighlighted)
                    tokenedIndexes.Add(i);
            }
            return tokenedIndexes.ToArray();
        }
        
        /// <summary>
        /// Determines and returns the list of valid tokens from the searched term
        /// </summary>
        internal static ICollection<string> GetSearchTokens(string searchTerm)
        {
            List<string> tokens = new List<string>();
            if (!string.IsNullOrEmpty(searchTerm))
            {
                StringBuilder searchTermBuilder = new StringBuilder(searchTerm);

                // Splits string into words with only letter/digit characters

                for (int i = searchTermBuilder.Length - 1; i >= 0; i--)
                {
                    // Walks backward and replaces every disallowed character with a space, so e.g.
                    // "ES*" becomes the single token "ES".
                    if (!isValidSearchCharacterOrTokenSeparator(searchTermBuilder[i]))
                        searchTermBuilder[i] = SEARCH_TOKEN_SEPARATOR;
                }

                tokens.AddRange(searchTermBuilder.ToString().
                    Split(new char[] { SEARCH_TOKEN_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries));

                // Longest tokens come first so their matches claim a span before shorter
                // overlapping ones are rejected.
                tokens.Sort((x, y) => y.Length.CompareTo(x.Length)); // sort by descending to mark longer substring on top
            }
            return tokens.ToArray();
        }

        /// <summary>
        /// Creates regular expressions for searching the head of symbolic groups
        /// </summary>
        internal static IEnumerable<Regex> CreateRegexps(ICollection<string> tokens)
        {
            List<Regex> regexps = new List<Regex>(tokens.Count);
            foreach (string token in tokens)
            {
                regexps.Add(createRegexp(token));
            }
            return regexps;
        }

        private static Regex createRegexp(string token)
        {
            string pattern;
            // If a search term is a single separator then do not search for tokens
            // as tokens may have different separators. Only search as a given
            // separator.
            if ((token.Length == 1) && isValidSeparator(token[0]))
            {
                pattern = Regex.Escape(token);
            }
            else
            {
                token = Regex.Escape(token);

                // Handle characters that may be delimited by ''
                string separators = ClientBiz.Default.SearchableSpecialChars;
                for (int i = 0; i < separators.Length; i++)
                {
                    char c = separators[i];
                    string escaped = Regex.Escape(c.ToString());
                    // Allows optional spaces around each special character, so a token with a
                    // special character between two letters also matches text with spaces around
                    // that character.
                    token = token.Replace(escaped, string.Format("{0}*{1}{0}*", SEARCH_TOKEN_SEPARATOR, escaped));
                }

                // Anchoring with a word boundary marks only matches that start a word.
                pattern = string.Format("\\b{0}", token); // each word in searched term is a head of searched group
            }

            // Matching ignores case, so "es" highlights "ES".
            return new Regex(pattern, RegexOptions.IgnoreCase);
        }


        private static bool isValidSearchCharacterOrTokenSeparator(char character)
        {
            return character == SEARCH_TOKEN_SEPARATOR || isValidSearchCharacter(character);
        }

        private static bool isValidSearchCharacter(char character)
        {
            return character == '_' || Char.IsLetterOrDigit(character) || isValidSeparator(character);
        }

        private static bool isValidSeparator(char character)
        {
            return (ClientBiz.Default.SearchableSpecialChars).IndexOf(character) >= 0;
        }


        internal static TokenedText MarkSearchTokens(string text, IEnumerable<Regex> regexps)
        {
            List<Range<int>> tokens = new List<Range<int>>();

            foreach (Regex regexp in regexps)
            {
                foreach (Match match in regexp.Matches(text))
                {
                    Range<int> tokenLocation = new Range<int>(match.Index, match.Index + match.Length);
                    // A match overlapping an already marked span is skipped, so the first and
                    // longer token wins.
                    if (!isTokensIntersect(tokenLocation, tokens))
                    {
                        tokens.Add(tokenLocation);
                    }
                }
            }
            // Spans are sorted by position because matches from several regexps arrive out of
            // order.
            tokens.Sort();
            return new TokenedText(text, tokens);
        }

        private static bool isTokensIntersect(Range<int> tokenLocation, List<Range<int>> tokens)
        {
            foreach (Range<int> token in tokens)
            {
                if (tokenLocation.Intersects(token))
                    return true;
            }
            return false;
        }
    }
}
