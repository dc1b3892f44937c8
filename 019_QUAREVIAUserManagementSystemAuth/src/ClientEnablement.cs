/*
 * Names one enablement flag by its group and bit position, with a display name.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class ClientEnablement
    {
        /// <summary>
        /// Plain int here, while Enablement and EnablementTitle store group and bit as bytes.
        /// </summary>
        private int _group;
        private int _bit;
        private string _name;

        public int Group
        {
            get { return _group; }
            set { _group = value; }
        }

        public int Bit
        {
            get { return _bit; }
            set { _bit = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }

}
