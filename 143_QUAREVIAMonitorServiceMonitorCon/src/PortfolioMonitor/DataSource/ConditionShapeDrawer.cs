/*
 * Keeps a condition's on/off state, shape index and color as last set by Update, and turns a
 * size-and-alignment request into an image from the injected condition image provider. Until
 * Update runs, the shape index is 0 and the color is the default Color value.
 */
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    internal sealed class ConditionShapeDrawer : IConditionShapeDrawer
    {
        private readonly IConditionImageProvider _conditionImageProvider;

        private Color _color;
        private bool _isOn;
        private int _shapeIndex;

        public ConditionShapeDrawer(IConditionImageProvider conditionImageProvider)
        {
            _conditionImageProvider = QUAREVIAUtils.EnsureArgumentNotNull(conditionImageProvider, "conditionImageProvider");
        }

        public bool IsOn { get { return _isOn; } }

        public Image GetShape(Rectangle bounds, HorizontalAlignment alignment)
        {
            // Uses the stored color. The three-argument overload lets a caller change only the
            // color while keeping the stored shape index.
            return GetShape(bounds, alignment, _color);
        }

        public Image GetShape(Rectangle bounds, HorizontalAlignment alignment, Color shapeColor)
        {
            // Only the width and height of bounds are passed on, so its position is ignored. IsOn
            // plays no part in the image.
            Image result = _conditionImageProvider.GetConditionImage(
                _shapeIndex, new Size(bounds.Width, bounds.Height), shapeColor, alignment);
            return result;
        }

        public void Update(bool isOn, int shapeIndex, Color color)
        {
            _isOn = isOn;
            _shapeIndex = shapeIndex;
            _color = color;
        }
    }
}
