/*
 * Wraps the values read by the PCProperty base and rewrites each numeric one as a readable size
 * with two decimals. The unit is chosen by magnitude in powers of 1024. Values that are null or
 * already the text "(null)" come out as "(null)". Results are produced lazily, one per base value,
 * in the base order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
    /// <summary>Represents WMI property with byte values.</summary>
    [Serializable]
    public class PCPropertyBytesValue : PCProperty
    {
        private const int BYTES_PER_KILOBYTE = 1024;
        private const int BYTES_PER_MEGABYTE = 1024*1024;
        private const int BYTES_PER_GIGABYTE = 1024*1024*1024;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PCPropertyBytesValue()
        {
        }

        /// <summary>
        /// Constructor initializes class properties with values supplied via parameters.
        /// </summary>
        /// <param name="name">Name property.</param>
        /// <param name="managementPath">ManagementPath property.</param>
        /// <param name="className">ClassName property.</param>
        /// <param name="propertyName">PropertyName property.</param>
        public PCPropertyBytesValue(string name, string managementPath, string className, string propertyName)
            : base(name, managementPath, className, propertyName)
        {
        }

        private IEnumerable<object> getValueFromBase(PCPropertiesConfiguration configuration)
        {
            return base.GetValues(configuration);
        }

        /// <see cref="PCProperty.GetValues"/>.
        public override IEnumerable<object> GetValues(PCPropertiesConfiguration configuration)
        {
            foreach (var value in getValueFromBase(configuration))
            {
                // Convert.ToDecimal accepts numeric types and numeric strings; a value it cannot
                // convert throws while the caller is enumerating, which ends the sequence at that
                // item.
                if (value != null && !"(null)".Equals(value))
                    yield return getNumericalValue(Convert.ToDecimal(value));
                else
                    yield return "(null)";
            }
        }

        /// <summary>
        /// Example: 1536 falls in the kilobyte range and gives "1.50 Kb", and 5368709120 gives
        /// "5.00 Gb". Grouping and decimal separators follow the current culture through N2.
        /// </summary>
        private static string getNumericalValue(decimal value)
        {
            if (value >= 0 && value < BYTES_PER_KILOBYTE)
                return string.Format("{0:N2} b", value);

            if (value >= BYTES_PER_KILOBYTE && value < BYTES_PER_MEGABYTE)
                return string.Format("{0:N2} Kb", value / BYTES_PER_KILOBYTE);

            if (value >= BYTES_PER_MEGABYTE && value < BYTES_PER_GIGABYTE)
                return string.Format("{0:N2} Mb", value / BYTES_PER_MEGABYTE);

            if (value >= BYTES_PER_GIGABYTE)
                return string.Format("{0:N2} Gb", value / BYTES_PER_GIGABYTE);

            // Reached only for negative values, which are printed without a unit.
            return string.Format("{0:N2}", value);
        }
    }
}
