using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>A set of strings that compares them case-insensitively (as Windows compares file paths).</summary>
    public class CaseInsensitiveStringSet : HashSet<string>
    {
        /// <summary>Creates an empty set.</summary>
        public CaseInsensitiveStringSet()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>Creates a set of the distinct strings of <paramref name="strings"/>.</summary>
        public CaseInsensitiveStringSet(IEnumerable<string> strings)
            : base(strings, StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>The strings of the set.</summary>
        public string[] ToArray()
        {
            var result = new string[Count];
            CopyTo(result);
            return result;
        }
    }
}
