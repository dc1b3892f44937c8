/*
 * An IRender surface that keeps its drawing, plays it onto another renderer and can be cleared
 * with Reset.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
    public interface IBatchGraphics : IRender, System.IDisposable
    {
        void Render(IRender renderer);
        void Reset();
        bool IsEmpty { get; }
        MatrixD VectorTransformation { get; set; }
    }
}
