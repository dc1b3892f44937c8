/*
 * Reports the size and free space of every local disk as one multi-line string, querying the WMI
 * class Win32_LogicalDisk and keeping only instances whose DriveType is 3. Each disk becomes a
 * line such as "Drive C: total 465.76 Gb, free 120.00 Gb", with byte counts divided by 2^30 and
 * shown with two decimals. A disk whose properties cannot be read is logged and left out. With no
 * readable local disk, the single value is an empty string.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Text;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
    /// <summary>Disk capacity property.</summary>
    [Serializable]
    public class PCPropertyDiskCapacity : PCPropertyBase
    {
        private const ulong BYTES_PER_GIGABYTE = 1024 * 1024 * 1024;
        private const uint LOCAL_DISK_TYPE = 3;
        private const string DISK_CAPACITY_PROPERTY_NAME = "DiskCapacity";

        /// <summary>
        /// Default constructor sets name to DiskCapacity.
        /// </summary>
        public PCPropertyDiskCapacity()
            : base(DISK_CAPACITY_PROPERTY_NAME)
        {
        }

        /// <see cref="PCPropertyBase.GetValues"/>.
        public override IEnumerable<object> GetValues(PCPropertiesConfiguration configuration)
        {
            var result = new StringBuilder();
            var managementClass = new ManagementClass("Win32_LogicalDisk");
            foreach (ManagementObject mo in managementClass.GetInstances())
            {
                // The try sits inside the loop so that one failing disk does not drop the others.
                try
                {
                    PropertyDataCollection properties = mo.Properties;
                    if (Convert.ToUInt32(properties["DriveType"].Value) != LOCAL_DISK_TYPE)
                        continue;

                    string name = properties["DeviceID"].Value.ToString();
                    // Example: a Size of 500107862016 bytes divided by 1073741824 gives 465.76.
                    string size = String.Format("{0:N2}",
                        Convert.ToDecimal(properties["Size"].Value) / BYTES_PER_GIGABYTE);
                    string freeSpace = String.Format("{0:N2}",
                        Convert.ToDecimal(properties["FreeSpace"].Value) / BYTES_PER_GIGABYTE);
                    result.AppendLine(String.Format("Drive {0} total {1} Gb, free {2} Gb", name, size, freeSpace));
                }
                catch (System.Exception ex)
                {
                    Log.Debug(ex, "Failed get information about disk capacity {0}", mo);
                }
            }
            // Yields exactly once, after every disk has been read.
            yield return result.ToString();
        }
    }
}
