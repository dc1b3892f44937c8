/*
 * An object that reports its preferences as an XML string.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface IPreferenceSerializable
    {
        string GetPreferenceXml();
    }
}
