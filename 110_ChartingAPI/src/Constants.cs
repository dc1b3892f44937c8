/*
 * Defines the sentinel that marks an input sample as missing.
 */
namespace ChartingAPI
{
    internal static class Constants
    {
        public const double InvalidValue = -2147483648;
    }
}
