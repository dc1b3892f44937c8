using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One custom study definition, as ICQGCustomStudyDefinitions hands it out. The files use it
    /// only as a parameter or result type and call no member on it, so it declares none; its Guid
    /// is generated.
    /// </summary>
    [ComImport, Guid("F2E1DB2F-4A36-42F3-A5A0-776F8BF1AF1B")]
    public interface CQGCustomStudyDefinition
    {
    }
}
