/*
 * Layout service offering SuspendLayout, UpdateLayout and ResumeLayout calls.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Container
{
    public interface ILayoutUpdateService
    {
        void SuspendLayout();

        void UpdateLayout();

        void ResumeLayout();
    }
}
