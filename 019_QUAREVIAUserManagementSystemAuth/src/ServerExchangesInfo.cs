/*
 * Wraps a single exchange id. The only constructor leaves it at 0 until set.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class ServerExchangesInfo
    {
        /// <summary>
        /// An int here, unlike the string exchange id in HistoricalServersInfoExt.
        /// </summary>
        private int m_exchangeId;

        /// <summary>
        /// Ctor
        /// </summary>
        public ServerExchangesInfo()
        {
        }

        //Properties
        public int ExchangeId
        {
            get { return m_exchangeId; }
            set { m_exchangeId = value; }
        }

    }

    
}
