/*
 * Identifies one enablement flag by byte-sized group and bit numbers.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class Enablement
    {
        public byte Group;
        public byte Bit;

        public Enablement()
        {

        }

        /// <summary>
        /// Stores the values as given. Nothing checks that the bit fits within a byte's eight
        /// positions.
        /// </summary>
        public Enablement(byte group, byte bit)
        {
            this.Group = group;
            this.Bit = bit;
        }

        public override string ToString()
        {
            return string.Format("Group:{0}, Bit:{1}", Group, Bit);
        }
    }
}
