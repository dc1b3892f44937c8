namespace QUAREVIA.Framework.Domain.Data.CurveUi.StudyRenderManager
{
    /// <summary>
    /// Renders studies into the rows of a view.
    /// </summary>
    public interface IStudyRenderManager
    {
        /// <summary>
        /// Index of a row the studies are rendered into.
        /// </summary>
        public struct RowIndex
        {
        }
    }
}
