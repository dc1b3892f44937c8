using System;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Represents an ID-Name pair.
    /// </summary>
    [Serializable]
    public class IdNamePair
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set;}

    } // end of class IdNamePair
}
