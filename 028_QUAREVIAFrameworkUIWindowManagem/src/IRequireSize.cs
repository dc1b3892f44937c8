/*
 * An object that raises RequireSize to ask its host for a size.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface IRequireSize
    {
        event RequireSizeEventHandler RequireSize;
    }
}
