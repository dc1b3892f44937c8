using System;
using System.ComponentModel;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
    /// <summary>
    /// A class encapsulating expectations about the crash report dialog and names it associates to crash dump files.
    /// </summary>
    [Serializable]
    public class CrashReportDialogDumpLocationConfiguration : CrashDumpLocationConfiguration
    {
        /// <summary>
        /// Creates a new instance of <see cref="CrashReportDialogDumpLocationConfiguration"/> class.
        /// </summary>
        public CrashReportDialogDumpLocationConfiguration()
        {
            // The parameterless constructor fixes the name to the crash report dialog data
            // element.
            this.Name = CrashDumpCollectorPluginConfiguration.CrashReportDialogDataElementName;
        }

        /// <summary>
        /// Creates a new instance of <see cref="CrashReportDialogDumpLocationConfiguration"/> class.
        /// </summary>
        /// <param name="name">Name that will be used by the crash dump collector plugin for a crash dump file. </param>
        /// <param name="crashDumpLocationsAndMasks">Path(s) to a crash dump file(s) with or without masks using semicolon ";" as separator.</param>
        /// <param name="additionalFileLocationsAndMasks">
        /// Path(s) to other file(s), with or without masks using semicolon ";" as separator, that need to be compressed too.
        /// For example, this may include a CrashGPB.dmp file.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <para><paramref name="name"/> is set to null or empty string.</para>
        /// <para>-or-</para>
        /// <para><paramref name="crashDumpLocationsAndMasks"/> is set to null or empty string.</para>
        /// </exception>
        public CrashReportDialogDumpLocationConfiguration(string name, string crashDumpLocationsAndMasks, string additionalFileLocationsAndMasks) :
            base(name, crashDumpLocationsAndMasks, additionalFileLocationsAndMasks)
        {
        }


        /// <summary>
        /// Gets or sets name which will be used by the crash dump collector plugin for a crash dump file.
        /// </summary>
        [ReadOnly(true)]
        public new string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }
    }
}
