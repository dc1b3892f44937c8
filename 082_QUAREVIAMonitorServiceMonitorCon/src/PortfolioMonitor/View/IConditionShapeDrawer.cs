/*
 * Produces condition shape images fitted to given bounds and alignment, with one overload that
 * also sets the shape colour.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    public interface IConditionShapeDrawer
    {
        bool IsOn { get; }
        Image GetShape(Rectangle bounds, HorizontalAlignment alignment);

        Image GetShape(Rectangle bounds, HorizontalAlignment alignment, Color shapeColor);
    }
}
