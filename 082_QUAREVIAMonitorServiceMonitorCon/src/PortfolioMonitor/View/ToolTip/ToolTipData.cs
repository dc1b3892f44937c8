/*
 * Tooltip content made of a required first title, an optional second title, a list of body rows
 * and, optionally, simple conditions. The shorter constructors funnel into the three-argument one,
 * which rejects an empty first title or a null list. Only the four-argument constructor sets
 * SimpleConditionsData, so it stays null otherwise.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip
{
    /// <summary>
    /// The stucture is the data source for AppearanceHintForm UI component.
    /// </summary>
    public sealed class ToolTipData
    {
        public readonly string FirstTitle;
        public readonly string SecondTitle;
        public readonly IList<ToolTipBodyData> ContentData;
        public readonly ICollection<SimpleCondition> SimpleConditionsData;

        public ToolTipData(string firstTitle, string secondTitle)
          : this(firstTitle, secondTitle, new List<ToolTipBodyData>())
        {
        }

        /// <summary>
        /// Wraps the single entry in a new list; a null entry passes the null check because the
        /// list itself is not null, leaving one null row.
        /// </summary>
        public ToolTipData(string firstTitle, string secondTitle, ToolTipBodyData contentData)
          : this(firstTitle, secondTitle, new List<ToolTipBodyData>() { contentData })
        {
        }

        public ToolTipData(string firstTitle, string secondTitle, IList<ToolTipBodyData> contentData)
        {
            FirstTitle = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(firstTitle, "firstTitle");
            ContentData = QUAREVIAUtils.EnsureArgumentNotNull(contentData, "contentData"); 
            SecondTitle = secondTitle;
        }

        public ToolTipData(string firstTitle, string secondTitle, IList<ToolTipBodyData> contentData, ICollection<SimpleCondition> simpleConditionsData)
            : this(firstTitle, secondTitle, contentData)
        {
            SimpleConditionsData = QUAREVIAUtils.EnsureArgumentNotNull(simpleConditionsData, "simpleConditionsData");
        }
    }
}
