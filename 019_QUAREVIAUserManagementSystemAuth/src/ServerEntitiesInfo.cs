/*
 * Names a server entity and records whether it is a commodity and its subscription level.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class ServerEntitiesInfo
    {
        private string m_entityName;
        private bool m_isCommodity;
        /// <summary>
        /// Any uint value is accepted, with no range check.
        /// </summary>
        private uint m_subsLevel;

        public ServerEntitiesInfo()
        {

        }

        public string EntityName
        {
            get { return m_entityName; }
            set { m_entityName = value; }
        }

        public bool IsCommodity
        {
            get { return m_isCommodity; }
            set { m_isCommodity = value; }
        }

        public uint SubsLevel
        {
            get { return m_subsLevel; }
            set { m_subsLevel = value; }
        }
    }
}
