/*
 * Saves and restores the z-order, exposing it as node-id sequences in direct and inverse order.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface IZOrderManager
    {
        void SaveZOrder();
        void RestoreZOrder();
        string[] DirectZOrderIDSequence { get; set; }
        string[] InverseZOrderIDSequence { get; set; }
    }
}
