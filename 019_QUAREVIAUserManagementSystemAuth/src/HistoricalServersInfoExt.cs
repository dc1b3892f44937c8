/*
 * Describes one historical-data server entry for an exchange symbol. It combines subscription
 * details (exchange, symbol, commodity flag, level) with placement details (host, location,
 * primary and default flags, spread type, and whether the location is the caller's own). Each
 * property is a plain getter and setter over its field, with no checks.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class HistoricalServersInfoExt
    {
        /// <summary>
        /// The exchange is kept as a string here, while ServerExchangesInfo stores an exchange id
        /// as an int.
        /// </summary>
        private string m_exchangeId;
        private string m_symbolName;
        private bool m_isCommodity;
        /// <summary>
        /// Backs the SubscrLevel property.
        /// </summary>
        private uint m_subsrcLevel;

        private string m_hostName;
        private string m_locationName;
        /// <summary>
        /// Stored independently of IsDefault. Nothing stops both, or neither, from being true.
        /// </summary>
        private bool m_isPrimary;
        private bool m_isDefault;
        private uint m_spreadType;
        /// <summary>
        /// Set by whoever fills the object. This class never compares locations itself.
        /// </summary>
        private bool m_isSelfLocation;

        /// <summary>
        /// Ctor
        /// </summary>
        public HistoricalServersInfoExt()
        {

        }

        //Properties
        public string ExchangeId
        {
            get { return m_exchangeId; }
            set { m_exchangeId = value; }
        }

        public string SymbolName
        {
            get { return m_symbolName; }
            set { m_symbolName = value; }
        }

        public bool IsCommodity
        {
            get { return m_isCommodity; }
            set { m_isCommodity = value; }
        }

        public uint SubscrLevel
        {
            get { return m_subsrcLevel; }
            // Accepts any uint value with no range check.
            set { m_subsrcLevel = value; }
        }

        public string HostName
        {
            get { return m_hostName; }
            set { m_hostName = value; }
        }

        public string LocationName
        {
            get { return m_locationName; }
            set { m_locationName = value; }
        }

        public bool IsPrimary
        {
            get { return m_isPrimary; }
            set { m_isPrimary = value; }
        }

        public bool IsDefault
        {
            get { return m_isDefault; }
            set { m_isDefault = value; }
        }

        public uint SpreadType
        {
            get { return m_spreadType; }
            // A raw uint. No enum or range restricts which values are stored.
            set { m_spreadType = value; }
        }

        public bool IsSelfLocation
        {
            get { return m_isSelfLocation; }
            set { m_isSelfLocation = value; }
        }
    }
}
