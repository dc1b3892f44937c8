/*
 * Carries the container that was added or removed in ElementAdded and ElementRemoved
 * notifications. The constructor verifies that the argument is not null before storing it.
 */
#region Using Directives

using System;
using QUAREVIA.Framework.Core.Utility;

#endregion Using Directives

namespace QUAREVIA.Framework.UI.Charting
{
    [Serializable]
    public class ChartElementEventArgs : EventArgs
    {
        private ChartElementContainer _chartElement;
        public ChartElementContainer ChartElement 
        {
            get { return _chartElement; }
        }

        public ChartElementEventArgs(ChartElementContainer chartElement)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(chartElement, "chartElement");
            _chartElement = chartElement;
        }
    }
}
