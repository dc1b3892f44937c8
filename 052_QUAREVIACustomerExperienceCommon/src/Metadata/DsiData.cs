/*
 * Serializable record of one DSI's text fields, with a ToString that renders only the number.
 */
using System;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Represents single DSI information.
    /// </summary>
    [Serializable]
    public class DsiData
    {
        public string WorkAround { get; set; }

        public string Number { get; set; }

        public string Summary { get; set; }

        public string Description { get; set; }

        public string Status { get; set; }

        public string SubStatus { get; set; }

        public string TargetFixVersion { get; set; }

        public string FoundVersion { get; set; }

        /// <summary>
        /// This is the only property here marked DbIgnore; it is set and read like the others.
        /// </summary>
        [DbIgnore]
        public string FixedVersion { get; set; }

        public override string ToString()
        {
            // A null or empty Number gives an empty string, while Number "123" gives
            // "[Number:123]".
            if (!string.IsNullOrEmpty(Number))
            {
                return string.Format("[Number:{0}]", Number);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
