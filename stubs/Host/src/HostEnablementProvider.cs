// Stand-in for the native host application (not part of this code and not rebuilt): its enablement
// provider (088's CEnablementProvider wraps the host's), reading the user's enablements, "group G bit B",
// from Config/CdpData.ini.

using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.EnablementsContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Answers each enablement check from the [Enablements] section of the host's data file: the
    /// key "group G bit B" set to 1 means enabled. Group 36 holds the order and TCA studies, group 1
    /// the alert and monitor enablements, group 47 the spreadsheet trading and DOM enablements.
    /// </summary>
    public sealed class HostEnablementProvider : IEnablementProvider
    {
        private const string ENABLEMENTS_SECTION = "Enablements";
        private const int STUDIES = 36;
        private const int CLIENT = 1;
        private const int TRADING = 47;

        private readonly IniFile _data;

        /// <summary>Reads the enablements from <paramref name="dataFileName"/> at each check.</summary>
        public HostEnablementProvider(string dataFileName)
        {
            _data = new IniFile(QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(dataFileName, "dataFileName"));
        }

        /// <summary>
        /// Not raised: each check reads the data file, so a changed enablement holds from the next check.
        /// </summary>
        public event EventHandler<EventArgs> EnablementChanged
        {
            add { }
            remove { }
        }

        /// <summary>Viewing alerts is always allowed; phone and email and FX price triggers need (1, 90) first.</summary>
        public AlertEnablements GetAlertEnablements()
        {
            AlertEnablements enablements = AlertEnablements.GlobalCanView;
            if (isEnabled(CLIENT, 90))
            {
                if (isEnabled(CLIENT, 31))
                {
                    enablements |= AlertEnablements.GlobalPhoneAndEmail;
                }

                if (isEnabled(CLIENT, 37))
                {
                    enablements |= AlertEnablements.FxPriceTrigger;
                }
            }

            return enablements;
        }

        /// <summary>The detailed DOM of an exchange follows the detailed DOM view enablement.</summary>
        public bool IsExchangeDetailedDomEnabled(int exchangeId)
        {
            return IsDetailedDomViewEnabled();
        }

        public bool IsOrderFillsStudyEnabled() { return isEnabled(STUDIES, 73); }
        public bool IsOrderFillQtyStudyEnabled() { return isEnabled(STUDIES, 95); }
        public bool IsAggressiveFillQtyStudyEnabled() { return isEnabled(STUDIES, 96); }
        public bool IsPassiveFillQtyStudyEnabled() { return isEnabled(STUDIES, 97); }
        public bool IsOrderAverageFillPriceStudyEnabled() { return isEnabled(STUDIES, 92); }
        public bool IsOrderFracOfDailyVolumeStudyEnabled() { return isEnabled(STUDIES, 74); }
        public bool IsTcaArrivalAskPxStudyEnabled() { return isEnabled(STUDIES, 75); }
        public bool IsTcaArrivalBidPxStudyEnabled() { return isEnabled(STUDIES, 76); }
        public bool IsTcaArrivalMidPxStudyEnabled() { return isEnabled(STUDIES, 77); }
        public bool IsTcaTerminalAskPxStudyEnabled() { return isEnabled(STUDIES, 78); }
        public bool IsTcaTerminalBidPxStudyEnabled() { return isEnabled(STUDIES, 79); }
        public bool IsTcaTerminalMidPxStudyEnabled() { return isEnabled(STUDIES, 80); }
        public bool IsTcaMidRetBpsStudyEnabled() { return isEnabled(STUDIES, 81); }
        public bool IsTcaSpreadBpsStudyEnabled() { return isEnabled(STUDIES, 82); }
        public bool IsTcaSpreadCurrStudyEnabled() { return isEnabled(STUDIES, 83); }
        public bool IsTcaIntervalVolStudyEnabled() { return isEnabled(STUDIES, 84); }
        public bool IsTcaIntervalVwapStudyEnabled() { return isEnabled(STUDIES, 85); }
        public bool IsTcaIntervalVolInLimitStudyEnabled() { return isEnabled(STUDIES, 86); }
        public bool IsTcaIntervalVwapInLimitStudyEnabled() { return isEnabled(STUDIES, 87); }
        public bool IsTcaIntervalTwapStudyEnabled() { return isEnabled(STUDIES, 88); }
        public bool IsTcaParticipationRateStudyEnabled() { return isEnabled(STUDIES, 89); }
        public bool IsTcaArrivalMidSlipBpsStudyEnabled() { return isEnabled(STUDIES, 90); }
        public bool IsTcaVwapSlipBpsStudyEnabled() { return isEnabled(STUDIES, 91); }
        public bool IsTcaMetricEnabled() { return isEnabled(STUDIES, 32); }
        public bool IsAnalyticsInMonitorEnabled() { return isEnabled(CLIENT, 235); }
        public bool IsLabelInMonitorEnabled() { return isEnabled(CLIENT, 206); }
        public bool IsTradingInMonitorEnabled() { return isEnabled(CLIENT, 219); }
        public bool IsOrderPlacementFromNonSstSpreadsheetEnabled() { return isEnabled(TRADING, 3); }
        public bool IsOrderModificationFromNonSstSpreadsheetEnabled() { return isEnabled(TRADING, 4); }
        public bool IsOrderCancellationFromNonSstSpreadsheetEnabled() { return isEnabled(TRADING, 5); }
        public bool IsOrderPlaceInQueueEnabled() { return isEnabled(TRADING, 25); }
        public bool IsDetailedDomViewEnabled() { return isEnabled(TRADING, 24); }

        private bool isEnabled(int group, int bit)
        {
            return _data.ReadValue(ENABLEMENTS_SECTION, string.Format("group {0} bit {1}", group, bit), "0").Trim() == "1";
        }
    }
}
