/*
 * Carries the metadata of one crash dump: IDs linking it to other records, application and
 * exception details from the dump, and post-processing results. Properties marked DbIgnore hold
 * extra values kept alongside the dump fields, such as notes, counts and account details. Several
 * read-only properties derive display strings from the stored ones. Through IFormattable, ToString
 * gives a short form when no format is passed and a multi-line report for "full", and any other
 * format throws.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using QUAREVIA.CustomerExperience.Common.DataContract;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Represents metadata of crash dump file.
    /// </summary>
    [Serializable]
    public class CrashDumpData: IFormattable
    {
        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        public CrashDumpData()
        {
        }
        /// <summary></summary>
        public int ID { get; set; }
        /// <summary></summary>
        public int ActionDataHistoryID { get; set; }
        /// <summary></summary>
        public int? CallstackEssentialID { get; set; }
        /// <summary></summary>
        [DbIgnore]
        public string CQGenieDSIs { get; set; }
        /// <summary></summary>
        [DbIgnore]
        public string Notes { get; set; }
        /// <summary></summary>
        public bool InvalidCallstack { get; set; }
        /// <summary></summary>
        public string PostProcessingError { get; set; }
        /// <summary></summary>
        public string FileName { get; set; }
        /// <summary></summary>
        public DateTime? LocalTimestamp { get; set; }
        /// <summary></summary>
        public string ApplicationName { get; set; }
        /// <summary></summary>
        public string ApplicationVersion { get; set; }
        /// <summary></summary>
        public string ApplicationPath { get; set; }
        /// <summary></summary>
        public string Image { get; set; }
        /// <summary></summary>
        public string ExceptionCode { get; set; }
        /// <summary></summary>
        public string Symbol { get; set; }
        /// <summary></summary>
        public string FaultingThread { get; set; }
        /// <summary></summary>
        public string Stack { get; set; }
        /// <summary></summary>
        public bool IsManagedException { get; set; }
        /// <summary></summary>
        public string ExceptionType { get; set; }
        /// <summary></summary>
        public bool FromCrashReportDialog { get; set; }
        /// <summary></summary>
        public string Hash { get; set; }
        /// <summary></summary>
        public bool IsDuplicate { get; set; }
        /// <summary></summary>
        public string GuiltyThirdPartyModules { get; set; }

        /// <summary>
        /// This value is set by callers, and neither ToString format reads it; the "full" report is
        /// built from the individual fields instead.
        /// </summary>
        [DbIgnore]
        public string FullReport { get; set; }

        ///<summary>The number of crash dumps that exactly match to this call stack.</summary>
        [DbIgnore]
        public int ExactMatchCrashDumpCount { get; set; }

        ///<summary>The total number of crash dumps for the call stack family.</summary>
        [DbIgnore]
        public int TotalCrashDumpCount { get; set; }

        /// <summary></summary>
        [DbIgnore]
        public string ApplicationNameAndVersion
        {
            // Joins name and version, skipping whichever is missing, and returns null only when
            // both are null or empty.
            get
            {
                // With no name, the version alone is returned: (null, "2.1") gives "2.1", and
                // (null, "") gives null.
                if (string.IsNullOrEmpty(ApplicationName))
                    return string.IsNullOrEmpty(ApplicationVersion) ? null : ApplicationVersion;
                // With a name, ("Trader", "2.1") gives "Trader/2.1", while ("Trader", null) gives
                // just "Trader".
                return string.IsNullOrEmpty(ApplicationVersion) ? 
                    ApplicationName : string.Format("{0}/{1}", ApplicationName, ApplicationVersion);
            }
        }

        /// <summary></summary>
        [DbIgnore]
        public DateTime ReportedTimestamp
        {
            get;
            set;
        }

        /// <summary></summary>
        [DbIgnore]
        public string Account { get; set; }

        /// <summary></summary>
        [DbIgnore]
        public AccountSystem AccountSystem { get; set; }

        [DbIgnore]
        public string AccountSystemName
        {
            // Converts the AccountSystem enum value to its description text through EnumUtil.
            get { return EnumUtil.GetEnumDescription(AccountSystem); }
        }

        [DbIgnore]
        public string DisplayVersion
        {
            // A null version becomes an empty string, and every underscore becomes an x, so
            // "4_1_0" gives "4x1x0".
            get { return (ApplicationVersion ?? string.Empty).Replace("_", "x"); }
        }

        [DbIgnore]
        public string DisplayStack { 
            // Substitutes the literal text "(null)" for a null or empty stack, so displays never
            // show a blank.
            get { return string.IsNullOrEmpty(Stack) ? "(null)" : Stack; }
        }

        /// <summary>
        /// This is held as a string rather than a number and is not derived here; callers set the
        /// value.
        /// </summary>
        [DbIgnore]
        public string AffectedAccountCount { get; set; }

        [DbIgnore]
        public string CallstackGroupAffectedAccountCount { get; set; }
        
        public override string ToString()
        {
            return ToString(null, null);
        }

        /// <summary>
        /// A null format gives the short form and "full" gives the multi-line report. The
        /// comparison is case-sensitive, so "Full" or "" falls through to the FormatException.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // The short form turns ID 12 and ActionDataHistoryID 5 into "CrashDmp[12,AdhID:5]".
            // The full report lists fields in its own order, not in index order. Placeholder {3}
            // prints !InvalidCallstack, so "Valid Callstack?" reads True for a good stack, and a
            // null CallstackEssentialID prints as empty text. With a null formatProvider,
            // string.Format uses the current culture.
            if (format == null)
                return string.Format(formatProvider, "CrashDmp[{0},AdhID:{1}]", ID, ActionDataHistoryID);
            else if (format == "full")
                return string.Format(formatProvider,
 "App Name: {7}\nApp Ver.: {8}\nValid Callstack?: {3}\nManaged?: {14}\n" +
"\nPost Processing Er.: {4}\nFile Name: {5}\nLoc. T-stamp: {6}\nImage: {9}\nException Code: {10}" +
"\nSymbol: {11}\nFaulting Thread: {12}\nException Type: {15}\nVia Crash Rep.Dialog: {16}\nHash: {17}" +
"\nId: {0}\nAdhId: {1}\nCseId: {2}\n\nCallstack: {13}\n\nDup.: {18}",
                ID,                         // 0
                ActionDataHistoryID,       // 1
                CallstackEssentialID,      // 2
                !InvalidCallstack,          // 3
                PostProcessingError,        // 4
                FileName,                   // 5
                LocalTimestamp,             // 6
                ApplicationName,            // 7
                ApplicationVersion,           // 8
                Image,					    // 9
                ExceptionCode,				// 10
                Symbol,					    // 11
                FaultingThread,			    // 12
                Stack,					    // 13
                IsManagedException,		    // 14
                ExceptionType,              // 15
                FromCrashReportDialog,      // 16
                Hash,			            // 17
                IsDuplicate);			    // 18
            // Reached only for a non-null format other than "full", including the empty string.
            throw new FormatException(string.Format("Invalid format string: '{0}'.", format));
        }

    }
}
