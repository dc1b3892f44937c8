using System.Runtime.InteropServices;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Reference counting of COM runtime callable wrappers (RCWs). Each holder of an RCW owns one
    /// count of it: <see cref="CloneRcw{T}"/> takes another count for a new holder, and
    /// <see cref="Release(object)"/> gives one back. A proxy instance owns one count of the RCW it
    /// wraps and hands out its interfaces. Objects that are not COM objects pass through untouched.
    /// </summary>
    public sealed class RcwProxy
    {
        private object _rcw;

        private RcwProxy(object rcw)
        {
            _rcw = rcw;
        }

        /// <summary>Wraps <paramref name="rcw"/>; the proxy takes over the caller's count.</summary>
        public static RcwProxy Create(object rcw)
        {
            return rcw == null ? null : new RcwProxy(rcw);
        }

        /// <summary>Wraps <paramref name="rcw"/> with a count of its own; the caller keeps its count.</summary>
        public static RcwProxy CreateForClonedRcw(object rcw)
        {
            return rcw == null ? null : new RcwProxy(CloneRcw(rcw));
        }

        /// <summary>
        /// Returns <paramref name="rcw"/> with one more count, to be released by the new holder
        /// independently of the others.
        /// </summary>
        public static T CloneRcw<T>(T rcw) where T : class
        {
            if (rcw == null || !Marshal.IsComObject(rcw))
            {
                return rcw;
            }

            System.IntPtr unknown = Marshal.GetIUnknownForObject(rcw);
            try
            {
                return (T)Marshal.GetObjectForIUnknown(unknown);
            }
            finally
            {
                Marshal.Release(unknown);
            }
        }

        /// <summary>
        /// Gives back one count of <paramref name="rcw"/> and returns the counts left (0 when the
        /// wrapper is freed, or for null and objects that are not COM objects).
        /// </summary>
        public static int Release(object rcw)
        {
            if (rcw == null || !Marshal.IsComObject(rcw))
            {
                return 0;
            }
            return Marshal.ReleaseComObject(rcw);
        }

        /// <summary>The wrapped object as <typeparamref name="T"/>, or null when it does not implement it.</summary>
        public T GetInterface<T>() where T : class
        {
            return _rcw as T;
        }

        /// <summary>Gives back the proxy's count; the proxy is empty afterwards.</summary>
        public int Release()
        {
            object rcw = _rcw;
            _rcw = null;
            return Release(rcw);
        }
    }
}
