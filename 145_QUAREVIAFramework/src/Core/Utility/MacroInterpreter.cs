using System;
using System.Collections.Generic;
using System.Text;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Replaces macros <c>$(Section.ValueName)</c> in text with values supplied by the
    /// <see cref="MacroInterpreterPrimitive"/> registered for the section (section names are
    /// compared case-insensitively; the value name is everything after the first dot). A macro of
    /// an unknown section stays as it is.
    /// </summary>
    public class MacroInterpreter
    {
        private const string MACRO_START = "$(";
        private const char MACRO_END = ')';

        private readonly Dictionary<string, MacroInterpreterPrimitive> _primitives =
            new Dictionary<string, MacroInterpreterPrimitive>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers <paramref name="primitive"/> for its section; a section can have only one.</summary>
        public void Add(MacroInterpreterPrimitive primitive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(primitive, "primitive");
            _primitives.Add(primitive.SectionName, primitive);
        }

        /// <summary>
        /// <paramref name="text"/> with each macro replaced by its first value (by nothing when it
        /// has none).
        /// </summary>
        public string EvaluateString(string text)
        {
            if (text == null)
            {
                return null;
            }

            var result = new StringBuilder();
            int position = 0;
            string section;
            string valueName;
            int start;
            int end;
            while (findMacro(text, position, out start, out end, out section, out valueName))
            {
                result.Append(text, position, start - position);
                MacroInterpreterPrimitive primitive;
                if (_primitives.TryGetValue(section, out primitive))
                {
                    string[] values = primitive.GetMacroValues(valueName);
                    if (values != null && values.Length > 0)
                    {
                        result.Append(values[0]);
                    }
                }
                else
                {
                    result.Append(text, start, end - start);
                }
                position = end;
            }
            result.Append(text, position, text.Length - position);
            return result.ToString();
        }

        /// <summary>
        /// Every text that <paramref name="text"/> stands for: a macro with several values gives one
        /// text per value (and per combination with the other macros), a macro without values gives
        /// none.
        /// </summary>
        internal string[] EvaluateAll(string text)
        {
            var results = new List<string>();
            if (text != null)
            {
                expand(text, 0, string.Empty, results);
            }
            return results.ToArray();
        }

        private void expand(string text, int position, string prefix, List<string> results)
        {
            int start;
            int end;
            string section;
            string valueName;
            if (!findMacro(text, position, out start, out end, out section, out valueName))
            {
                results.Add(prefix + text.Substring(position));
                return;
            }

            string head = prefix + text.Substring(position, start - position);
            MacroInterpreterPrimitive primitive;
            if (!_primitives.TryGetValue(section, out primitive))
            {
                expand(text, end, head + text.Substring(start, end - start), results);
                return;
            }

            string[] values = primitive.GetMacroValues(valueName) ?? new string[0];
            foreach (string value in values)
            {
                expand(text, end, head + value, results);
            }
        }

        private static bool findMacro(string text, int position, out int start, out int end, out string section, out string valueName)
        {
            section = null;
            valueName = null;
            end = -1;
            start = text.IndexOf(MACRO_START, position, StringComparison.Ordinal);
            while (start >= 0)
            {
                int close = text.IndexOf(MACRO_END, start + MACRO_START.Length);
                if (close < 0)
                {
                    break;
                }

                string body = text.Substring(start + MACRO_START.Length, close - start - MACRO_START.Length);
                int dot = body.IndexOf('.');
                if (dot > 0 && dot < body.Length - 1)
                {
                    section = body.Substring(0, dot);
                    valueName = body.Substring(dot + 1);
                    end = close + 1;
                    return true;
                }
                start = text.IndexOf(MACRO_START, start + MACRO_START.Length, StringComparison.Ordinal);
            }

            start = -1;
            return false;
        }
    }
}
