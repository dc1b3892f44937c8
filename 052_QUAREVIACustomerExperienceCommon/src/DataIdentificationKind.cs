namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>
    /// Defines encoding of accountID.
    /// </summary>
    public enum DataIdentificationKind
    {
        /// <summary>identified</summary>
        Identified = 0,

        /// <summary>pseudonymised</summary>
        Pseudonymised = 1,

        /// <summary><b>anonymised. - are not used now</b></summary>
        Anonymised = 2,
    }
}
