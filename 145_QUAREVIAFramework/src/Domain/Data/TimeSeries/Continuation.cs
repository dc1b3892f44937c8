using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// How a time series of a futures contract continues into the preceding contracts: the host's
    /// continuation code, whether the spread to the preceding contract is used, and whether the
    /// closes are equalized (prices adjusted by the distance between contracts).
    /// </summary>
    public sealed class Continuation
    {
        private const int NO_CONTINUATION_CODE = 0;

        private readonly int _code;
        private readonly bool _usesFuturesSpread;
        private readonly bool _equalizeCloses;

        /// <summary>
        /// Creates a continuation.
        /// </summary>
        /// <param name="code">Continuation code of the host; 0 means no continuation.</param>
        /// <param name="usesFuturesSpread">Whether the spread to the preceding contract is used.</param>
        /// <param name="equalizeCloses">Whether the closes are equalized.</param>
        public Continuation(int code, bool usesFuturesSpread, bool equalizeCloses)
        {
            _code = code;
            _usesFuturesSpread = usesFuturesSpread;
            _equalizeCloses = equalizeCloses;
        }

        /// <summary>
        /// The series is not continued into preceding contracts.
        /// </summary>
        public static Continuation NoContinuation()
        {
            return new Continuation(NO_CONTINUATION_CODE, false, false);
        }

        /// <summary>
        /// Gets the continuation code of the host.
        /// </summary>
        public int Code
        {
            get { return _code; }
        }

        /// <summary>
        /// Gets whether the spread to the preceding contract is used.
        /// </summary>
        public bool UsesFuturesSpread
        {
            get { return _usesFuturesSpread; }
        }

        /// <summary>
        /// Gets whether the closes are equalized.
        /// </summary>
        public bool EqualizeCloses
        {
            get { return _equalizeCloses; }
        }

        /// <summary>
        /// Continuations are equal when all their settings are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Continuation;
            return other != null && other._code == _code && other._usesFuturesSpread == _usesFuturesSpread
                   && other._equalizeCloses == _equalizeCloses;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _code), _usesFuturesSpread), _equalizeCloses);
        }
    }
}
