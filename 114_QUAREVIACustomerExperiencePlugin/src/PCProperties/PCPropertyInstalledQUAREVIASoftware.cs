/*
 * Builds one newline-separated list of matching installed products from two sources: uninstall
 * entries in the local-machine registry, and QUAREVIA data-server folders found on disk. A
 * registry entry is kept when its publisher or display name matches the configured regex. The
 * 32-bit registry view is always read, and the 64-bit view is added on 64-bit Windows. A data
 * server is detected by a version-named folder that contains quarevia.exe. Duplicates are dropped
 * as entries are added and again before joining. A failure in either source is logged and leaves
 * that source's list shorter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using QUAREVIA.CustomerExperience.Common.Models;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;
using Microsoft.Win32;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
    /// <summary>
    /// A property reported under the name InstalledSoftware; its single value lists matching
    /// products as text built by ProductNameVersionInfo.
    /// </summary>
    [Serializable]
    public class PCPropertyInstalledQUAREVIASoftware : PCPropertyBase
    {
        public const string INSTALLED_SOFTWARE_PROPERTY_NAME = "InstalledSoftware";

        private const string DATA_SERVER_PRODUCT_NAME = "QUAREVIA Data Server";
        /// <summary>
        /// Matches a folder name of one digit, a lowercase x and four digits, such as 5x0123. The
        /// anchors reject longer names such as 15x01234.
        /// </summary>
        private static readonly Regex _dataServerVersionDirectoryRegex = new Regex(@"^\dx\d{4}$");

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PCPropertyInstalledQUAREVIASoftware() : base(INSTALLED_SOFTWARE_PROPERTY_NAME)
        {
        }

        /// <see cref="PCPropertyBase.GetValues"/>.
        public override IEnumerable<object> GetValues(PCPropertiesConfiguration configuration)
        {
            var allInstalledSoftware = new List<string>();
            // Registry entries come first in the joined text, followed by data servers.
            allInstalledSoftware.AddRange(getInstalledSoftwareFromRegistry(configuration));
            allInstalledSoftware.AddRange(getInstalledDataServers());
            
            // The pass through CollectionsUtil.Distinct removes repeats between the two sources;
            // the yielded value is empty when nothing matched.
            yield return string.Join(Environment.NewLine, CollectionsUtil.Distinct(allInstalledSoftware).ToArray());
        }

        /// <summary> Get installed software from registry.
        /// </summary>
        /// <param name="configuration">Installed software configuration.</param>
        private static IList<string> getInstalledSoftwareFromRegistry(PCPropertiesConfiguration configuration)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(configuration, "configuration");
            //System software
            var result = new List<string>();
            // Both views fill the same list, so matchAndAddToReport can skip items already found
            // in the other view.
            extractSoftwareFromRegestrySafe(configuration, result, RegistryView.Registry32);

            if (Environment.Is64BitOperatingSystem)
            {
                extractSoftwareFromRegestrySafe(configuration, result, RegistryView.Registry64);
            }

            return result;
        }

        private static void extractSoftwareFromRegestrySafe(PCPropertiesConfiguration configuration, List<string> result, RegistryView view)
        {
            try
            {
                // OpenSubKey returns null when the key is absent, which the check below handles.
                // Any other failure, such as denied access, is logged as a warning, and the view
                // contributes nothing more.
                using (RegistryKey parentKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view).OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
                {
                    if (parentKey != null)
                    {
                        extractSoftwareFromRegestry(configuration, result, parentKey);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to retrieve information about installed software from registry.");
            }
        }

        private static void extractSoftwareFromRegestry(PCPropertiesConfiguration configuration, List<string> result, RegistryKey key)
        {
            foreach (string subKeyName in key.GetSubKeyNames())
            {
                try
                {
                    // The (string) casts throw when a value has another registry type; the catch
                    // then skips only this entry.
                    using (RegistryKey subKey = key.OpenSubKey(subKeyName))
                    {
                        if (subKey != null)
                        {
                            string publisher = (string)subKey.GetValue("Publisher");
                            string name = (string)subKey.GetValue("DisplayName");
                            string version = (string)subKey.GetValue("DisplayVersion");
                            string productInfo = new ProductNameVersionInfo(name, version).ToString();

                            // Publisher and display name are each tested against their own regex.
                            // An entry matching both is added once, because matchAndAddToReport
                            // checks Contains first.
                            matchAndAddToReport(publisher, configuration.InstalledSoftwarePublisherRegex, productInfo, result);
                            matchAndAddToReport(name, configuration.InstalledSoftwareProgramNameRegex, productInfo, result);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Debug(ex, "Failed get information about installed product {0}", subKeyName);
                }
            }
        }

        private static IList<string> getInstalledDataServers()
        {
            List<string> result = new List<string>();

            try
            {
                var match = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
                // Every root the path finder returns for the "mainroot" macro is searched through
                // all its subdirectories.
                foreach (string root in new QuareviaDataServerPathFinder().GetMacroValues("mainroot"))
                {
                    foreach (string dir in DirectoryUtil.GetDirectoriesSafe(root, DirectoryUtil.AllFilesWildCard, System.IO.SearchOption.AllDirectories))
                    {
                        string name = new System.IO.DirectoryInfo(dir).Name;
                        var m = _dataServerVersionDirectoryRegex.Match(name);

                        if (m.Success && System.IO.File.Exists(System.IO.Path.Combine(dir, "quarevia.exe")))
                        {
                            // The dictionary serves as a set: a version found under several roots
                            // or folders is stored once, and the value is never read.
                            match[m.Value] = null; // dummy value
                        }
                    }
                }

                foreach (string version in match.Keys)
                {
                    result.Add(new ProductNameVersionInfo(DATA_SERVER_PRODUCT_NAME, version).ToString());
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere abandons the scan. Versions are added to result only after
                // all folders are walked, so the list is empty unless the failure happens while
                // adding.
                Log.Warn(ex, "Failed to retrieve information about installed data servers.");
            }

            return result;
        }

        private static void matchAndAddToReport(string value, string regex, string reportItem, ICollection<string> report)
        {
            // An empty value, an empty report text or an item already in the report ends the check
            // without running the regex.
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(reportItem) || report.Contains(reportItem))
                return;

            // The match is case-insensitive and unanchored unless the configured pattern says
            // otherwise. So a publisher regex of "QUAREVIA" matches "Quarevia Ltd" anywhere in the
            // text.
            if (Regex.Match(value, regex, RegexOptions.IgnoreCase).Success)
            {
                report.Add(reportItem);
            }
        }
    }
}
