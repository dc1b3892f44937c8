using System;
using System.Text;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Formats messages for logs and exceptions without ever failing: a format string that does
    /// not match its arguments yields the raw format followed by the arguments.
    /// </summary>
    public static class SafeFormatter
    {
        /// <summary>
        /// Formats <paramref name="format"/> with <paramref name="args"/>. Without arguments the
        /// format is returned unchanged, so a message holding braces needs no escaping.
        /// </summary>
        public static string SafeFormat(string format, params object[] args)
        {
            if (format == null)
            {
                return string.Empty;
            }

            if (args == null || args.Length == 0)
            {
                return format;
            }

            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                var builder = new StringBuilder(format);
                builder.Append(" [");
                for (int i = 0; i < args.Length; i++)
                {
                    if (i > 0)
                    {
                        builder.Append(", ");
                    }
                    builder.Append(args[i] ?? "null");
                }
                builder.Append(']');
                return builder.ToString();
            }
        }
    }
}
