/*
 * Preference consumer for the visual parameters dialog. All stored values come from the shared
 * base class, and the name and version constants passed to the attribute identify this consumer's
 * preference record.
 */
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;

namespace QUAREVIA.Market.Service.VisualParameters
{
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [PreferenceDescription(CONSUMER_NAME, CONSUMER_VERSION)]
    public sealed class VisualParametersDialogPreferencesConsumer : DialogPreferencesConsumerBase
    {
        public const string CONSUMER_NAME = "QUAREVIA.Market.Service.VisualParameters.VisualParametersDialogPreferencesConsumer";
        public const int CONSUMER_VERSION = 1;

        public VisualParametersDialogPreferencesConsumer(IPreferenceManager preferenceManager) : base(preferenceManager)
        { }
    }
}
