/*
 * Settings access with no getters: sets the two commodities, assigns the matrix and preview
 * preference tables, and synchronizes or flushes a given table.
 */
using QUAREVIA.Market.UI.Widget.SpreadMatrix;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal interface ISettingsManager
    {
        void SetCommodities(string first, string second);

        PreferencesTable SpreadMatrixPreferencesTable { set; }

        PreferencesTable PreviewPreferencesTable { set; }

        void SynchronizeGlobalSettings(PreferencesTable table);

        void FlushSettings(PreferencesTable table);
    }
}
