using System;
using System.Globalization;

namespace QUAREVIA.Framework.UI.Charting.Scales.Utility
{
    /// <summary>
    /// Utility class to format <see cref="DateTime"/> with the predefined patterns
    /// </summary>
    public class TimeFormatter : ITimeFormatter
    {
        /// <summary>
        /// Custom pattern which is mainly used to represent 
        /// Minutes-seconds units.
        /// </summary>
        public const string MIN_SEC_PATTERN = "mm:ss";

        /// <summary>
        /// Custom pattern which is mainly used to represent 
        /// Hours-seconds units.
        /// </summary>
        public const string HOUR_SEC_PATTERN = "HH:mm:ss";

        /// <summary>
        /// Custom pattern which is mainly used to represent 
        /// Days-seconds units.
        /// </summary>
        public const string DAY_SEC_PATTERN = "dd-HH";

        /// <summary>
        /// Custom pattern which is mainly used to represent 
        /// Hours-minutes units.
        /// </summary>
        public const string HOUR_MIN_PATTERN = "HH:mm";

        /// <summary>
        /// Custom pattern which is mainly used to represent 
        /// Days-minutes units.
        /// </summary>
        public const string DAY_MIN_PATTERN = "dd-HH:mm";


        /// <summary>
        /// Custom pattern which is mainly used to represent 
        /// Months-years units.
        /// </summary>
        public const string MONTH_YEAR_PATTERN = "MMM yy";

        /// <summary>
        /// Custom pattern which is mainly used to represent 
        /// Days-years units.
        /// </summary>
        public const string DAY_YEAR_PATTERN = "dd MMM yy";

        /// <summary>
        /// Custom pattern which is mainly used to represent
        /// Hours units
        /// </summary>
        public const string HOUR_PATTERN = "HH";
        
        /// <summary>
        /// Custom pattern which is mainly used to represent 
        /// Days units
        /// </summary>
        public const string DAY_PATTERN = "dd";

        /// <summary>
        /// Custom pattern which is mainly used to represent 
        /// Months units
        /// </summary>
        public const string MONTH_PATTERN = "MMM";

        /// <summary>
        /// Custom pattern which is mainly used to represent 
        /// Years units
        /// </summary>
        public const string YEAR_PATTERN = "yyyy";

        /// <summary>
        /// Formats the specified time according to the preferred pattern.
        /// </summary>
        /// <param name="formatPattern">The format pattern.</param>
        /// <param name="time">The time.</param>
        /// <returns>Formatted time string</returns>
        /// <exception cref="System.ArgumentNullException">Format pattern is null</exception>
        public string Format(string formatPattern, DateTime time)
        {
            if ( formatPattern == null )
            {
                throw new ArgumentNullException("formatPattern");
            }
            // Invariant culture keeps month names and digits the same whatever the user's regional
            // settings.
            return time.ToString(formatPattern, CultureInfo.InvariantCulture);
        }
    }
}
