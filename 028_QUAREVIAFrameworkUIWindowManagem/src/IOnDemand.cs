/*
 * An object that reports whether it is initialised lazily.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface IOnDemand
    {
        bool IsLazyInit { get; }
    }
}
