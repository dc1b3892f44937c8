/*
 * Holds a filter's caption, condition strings, id and active and editable flags as read-only
 * properties that are set once in the constructor. The caption must be non-empty and the
 * conditions non-null.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters
{
    /// <summary>
    /// Class represents a filter data.
    /// </summary>
    internal sealed class FilterData : IFilterData
    {
        /// <summary>
        /// A filter is editable unless the caller passes false.
        /// </summary>
        public FilterData(string caption, IList<string> conditions, Guid filterId, bool isActive, bool isEditable = true)
        {
            Caption = caption.EnsureArgumentNotNullOrEmpty("caption");
            Conditions = conditions.EnsureArgumentNotNull("conditions");
            FilterId = filterId;
            IsActive = isActive;
            IsEditable = isEditable;
        }

        #region IFilterData Members

        public string Caption { get; private set; }

        public IList<string> Conditions { get; private set; }

        public Guid FilterId { get; private set; }

        public bool IsActive { get; private set; }

        public bool IsEditable { get; private set; }

        #endregion
    }
}
