using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TitleManager;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// Incapsulates title data with raw formatting information.
    /// </summary>
    public sealed class RawTitleData : IEquatable<RawTitleData>
    {
        /// <summary>
        /// Used whenever no usable format string is supplied. It inserts the first format argument
        /// unchanged.
        /// </summary>
        public const string DEFAULT_FORMAT_STRING = "{0}";

        /// <summary>
        /// Initializes a new instance of the <see cref="RawTitleData"/> class.
        /// </summary>
        /// <param name="titleData">Title data.</param>
        public RawTitleData(TitleData titleData)
          : this(titleData, string.Empty, DEFAULT_FORMAT_STRING)
        {
        }

        /// <summary>
        /// Starts from an empty TitleData rather than null, so TitleData is never null.
        /// </summary>
        public RawTitleData()
          : this(new TitleData(), string.Empty, DEFAULT_FORMAT_STRING)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RawTitleData"/> class.
        /// </summary>
        /// <param name="titleData">Title data.</param>
        /// <param name="invariantTitlePrefix">Static title part.</param>
        /// <param name="formatString">Format string.</param>
        public RawTitleData(TitleData titleData, string invariantTitlePrefix, string formatString)
        {
            // A null title is replaced so that Equals and GetHashCode can call into TitleData
            // without a null check.
            TitleData = titleData ?? new TitleData();
            // Null and empty format strings are both replaced by the default with a warning. A
            // whitespace-only string is kept.
            if (string.IsNullOrEmpty(formatString))
            {
                Log.Warn("Format string shall not be empty. Replace to default format string.");
                FormatString = DEFAULT_FORMAT_STRING;
            }
            else
                FormatString = formatString;
            // The prefix is stored as given and may be null. Equals compares it with ==, so two
            // null prefixes match.
            InvariantTitlePrefix = invariantTitlePrefix;
        }

        /// <summary>
        /// Gets the title data.
        /// </summary>
        public TitleData TitleData { get; private set; }

        /// <summary>
        /// Gets the prefix of the title.
        /// </summary>
        public string InvariantTitlePrefix { get; private set; }

        /// <summary>
        /// Gets the format string.
        /// </summary>
        public string FormatString { get; private set; }

        /// <summary>
        /// Determines whether the specified <see cref="RawTitleData"/> is equal to current one.
        /// </summary>
        /// <param name="other">A <see cref="RawTitleData"/> to compare with.</param>
        public bool Equals(RawTitleData other)
        {
            if (other == null)
                return false;
            return TitleData.Equals(other.TitleData) && InvariantTitlePrefix == other.InvariantTitlePrefix && FormatString == other.FormatString;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to current one.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        public override bool Equals(object obj)
        {
            // The reference shortcut sits only in this overload. The typed Equals compares fields
            // even for the same instance.
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as RawTitleData);
        }

        /// <summary>
        /// Returns a hash code for current object.
        /// </summary>
        public override int GetHashCode()
        {
            // Folds the same three members that Equals compares.
            return HashCodeUtility.hash(
                HashCodeUtility.hash(
                HashCodeUtility.hash(HashCodeUtility.SEED, TitleData),
                InvariantTitlePrefix), FormatString);
        }
    }
}
