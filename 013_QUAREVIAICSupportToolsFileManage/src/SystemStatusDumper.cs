/*
 * Sends one dump-status message through FileManagerContext's messenger, not one per process, and
 * waits up to 30 seconds for the matching completion message; problems are logged as errors rather
 * than thrown.
 */
using System;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.ICSupportTools.FileManager
{
   /// <summary>
   /// Asks running quarevia.exe processes to dump their status, and does nothing when none are
   /// running.
   /// </summary>
   internal class SystemStatusDumper : LongOperation
   {
      public SystemStatusDumper(BackgroundWorker worker)
         : base(worker)
      {
      }

      protected override void ExecuteInternal(object parameters, DoWorkEventArgs doWorkEventArgs)
      {
         var quareviaApps = ProcessUtil.GetProcessInfoListByName("quarevia.exe");
         if (!CollectionsUtil.IsEmpty(quareviaApps))
         {
            // The messenger exists only after FileManagerContext.Initialize; without it this step
            // logs and ends without failing the operation.
            if (FileManagerContext.ZallabexInterTaskMessenger == null)
            {
               Log.Error("DumpSystemStatus: InterTaskMessenger is uninitialized.");
               return;
            }

            // A false result is only logged, so a missing reply does not fail the operation.
            if (!FileManagerContext.ZallabexInterTaskMessenger.SendWait(ZallabexInterTaskMessage.CQGPC_IT_DUMP_SYSTEM_STATUS, ZallabexInterTaskMessage.CQGPC_IT_DUMP_SYSTEM_STATUS_COMPLETE, _dumpSystemStatusTimeout))
            {
               Log.Error("Response for DumpSystemStatus message not received.");
            }
         }
      }

      private static readonly TimeSpan _dumpSystemStatusTimeout = TimeSpan.FromSeconds(30);
   }
}
