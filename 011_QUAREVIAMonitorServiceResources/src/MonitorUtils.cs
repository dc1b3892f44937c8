using System.Collections.Generic;
using QUAREVIA.Monitor.Domain.Data;

namespace QUAREVIA.Monitor.Service.Resources
{
   public static class MonitorUtils
   {
      /// <summary>
      /// Each status is created once and then reused, so callers share the same MonitorCellState
      /// instance for a status. Access to the dictionary is locked, so concurrent first lookups
      /// share one instance.
      /// </summary>
      private static readonly Dictionary<MonitorCellStatus, MonitorCellState> _monitorCellStateCache = new Dictionary<MonitorCellStatus, MonitorCellState>();

      public static MonitorCellState GetMonitorCellState(MonitorCellStatus status)
      {
         lock (_monitorCellStateCache)
         {
            if (!_monitorCellStateCache.TryGetValue(status, out MonitorCellState monitorCellState))
            {
               monitorCellState = createMonitorCellState(status);
               _monitorCellStateCache.Add(status, monitorCellState);
            }
            return monitorCellState;
         }
      }

      private static MonitorCellState createMonitorCellState(MonitorCellStatus status)
      {
         switch (status)
         {
            case MonitorCellStatus.ContractUnavailable:
               return new MonitorCellState(status, Resource.DataRequestFailedShort, Resource.InformationUnvailable, Resource.ContractUnavailable);
            case MonitorCellStatus.ContractResolutionInProgress:
               return new MonitorCellState(status, Resource.DataRequestInProgressShort, Resource.InformationUnvailable, Resource.ContractResolutionInProgress);
            case MonitorCellStatus.Available:
               // Available and HasData produce identical texts: empty short and detail, with
               // only the available information text.
               return new MonitorCellState(status, string.Empty, Resource.InformationAvailable, string.Empty);
            // Undefined is treated the same as DataRequestNotConfigured.
            case MonitorCellStatus.DataRequestNotConfigured:
            case MonitorCellStatus.Undefined:
               return new MonitorCellState(status, Resource.DataRequestNotConfiguredShort, Resource.InformationUnvailable, Resource.DataRequestNotConfigured);
            case MonitorCellStatus.NotEnabled:
               return new MonitorCellState(status, Resource.NotEnabledShort, Resource.InformationUnvailable, Resource.NotEnabled);
            case MonitorCellStatus.DataRequestInProgress:
               return new MonitorCellState(status, Resource.DataRequestInProgressShort, Resource.InformationProcessingInProgress, Resource.DataRequestInProgress);
            case MonitorCellStatus.DataRequestFailed:
               return new MonitorCellState(status, Resource.DataRequestFailedShort, Resource.InformationNotRetrieved, Resource.DataRequestFailed);
            // NoData reuses the not-configured short text but uses the NoData detail, so the
            // short text alone cannot tell the two apart.
            case MonitorCellStatus.NoData:
               return new MonitorCellState(status, Resource.DataRequestNotConfiguredShort, Resource.InformationUnvailable, Resource.NoData);
            case MonitorCellStatus.HasData:
               return new MonitorCellState(status, string.Empty, Resource.InformationAvailable, string.Empty);
            default:
               // FormulaEvalProcessing gets all-empty texts; every other status without a case
               // gets an unavailable state whose detail text names the status.
               if (status != MonitorCellStatus.FormulaEvalProcessing)
               {
                  var errorMessage = string.Format("Not supported status {0} of Monitor view cell!", status);
                  return new MonitorCellState(status, string.Empty, Resource.InformationUnvailable, errorMessage);
               }
               return new MonitorCellState(status, string.Empty, string.Empty, string.Empty);
         }
      }
   }
}
