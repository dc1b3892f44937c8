/*
 * Describes a watch list filter: its caption, its condition texts, its identifier, and whether it
 * is active and editable.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters
{
    public interface IFilterData
    {
        string Caption { get; }

        IList<string> Conditions { get; }

        Guid FilterId { get; }

        bool IsActive { get; }

        bool IsEditable { get; }
    }
}
