using System.Globalization;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Speed of a data transfer.
    /// </summary>
    public struct DataTransferRate
    {
        private const double BYTES_IN_KILOBYTE = 1024.0;

        private readonly double _bytesPerSecond;

        private DataTransferRate(double bytesPerSecond)
        {
            _bytesPerSecond = bytesPerSecond;
        }

        /// <summary>
        /// Gets the speed in bytes per second.
        /// </summary>
        public double TotalBytesPerSecond
        {
            get { return _bytesPerSecond; }
        }

        /// <summary>
        /// Creates a speed given in kilobytes (1024 bytes) per second.
        /// </summary>
        public static DataTransferRate FromKilobytesPerSecond(double kilobytesPerSecond)
        {
            return new DataTransferRate(kilobytesPerSecond * BYTES_IN_KILOBYTE);
        }

        /// <summary>
        /// Parses a speed written as a positive number of kilobytes per second (invariant culture).
        /// </summary>
        /// <param name="text">Text to parse.</param>
        /// <param name="rate">Receives the speed when the text is valid.</param>
        /// <returns>True when the text is valid.</returns>
        public static bool TryParse(string text, ref DataTransferRate rate)
        {
            double kilobytesPerSecond;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out kilobytesPerSecond) || kilobytesPerSecond <= 0)
                return false;
            rate = FromKilobytesPerSecond(kilobytesPerSecond);
            return true;
        }

        /// <summary>
        /// Returns the speed in kilobytes per second, for logs.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} KB/s", _bytesPerSecond / BYTES_IN_KILOBYTE);
        }
    }
}
