/*
 * Describes one server. It covers service type, ROM and LAN numbers, internal and external
 * addresses, online and active states, install data, service class, data server type, lock state
 * and capacity. It also holds load factor, location, metric sender flag, login and data user
 * counts, and CPU and memory figures. Every property is a plain get/set over its field, and
 * nothing checks value ranges or consistency between fields. BalancingResult returns arrays of
 * these objects. The constructor taking a nullable byte maps a missing service type to 0.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class ServerInfo
    {
        private ServiceType _serviceType;
        private uint _romNumber;
        private string _internalAddress;
        private string _externalAddress;
        private OnlineServerState _onlineState;
        private ActiveServerState _activeState;
        /// <summary>
        /// Opaque bytes stored by reference. This class never reads or copies them.
        /// </summary>
        private byte[] _installInformation;
        private string _classOfService;
        private uint _lanRomNumber;
        private DataServerType _dataServerType;
        private bool _isLocked;
        /// <summary>
        /// A signed int, so nothing here stops negative or zero limits, and nothing compares it
        /// with the user counts.
        /// </summary>
        private int _maxAllowedUsers;
        /// <summary>
        /// Stored as supplied. This class computes no load from the user counts or the CPU and
        /// memory figures.
        /// </summary>
        private double _loadFactor;
        private string _locationCode;
        private bool _isMetricSender;
        /// <summary>
        /// Kept separately from DataServerUsers. Neither count is summed or checked against
        /// MaxAllowedUsers here.
        /// </summary>
        private int _loginServerUsers;
        private int _dataServerUsers;

        /// <summary>
        /// Byte-sized, so it holds values 0 to 255. Nothing limits it to a percentage.
        /// </summary>
        private byte _cpuConsumption;
        private byte _memoryConsumption;

        public DataServerType DataServerType
        {
            get { return _dataServerType; }
            set { _dataServerType = value; }
        }

        public uint RomNumber
        {
            get { return _romNumber; }
            set { _romNumber = value; }
        }

        public uint LanRomNumber
        {
            get { return _lanRomNumber; }
            set { _lanRomNumber = value; }
        }

        public string InternalAddress
        {
            get { return _internalAddress; }
            set { _internalAddress = value; }
        }

        public string ExternalAddress
        {
            get { return _externalAddress; }
            set { _externalAddress = value; }
        }

        public OnlineServerState OnlineState
        {
            get { return _onlineState; }
            set { _onlineState = value; }
        }

        public ActiveServerState ActiveState
        {
            get { return _activeState; }
            set { _activeState = value; }
        }

        public byte[] InstallInformation
        {
            get { return _installInformation; }
            set { _installInformation = value; }
        }

        public string ClassOfService
        {
            get { return _classOfService; }
            set { _classOfService = value; }
        }

        public ServiceType ServiceType
        {
            get { return _serviceType; }
            set { _serviceType = value; }
        }

        public bool IsLocked
        {
            get { return _isLocked; }
            set { _isLocked = value; }
        }

        public int MaxAllowedUsers
        {
            get { return _maxAllowedUsers; }
            set { _maxAllowedUsers = value; }
        }

        public double LoadFactor
        {
            get { return _loadFactor; }
            set { _loadFactor = value; }
        }

        public string LocationCode
        {
            get { return _locationCode; }
            set { _locationCode = value; }
        }

        public bool IsMetricSender
        {
            get { return _isMetricSender; }
            set { _isMetricSender = value; }
        }

        public int LoginServerUsers
        {
            get { return _loginServerUsers; }
            set { _loginServerUsers = value; }
        }

        public int DataServerUsers
        {
            get { return _dataServerUsers; }
            set { _dataServerUsers = value; }
        }

        public byte CpuConsumption
        {
            get { return _cpuConsumption; }
            set { _cpuConsumption = value; }
        }

        public byte MemoryConsumption
        {
            get { return _memoryConsumption; }
            set { _memoryConsumption = value; }
        }

        /// <summary>
        /// Leaves the service type at 0, the same result as passing null to the other constructor.
        /// </summary>
        public ServerInfo()
        {
        }

        /// <summary>
        /// Maps null to 0 and casts any byte without checking that it names a defined ServiceType.
        /// For example, null gives (ServiceType)0 and 9 gives (ServiceType)9.
        /// </summary>
        public ServerInfo(byte? serviceType)
        {
            _serviceType = (ServiceType)(serviceType ?? 0);
        }
    }
}
