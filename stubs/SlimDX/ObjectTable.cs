// Stand-in for SlimDX's ObjectTable (SlimDX): the table of live Direct3D objects, used to find leaks.
// Without a Direct3D 9 runtime no such object is ever created, so the table stays empty.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace SlimDX
{
    /// <summary>
    /// The live library objects.
    /// </summary>
    public static class ObjectTable
    {
        private static readonly List<IDisposable> _objects = new List<IDisposable>();

        /// <summary>
        /// The objects that are still alive.
        /// </summary>
        public static ReadOnlyCollection<IDisposable> Objects => _objects.AsReadOnly();

        /// <summary>
        /// A report naming each live object.
        /// </summary>
        public static string ReportLeaks()
        {
            var report = new StringBuilder();
            report.AppendFormat("Total of {0} objects still alive.", _objects.Count).AppendLine();
            foreach (IDisposable liveObject in _objects)
            {
                report.AppendLine(liveObject.GetType().FullName);
            }
            return report.ToString();
        }
    }
}
