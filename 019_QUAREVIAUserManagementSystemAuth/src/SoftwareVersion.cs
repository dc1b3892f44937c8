/*
 * Serializable four-part version that prints and parses an 'x'-separated form such as 1x2x3x4,
 * dropping trailing zero parts on output.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable()]
    public class SoftwareVersion
    {
	    public ushort Major;
	    public ushort Minor;
	    public ushort SubMinor;
	    public ushort Build;

        public override string ToString()
        {
            string result = String.Format("{0}x{1}", Major, Minor);
            // SubMinor is printed whenever Build is, to keep positions: (1,2,0,5) gives 1x2x0x5,
            // (1,2,3,0) gives 1x2x3 and (1,2,0,0) gives 1x2.
            if (SubMinor != 0 || Build != 0)
                result += "x" + SubMinor;
            if (Build != 0)
                result += "x" + Build;
            return result;
        }

        public static SoftwareVersion Parse(string version)
        {
            SoftwareVersion sw = new SoftwareVersion();
            string[] ss = version.Split(new char[] { 'x' });
            // Two to four parts are accepted; parts left out stay zero, so Parse("1x2") yields
            // 1,2,0,0, which round-trips through ToString.
            if (ss.Length < 2 || ss.Length > 4)
            {
                throw new FormatException(String.Format("Failed to parse version '{0}'.", version));
            }
            bool success = true;
            // The non-short-circuit &= still tries every part; any empty, non-numeric or
            // over-65535 part fails the whole parse.
            success &= UInt16.TryParse(ss[0], out sw.Major);
            success &= UInt16.TryParse(ss[1], out sw.Minor);
            if (ss.Length > 2)
                success &= UInt16.TryParse(ss[2], out sw.SubMinor);
            if (ss.Length > 3)
                success &= UInt16.TryParse(ss[3], out sw.Build);
            if (!success)
                throw new FormatException(String.Format("Failed to parse version '{0}'.", version));
            return sw;
        }
    }
}
