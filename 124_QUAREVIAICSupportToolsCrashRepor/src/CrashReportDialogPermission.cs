/*
 * Gathers the six conditions that decide whether the crash report dialog may be shown; ToString
 * lists each one by name with its value.
 */
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    public struct CrashReportDialogPermission
    {
        public bool UserDeclinedCeParticipation;
        public bool EnabledInQuareviaIni;
        public bool SuppressedInDialog;
        public bool HasCeEnablement;
        public bool EnabledInCustomerProfile;
        public bool CrashDumpCollectorAssigned;

        /// <summary>
        /// All six must hold: the user has declined CE participation, the ini switch and the
        /// customer profile allow the dialog, no suppress date is pending, CE enablement exists and
        /// a crash dump collector is assigned. Any single false blocks the dialog.
        /// </summary>
        public bool Allowed
        {
            get
            {
                return UserDeclinedCeParticipation
                       && EnabledInQuareviaIni
                       && !SuppressedInDialog
                       && HasCeEnablement
                       && EnabledInCustomerProfile
                       && CrashDumpCollectorAssigned;
            }
        }

        public override string ToString()
        {
            return new ToStringUtility(typeof(CrashReportDialogPermission))
              .Append("UserDeclinedCeParticipation", UserDeclinedCeParticipation)
              .Append("EnabledInQuareviaIni", EnabledInQuareviaIni)
              .Append("SuppressedInDialog", SuppressedInDialog)
              .Append("HasCeEnablement", HasCeEnablement)
              .Append("EnabledInCustomerProfile", EnabledInCustomerProfile)
              .Append("CrashDumpCollectorAssigned", CrashDumpCollectorAssigned).ToString();
        }
    }
}
