namespace QUAREVIA.Framework.Core.PreferencesContract
{
    /// <summary>
    /// Which subscribers a saved preference set is applied to.
    /// </summary>
    public enum PreferenceApplyingStyle
    {
        /// <summary>The subscribers of the group (the empty group: all subscribers of the set).</summary>
        Owner,

        /// <summary>Only the saved instance.</summary>
        Instance,

        /// <summary>The subscribers of the given group.</summary>
        ForGroup,

        /// <summary>Every instance of the consumer class.</summary>
        ForClass,

        /// <summary>The whole application.</summary>
        Application,

        /// <summary>The instance, overriding its group and global values.</summary>
        OverrideHierarchy,

        /// <summary>Directly to the instance when it is a clone.</summary>
        DirectWhenClone
    }
}
