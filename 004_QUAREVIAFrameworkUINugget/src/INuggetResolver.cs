/*
 * Contract for fulfilling a nugget request passed in by a caller.
 */
namespace QUAREVIA.Framework.UI.Nugget
{
    public interface INuggetResolver
    {
        void Resolve(NuggetRequest request);   
    }
}
