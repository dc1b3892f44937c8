#pragma warning disable 1591

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.PreferencesContract;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Market.UI.Accessories.Preferences;
    using System;
    using System.ComponentModel;

    /// <summary>Monitor font-size preference version converter.</summary>
    public sealed class FontSizeVersionConverter : IPreferenceVersionConverter
    {
        private const uint LOWER_VERSION = 1;
        private const uint UPPER_VERSION = 1;
        private const uint RESULT_VERSION = 2;

        /// <summary>
        /// Ctor.
        /// </summary>
        public FontSizeVersionConverter(IInstanceConfiguration configuration)
        {
        }

        /// <summary>
        /// The lower bound of the version range that this converter since.
        /// </summary>
        public uint LowerVersion { [System.Diagnostics.DebuggerStepThrough] get { return LOWER_VERSION; } }

        /// <summary>
        /// The upper bound of the version range that this converter since.
        /// </summary>
        public uint UpperVersion { [System.Diagnostics.DebuggerStepThrough] get { return UPPER_VERSION; } }

        /// <summary>
        /// The version to which preferences should be converted, once they are updated.
        /// </summary>
        public uint ResultVersion { [System.Diagnostics.DebuggerStepThrough] get { return RESULT_VERSION; } }

        /// <summary>
        /// Conversion method, which performs the conversion into the result preference set.
        /// </summary>
        /// <param name="preferenceSet">The original preference set.</param>
        /// <returns>Converted preference set.</returns>
        public IPreferenceSet Convert(IPreferenceSet preferenceSet)
        {
            // The Monitor's font-size preference value has changed from "Extra Small, Small, Medium, Large, Extra Large" to "Normal, Large, Extra Large".
            // Migrate previously saved font-size preference values in Monitor preference sets.
            QUAREVIAUtils.Verify(preferenceSet.Description.Version >= LOWER_VERSION && preferenceSet.Description.Version <= UPPER_VERSION,
                            "Wrong version conversion");
            // A missing FontSize entry is treated as an empty value, which falls through to the
            // default branch and becomes Large.
            string prefValue;
            if(! preferenceSet.TryGetString("FontSize", out prefValue))
            {
                prefValue = String.Empty;
            }

            // Large is the fallback for unknown or missing values; the old Large keeps its
            // meaning.
            FontSize converterValue = QUAREVIA.Market.UI.Accessories.Preferences.FontSize.Large;
            switch(prefValue)
            {
            // The three smaller old sizes all collapse to Normal, e.g. a saved "Small" is
            // rewritten as Normal.
            case "ExtraSmall":
            case "Small":
            case "Medium":
                converterValue = QUAREVIA.Market.UI.Accessories.Preferences.FontSize.Normal;
                break;
            case "Large":
                converterValue = QUAREVIA.Market.UI.Accessories.Preferences.FontSize.Large;
                break;
            case "ExtraLarge":
                converterValue = QUAREVIA.Market.UI.Accessories.Preferences.FontSize.ExtraLarge;
                break;
            default:
                // An unexpected value is logged but not rejected, so migration still finishes with
                // Large.
                Log.Error("[FontSizeVersionConverter.Convert]: Unexpected value '{0}' of font size in preferences with version '{1}'.", prefValue, preferenceSet.Description.Version);
                break;
            }

            // Stored in invariant form so the saved text does not depend on the user's culture.
            string convertedPrefValue = TypeDescriptor.GetConverter(typeof(FontSize)).ConvertToInvariantString(converterValue);
            preferenceSet.SetString("FontSize", convertedPrefValue);

            // The version is raised to 2 while keeping the consumer name and instance id, so the
            // migrated set stays attached to the same preference instance and is not converted
            // again.
            PreferenceDescription d = preferenceSet.Description;
            preferenceSet.Description = new PreferenceDescription(RESULT_VERSION, d.ConsumerName, d.InstanceID);

            return preferenceSet;
        }
    }
}
