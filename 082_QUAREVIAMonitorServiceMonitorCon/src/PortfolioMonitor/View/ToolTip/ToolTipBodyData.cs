/*
 * One name/value row of a tooltip with a color, an optional shape drawer and a cell state. The
 * constructor requires a non-empty name and a non-null value, which may be empty; Name, Value and
 * Color are then fixed, while ShapeDrawer and State stay assignable.
 */
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Domain.Data;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip
{
    /// <summary>
    /// The stucture is the data source for AppearanceHintForm UI component.
    /// </summary>
    public sealed class ToolTipBodyData
    {
        public readonly string Name;
        public readonly string Value;
        public readonly Color Color;

        public IConditionShapeDrawer ShapeDrawer;
        public MonitorCellState State;

        public ToolTipBodyData(string name, string value, Color color, IConditionShapeDrawer shapeDrawer, MonitorCellState state)
        {
            Name = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(name, "name");
            Value = QUAREVIAUtils.EnsureArgumentNotNull(value, "value");
            Color = color;
            ShapeDrawer = shapeDrawer;
            State = state;
        }
    }
}
