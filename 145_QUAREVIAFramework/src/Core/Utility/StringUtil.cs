using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>String helpers that accept null where a plain string method would throw.</summary>
    public static class StringUtil
    {
        private static readonly string[] LINE_SEPARATORS = { "\r\n", "\n", "\r" };

        /// <summary>The text without leading and trailing white space; empty for null.</summary>
        public static string Trim(string text)
        {
            return text == null ? string.Empty : text.Trim();
        }

        /// <summary>Formats <paramref name="format"/> with <paramref name="args"/> in the invariant culture.</summary>
        public static string FormatInvariant(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>Formats <paramref name="format"/> with <paramref name="args"/> in the current culture.</summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Splits <paramref name="text"/> at any of <paramref name="separators"/> and trims the parts;
        /// empty parts are dropped when <paramref name="removeEmptyEntries"/> is set. Null gives no parts.
        /// </summary>
        public static string[] SplitAndTrim(this string text, string[] separators, bool removeEmptyEntries)
        {
            if (text == null)
            {
                return new string[0];
            }

            var result = new List<string>();
            foreach (string part in text.Split(separators, StringSplitOptions.None))
            {
                string trimmed = part.Trim();
                if (trimmed.Length > 0 || !removeEmptyEntries)
                {
                    result.Add(trimmed);
                }
            }
            return result.ToArray();
        }

        /// <summary>The lines of <paramref name="text"/>, trimmed, without empty ones.</summary>
        public static string[] SplitAndTrimLines(this string text)
        {
            return SplitAndTrim(text, LINE_SEPARATORS, true);
        }

        /// <summary>The text without one pair of enclosing double quotes (and surrounding white space).</summary>
        public static string StripQuotes(this string text)
        {
            if (text == null)
            {
                return null;
            }

            string trimmed = text.Trim();
            if (trimmed.Length >= 2 && trimmed[0] == '"' && trimmed[trimmed.Length - 1] == '"')
            {
                return trimmed.Substring(1, trimmed.Length - 2);
            }
            return trimmed;
        }

        /// <summary>
        /// At most <paramref name="length"/> characters from <paramref name="startIndex"/>; what lies
        /// beyond the end of the text is left out instead of throwing.
        /// </summary>
        public static string SafeSubstring(this string text, int startIndex, int length)
        {
            if (text == null || startIndex >= text.Length)
            {
                return string.Empty;
            }

            startIndex = Math.Max(0, startIndex);
            return text.Substring(startIndex, Math.Min(length, text.Length - startIndex));
        }

        /// <summary>The value for a log message: the elements of a collection in brackets, "null" for null.</summary>
        public static string ToDisplayString(this object value)
        {
            if (value == null)
            {
                return "null";
            }

            if (value is IEnumerable sequence && !(value is string))
            {
                return "[" + sequence.EnumerableToString() + "]";
            }
            return value.ToString();
        }

        /// <summary>
        /// Joins <paramref name="arguments"/> into a command line; an argument that is empty or holds
        /// white space or quotes is quoted so that the started program gets it back unchanged.
        /// </summary>
        public static string ArgumentsToString(string[] arguments)
        {
            var builder = new StringBuilder();
            if (arguments == null)
            {
                return string.Empty;
            }

            foreach (string argument in arguments)
            {
                if (builder.Length > 0)
                {
                    builder.Append(' ');
                }
                appendArgument(builder, argument ?? string.Empty);
            }
            return builder.ToString();
        }

        private static void appendArgument(StringBuilder builder, string argument)
        {
            if (argument.Length > 0 && argument.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '"' }) < 0)
            {
                builder.Append(argument);
                return;
            }

            builder.Append('"');
            int backslashes = 0;
            foreach (char character in argument)
            {
                if (character == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (character == '"')
                {
                    // Backslashes before a quote are doubled and the quote is escaped.
                    builder.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    builder.Append('\\', backslashes);
                }
                backslashes = 0;
                builder.Append(character);
            }
            // Backslashes before the closing quote are doubled.
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
        }
    }
}
