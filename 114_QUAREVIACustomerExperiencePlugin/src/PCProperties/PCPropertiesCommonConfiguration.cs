/*
 * Holds the parsing settings that turn an installed-software entry into a version string. One
 * regex pulls the raw version out of the text, a second splits a version into named parts, and a
 * format string lays those parts out again. The attributes on each property supply the label,
 * category and editor layout shown when the settings are edited. Equality and text output are
 * delegated to ObjectUtil, and the hash code is a constant.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
    /// <summary>
    /// PCProperties common parameters.
    /// </summary>
    [Serializable]
    public sealed class PCPropertiesCommonConfiguration : BaseComponentConfiguration
    {
        /// <summary>
        /// The default captures the text after "Version " into the group named version: one or more
        /// digits, a dot, exactly one digit, a dot, then exactly three digits. So "QUAREVIANet
        /// (Version 12.3.456)" yields "12.3.456", while "12.34.456" does not match.
        /// </summary>
        private string _quareviaVersionParsingRegex =
            @"QUAREVIANet\s\(Version\s(?<version>\d+\.\d\.\d{3})\)";

        [Description("Regular expression used for quarevia version parsing from installed software property.")]
        [DisplayName("Quarevia Version Parsing Regex")]
        [Category("Parsing")]
        [EditorAppearance(TextMode = TextBoxMode.MultiLine, Height = 100)]
        public string QuareviaVersionParsingRegex
        {
            // DebuggerStepThrough makes the debugger step over these accessors instead of into
            // them.
            [DebuggerStepThrough]
            get { return _quareviaVersionParsingRegex; }
            [DebuggerStepThrough]
            set { _quareviaVersionParsingRegex = value; }
        }

        private string _quareviaVersionFormatParsingRegex =
          @"((?<major>\d+)\.(?<minor>\d+)\.(?<build>\d+)(\.(?<revision>\d+))?)|((?<major>\d+)x(?<minor>\d+)(x(?<build>\d+))?)";

        [Description("Regular expression used for quarevia version format parsing.")]
        [DisplayName("Quarevia Version Parsing Regex")]
        [Category("Parsing")]
        [EditorAppearance(TextMode = TextBoxMode.MultiLine, Height = 100)]
        public string QuareviaVersionFormatParsingRegex
        {
            [DebuggerStepThrough]
            get { return _quareviaVersionFormatParsingRegex; }
            [DebuggerStepThrough]
            set { _quareviaVersionFormatParsingRegex = value; }
        }

        /// <summary>
        /// The placeholders are named after the groups of the format regex; if each $(name) is
        /// replaced by its group value, 12.3.456 becomes 12x3456.
        /// </summary>
        private string _quareviaVersionFormat = "$(major)x$(minor)$(build)";

        [Description("Format used for quarevia version.")]
        [DisplayName("Quarevia Version Format")]
        [Category("Parsing")]
        public string QuareviaVersionFormat
        {
            [DebuggerStepThrough]
            get { return _quareviaVersionFormat; }
            [DebuggerStepThrough]
            set { _quareviaVersionFormat = value; }
        }

        public override bool Equals(object obj)
        {
            // The as-cast turns an object of any other type into null, so it is compared against
            // null rather than throwing.
            return ObjectUtil.AreEqual(this, obj as PCPropertiesCommonConfiguration);
        }

        /// <summary>
        /// A constant hash keeps instances that Equals treats as equal on the same hash code,
        /// whatever fields ObjectUtil compares.
        /// </summary>
        public override int GetHashCode() { return 0; }
        public override String ToString() { return ObjectUtil.ToString(this); }
    }
}
