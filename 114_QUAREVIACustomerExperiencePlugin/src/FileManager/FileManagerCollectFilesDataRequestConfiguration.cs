using System;
using System.Text;
using System.ComponentModel;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
    /// <summary>
    /// File Manager data collector configuration.
    /// </summary>
    [Serializable]
    public class FileManagerCollectFilesDataRequestConfiguration : AgentPluginConfigurationBase
    {
        #region Fields

        /// <summary>
        /// The default collects every file under the log directory and all its subdirectories; the
        /// macro is expanded at collection time.
        /// </summary>
        private string _fileLocationsAndMasks = @"$(ZALLABEXPathFinder.log)\**\*.*";
        /// <summary>
        /// Stored in megabytes as a ushort, so the largest settable limit is 65535 MB; 0 means no
        /// limit.
        /// </summary>
        private ushort _maximumFileSize = 1600;
        /// <summary>
        /// Files older than this many days are not collected; 0 disables the age filter.
        /// </summary>
        private uint _oldestCollectedFilesAgeDays = 14;
        private bool _unzipGzFilesBeforeZip;

        #endregion // Fields

        #region Public Properties

        /// <summary>
        /// Gets DataItem name for the plugin. Currently supported only one DataItem.
        /// </summary>
        [Browsable(false)]
        public override string Name
        {
            // Returning null means this configuration contributes no named data item of its own.
            get { return null; }
        }

        /// <summary>
        /// Gets set of flags specifying configuration attributes.
        /// </summary>
        [Browsable(false)]
        public override DataElementAttributes Attributes
        {
            get { return DataElementAttributes.None; }
        }

        #endregion //Public Properties

        #region Config Properties

        /// <summary>
        /// Gets or sets the file locations and masks.
        /// </summary>
        /// <exception cref="ArgumentException"><see cref="FileLocationsAndMasks"/> is set to null or empty string.</exception>
        [DisplayName("File Paths & Masks")]
        [Description("File locations and masks. Use semicolon as separator. " +
                     @"Examples: '$(ZALLABEXPathFinder.log)\*.*' -- search all files in 'log' directory of currently running ZALLABEX;")]
        [EditorAppearance(TextMode = TextBoxMode.MultiLine, Height = 30)]
        [Category("Collected Data")]
        public string FileLocationsAndMasks
        {
            get { return _fileLocationsAndMasks; }
            set
            {
                // Rejects null and empty text, so the mask list can never be cleared to nothing
                // through this setter.
                QUAREVIAUtils.VerifyArgument((!string.IsNullOrEmpty(value)), "Non empty value must be specified");
                _fileLocationsAndMasks = value;
            }
        }

        /// <summary>
        /// Gets maximum file size to be collected in MBytes. By default max value is 1600. Value '0' means no size limit.
        /// </summary>
        [DisplayName("Maximum File Size (MBytes)")]
        [Description("Maximum file size. If it is exceeded, the system just sends a notification without uploading the file.")]
        [Category("Collected Data")]
        public ushort MaximumFileSize
        {
            get { return _maximumFileSize; }
            set { _maximumFileSize = value; }
        }

        /// <summary>
        /// Gets or sets the oldest collected files age in days. Value '0' means no days count limit.
        /// </summary>
        [DisplayName("Oldest files (days)")]
        [Description("Age of the oldest collected files in days.")]
        [Category("Collected Data")]
        public uint OldestCollectedFilesAgeDays
        {
            get { return _oldestCollectedFilesAgeDays; }
            set { _oldestCollectedFilesAgeDays = value; }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether to unzip .gz files before zipping.
        /// </summary>
        [DisplayName("Unzip .gz files before zipping")]
        [Description("Indicates whether to unzip .gz files before zipping.")]
        [Category("Collected Data")]
        public bool UnzipGzFilesBeforeZip
        {
            get { return _unzipGzFilesBeforeZip; }
            set { _unzipGzFilesBeforeZip = value; }
        }

        /// <summary>
        /// Gets maximum file size to be collected in bytes.
        /// </summary>
        [Browsable(false)]
        public long MaximumFileSizeBytes
        {
            // The cast to long comes before multiplying so the byte count cannot overflow int;
            // 1600 MB gives 1677721600 bytes.
            get { return (long)MaximumFileSize * 1024 * 1024; }
        }
        #endregion // Config Properties

        #region Public Methods

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
        /// </returns>
        /// <exception cref="T:System.NullReferenceException">
        /// The <paramref name="obj"></paramref> parameter is null.
        /// </exception>
        public override bool Equals(object obj)
        {
            return ObjectUtil.AreEqual(this, obj as FileManagerCollectFilesDataRequestConfiguration);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"></see> is suitable for use in hashing 
        /// algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override int GetHashCode()
        {
            // A constant hash keeps GetHashCode consistent with the field-based Equals for this
            // mutable object, at the cost of every instance sharing one hash bucket.
            return 0;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// The length of the new string is too large to use with a StringBuilder object.
        /// </exception>
        public override string ToString()
        {
            return ObjectUtil.ToString(this);
        }

        #endregion // Public Methods
    }
}
