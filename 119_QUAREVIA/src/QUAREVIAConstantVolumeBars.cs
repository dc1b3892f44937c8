using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface the files name for ICQGConstantVolumeBars: one constant volume bars
    /// request. It adds nothing to ICQGConstantVolumeBars and carries its Guid. No file names its
    /// class, so no CoClass is given.
    /// </summary>
    [ComImport, Guid("6C1D5C43-9A4F-441E-82D0-2F8AB9DADC09")]
    public interface QUAREVIAConstantVolumeBars : ICQGConstantVolumeBars
    {
    }
}
