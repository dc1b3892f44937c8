/*
 * Entry point that accepts a nugget request for fulfilment.
 */
namespace QUAREVIA.Framework.UI.Nugget
{
    public interface INuggetManager
    {
        void Request(NuggetRequest request);
    }
}
