using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The coclass interface of QUAREVIAConditionClass: one condition request. It adds nothing to
    /// ICQGCondition and carries its Guid, so a cast to it is a QueryInterface for ICQGCondition.
    /// </summary>
    [ComImport, Guid("74A3FDAF-A51B-4ADD-8554-07F4153427C2"), CoClass(typeof(QUAREVIAConditionClass))]
    public interface QUAREVIACondition : ICQGCondition
    {
    }
}
