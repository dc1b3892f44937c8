/*
 * Describes a LAN by its ROM number, name and DNS name, and flags whether it is an internet farm.
 * All four values are plain settable properties.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class LanInfo
    {
        /// <summary>
        /// Unmarked fields default to private in C#.
        /// </summary>
        uint _romNumber;
        string _name;
        string _dnsName;
        bool _isInternetFarm;

        public uint RomNumber
        {
            get { return _romNumber; }
            set { _romNumber = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string DnsName
        {
            get { return _dnsName; }
            set { _dnsName = value; }
        }

        public bool IsInternetFarm
        {
            get { return _isInternetFarm; }
            // Stored as given. Nothing here relates it to Name or DnsName.
            set { _isInternetFarm = value; }
        }
    }
}
