using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClient.CdpManager;
using QUAREVIA.Framework.Service.CdpClient.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;
using static QUAREVIA.Framework.Service.CdpClient.CdpQueryUtility;

namespace QUAREVIA.Framework.Service.CdpClient.SysInfo
{
    /// <summary>
    /// Provides sys info subscription functionality.
    /// </summary>
    internal sealed class SysInfoProvider : ISysInfoProvider
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="cdpRequestManager">Reference to Cdp request manager object.</param>
        /// <exception cref="CdpArgumentNullException">When cdpRequestManager is null.</exception>
        public SysInfoProvider(ICdpRequestManager cdpRequestManager)
        {
            _cdpRequestManager = QUAREVIAUtils.EnsureArgumentNotNull(cdpRequestManager, nameof(cdpRequestManager));
        }

        /// <summary>
        /// Starts sys info subscriptions.
        /// </summary>
        /// <typeparam name="TData">Type of sys info data.</typeparam>
        /// <param name="ids">Sys info data ids.</param>
        /// <param name="dataUpdateMode">Update mode of requested sys info information.</param>
        /// <param name="dataMapper">Sys  data mapper.</param>
        /// <returns>Sys info observer.</returns>
        public IObserver<TData> Subscribe<TData>(SystemInfoIds ids,
            DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper)
        {
            // Only the latest mapped row is kept as the observer value.
            IObserverValueBuilder<TData> valueBuilder = new LatestValueBuilder<TData>(dataMapper);

            // The ids and the update mode together determine the full request text.
            var request = SysInfoQuery.Build(ids, dataUpdateMode);

            // No cache in this provider: every call creates a new RecordsetObserver for the
            // request, unlike the tick and label providers.
            return RecordsetObserver<TData>.Create(request, _cdpRequestManager, valueBuilder);
        }


        private readonly ICdpRequestManager _cdpRequestManager;
    }
}
