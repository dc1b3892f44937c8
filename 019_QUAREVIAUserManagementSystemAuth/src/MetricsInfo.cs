/*
 * Carries one metric reading for a symbol: a value, a volume, a cumulative volume and a CID, all
 * as settable properties.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class MetricsInfo
    {
        string _symbol;
        uint _value;
        uint _volume;
        /// <summary>
        /// Independent of Volume here. Nothing adds Volume into it.
        /// </summary>
        uint _cumVolume;
        /// <summary>
        /// Held as a uint, while MetricCid stores its CID as a byte.
        /// </summary>
        uint _cid;

        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        public uint Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public uint Volume
        {
            get { return _volume; }
            set { _volume = value; }
        }

        public uint CumVolume
        {
            get { return _cumVolume; }
            set { _cumVolume = value; }
        }

        public uint Cid
        {
            get { return _cid; }
            set { _cid = value; }
        }
    }
}
