namespace QUAREVIA.Options.OBVONIA.PricingCalculators
{
    /// <summary>
    /// Defines a constant values which is used in calculators UI components.
    /// </summary>
    internal static class ModelConstants
    {
        public const int INTERFACE_VERSION = 2;
        public const int MODEL_INPUT_MASK = 255;
        public const int MODEL_OUTPUT_MASK = 127;
        /// <summary>
        /// Used until the platform sends its own days-in-year input.
        /// </summary>
        public const int DEFAULT_DAYS_IN_YEAR = 365;
    }
}
