/*
 * Splits text into tokens at any character listed in WordDelimiters. Each delimiter either becomes
 * its own one-character token or is dropped. SymbolEntry keeps delimiters so its tokens rebuild
 * the original text, while the manager drops them to test whether a query holds any word. Null
 * input is treated as empty.
 */
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
    internal static class WordSplitter
    {
        public const string WordDelimiters = " \t`'\"!?@#.,:;_+-=()<>{}[]\\/|";

        public static string[] Split(string text, bool removeDelimiters)
        {
            string value = text ?? string.Empty;
            var result = new List<string>();
            // Starting as true makes the first character always begin a token.
            bool lastDelimiter = true;
            int unfoundWordIndex = 0;
            // Runs one step past the end so the last word is emitted.
            for (int currentIndex = 0; currentIndex <= value.Length; currentIndex++)
            {
                bool isEnd = currentIndex >= value.Length;
                char currentChar = isEnd ? '\0' : value[currentIndex];
                bool isDelimiter = isEnd || IsDelimiter(currentChar);

                bool startNewWord = lastDelimiter || isDelimiter;
                if (startNewWord)
                {
                    if (currentIndex > unfoundWordIndex)
                    {
                        // Example: "ab,c" gives "ab", "c" when removing delimiters and "ab", ",",
                        // "c" when keeping them; consecutive delimiters each become a separate
                        // token.
                        if (!lastDelimiter || !removeDelimiters)
                        {
                            result.Add(value.Substring(unfoundWordIndex, currentIndex - unfoundWordIndex));
                        }
                    }
                    unfoundWordIndex = currentIndex;
                }

                lastDelimiter = isDelimiter;
            }

            return result.ToArray();
        }

        public static bool IsDelimiter(char character)
        {
            return WordDelimiters.IndexOf(character) >= 0;
        }
    }
}
