using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// One formula definition, as ICQGQFormulaDefinitions hands it out. The files use it only as a
    /// parameter or result type and call no member on it, so it declares none; its Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("EAAC9BFC-2404-4214-904A-8759CEB59B43")]
    public interface CQGQFormulaDefinition
    {
    }
}
