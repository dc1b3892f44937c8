/*
 * Pairs a display title with the group and bit of one enablement flag.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class EnablementTitle
    {
        public string Title;
        public byte Group;
        public byte Bit;
    }
}
