using System;

namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// When the values calculated from a time series are recalculated. The modes without
    /// parameters are single instances, so they can be compared with ==.
    /// </summary>
    public class RecalculationMode
    {
        private static readonly RecalculationMode _noUpdates = new RecalculationMode(RecalculationModeCode.NoUpdates);
        private static readonly RecalculationMode _everyTick = new RecalculationMode(RecalculationModeCode.EveryTick);
        private static readonly RecalculationMode _endOfBar = new RecalculationMode(RecalculationModeCode.EndOfBar);

        private readonly RecalculationModeCode _code;

        /// <summary>
        /// Creates a mode of the given kind.
        /// </summary>
        protected RecalculationMode(RecalculationModeCode code)
        {
            _code = code;
        }

        /// <summary>
        /// Gets the kind of the mode.
        /// </summary>
        public RecalculationModeCode Code
        {
            get { return _code; }
        }

        /// <summary>
        /// Calculated once, never recalculated.
        /// </summary>
        public static RecalculationMode NoUpdates()
        {
            return _noUpdates;
        }

        /// <summary>
        /// Recalculated on every tick.
        /// </summary>
        public static RecalculationMode EveryTick()
        {
            return _everyTick;
        }

        /// <summary>
        /// Recalculated when a bar ends.
        /// </summary>
        public static RecalculationMode EndOfBar()
        {
            return _endOfBar;
        }

        /// <summary>
        /// Recalculated when a bar ends and after every period of the given length.
        /// </summary>
        /// <param name="seconds">Length of the period in seconds.</param>
        public static RecalculationMode EndOfBarAndPeriod(uint seconds)
        {
            return new EndOfBarAndPeriodRecalculationMode(seconds);
        }

        /// <summary>
        /// Gets the mode of the given kind.
        /// </summary>
        /// <param name="code">Kind of the mode.</param>
        /// <param name="seconds">Period in seconds; used by <see cref="RecalculationModeCode.EndOfBarAndPeriod"/> only.</param>
        /// <exception cref="ArgumentOutOfRangeException">The code is not a defined kind.</exception>
        public static RecalculationMode GetRecalculationMode(RecalculationModeCode code, uint seconds)
        {
            switch (code)
            {
                case RecalculationModeCode.NoUpdates:
                    return NoUpdates();
                case RecalculationModeCode.EveryTick:
                    return EveryTick();
                case RecalculationModeCode.EndOfBar:
                    return EndOfBar();
                case RecalculationModeCode.EndOfBarAndPeriod:
                    return EndOfBarAndPeriod(seconds);
                default:
                    throw new ArgumentOutOfRangeException("code", code, "Unknown recalculation mode.");
            }
        }

        /// <summary>
        /// Modes are equal when their kinds are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as RecalculationMode;
            return other != null && other.GetType() == GetType() && other._code == _code;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return (int)_code;
        }

        /// <summary>
        /// Returns the kind of the mode, as the data queries write it.
        /// </summary>
        public override string ToString()
        {
            return _code.ToString();
        }
    }
}
