/*
 * Names the integer result codes: zero for success and values from 50001 to 50015 for the other
 * outcomes, with 50005 and 50014 left unassigned. The explicit int base fixes each member's
 * numeric value for casting.
 */
using System;

namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
    [Serializable]
    public enum AutoAddSProcErrorCode : int
    {
        Success = 0,
        DuplicateInstrumentBillableExchange = 50001,
        InvalidArgument = 50002,
        InstrumentCopyError = 50003,
        InstrumentNameTooLong = 50004,
        DuplicateInstrumentHeadendSource = 50006,
        BenchmarkDuringMarketHours = 50007,
        InstrumentNotFound = 50008,
        CommodityAutoAddDisabled = 50009,
        NoFieldsChanged = 50010,
        UpdateSuccessful = 50011,
        ContractNumberRestrictionUpdateNotAllowed = 50012,
        RestrictionWithNotNullOwnerSystemKeyNotAllowed = 50013,
        OtherRestrictionsExists = 50015
    }
}
