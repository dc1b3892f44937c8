using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// Names of user items (templates, watch lists, captions) that must be unique among their
    /// siblings. Names are compared without regard to case.
    /// </summary>
    public static class NamingUtils
    {
        /// <summary>
        /// Trims <paramref name="proposedName"/> and tells whether it may be used: it must not be
        /// empty, and must differ from every name in <paramref name="currentNames"/> unless it is
        /// the item's own <paramref name="currentName"/>.
        /// </summary>
        public static bool ValidateName(ref string proposedName, string currentName, IEnumerable<string> currentNames)
        {
            proposedName = (proposedName ?? string.Empty).Trim();
            if (proposedName.Length == 0)
            {
                return false;
            }

            if (currentName != null && string.Equals(proposedName, currentName.Trim(), StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            string name = proposedName;
            return currentNames == null || !currentNames.Any(existing => string.Equals(name, existing, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns <paramref name="baseName"/> if no current name uses it, else the first free of
        /// "baseName 2", "baseName 3", ...
        /// </summary>
        public static string GenerateNewName(string baseName, IEnumerable<string> currentNames)
        {
            var names = new HashSet<string>(currentNames ?? Enumerable.Empty<string>(), StringComparer.CurrentCultureIgnoreCase);
            if (!names.Contains(baseName))
            {
                return baseName;
            }

            for (int i = 2; ; i++)
            {
                string name = string.Format(CultureInfo.CurrentCulture, "{0} {1}", baseName, i);
                if (!names.Contains(name))
                {
                    return name;
                }
            }
        }
    }
}
