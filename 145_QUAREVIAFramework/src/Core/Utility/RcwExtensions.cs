namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// The reference counting of <see cref="RcwProxy"/> called on the wrapper itself, as the
    /// ActiveX wrappers do with the host objects they hold (<c>callback.CloneRcw()</c>,
    /// <c>callback.Release()</c>).
    /// </summary>
    public static class RcwExtensions
    {
        /// <summary>
        /// Returns <paramref name="rcw"/> with one more count for a new holder; see
        /// <see cref="RcwProxy.CloneRcw{T}"/>.
        /// </summary>
        public static T CloneRcw<T>(this T rcw) where T : class
        {
            return RcwProxy.CloneRcw(rcw);
        }

        /// <summary>
        /// Gives back one count of <paramref name="rcw"/> and returns the counts left; see
        /// <see cref="RcwProxy.Release(object)"/>.
        /// </summary>
        public static int Release<T>(this T rcw) where T : class
        {
            return RcwProxy.Release(rcw);
        }
    }
}
