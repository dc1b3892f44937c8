using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    ///     Base class for all the components used to build and update texts
    ///     which shown on the title control.
    /// </summary>

    internal abstract class TitleProviderBase
    {
        /// <summary>
        /// Starts as a default instance, so the first update raises TitleChanged only if the
        /// computed data differs from it.
        /// </summary>
        private RawTitleData _rawTitleData = new RawTitleData();

        /// <summary>
        ///     Occurs when the title that this provider provides has been changed.
        /// </summary>
        public event EventHandler<EventArgs> TitleChanged;

        /// <summary>
        ///     Gets the raw data structure that this provider had calculated before the last title change.
        /// </summary>
        public RawTitleData RawTitleData => _rawTitleData;

        /// <summary>
        ///     Checks whether RawTitleData has been changed from the last time.
        ///     If RawTitleData has been changed from the last time then raise TitleChanged event.
        /// </summary>
        /// <remarks>Should be invoked by data source to reflect data source changes in monitor title.</remarks>
        public void UpdateCurrentTitleAndNotify()
        {
            // The event is raised only when the new data is not equal to the stored data. The
            // field is replaced first, so handlers reading RawTitleData see the new value.
            RawTitleData newTitleData = CreateRawTitleData();

            if (!_rawTitleData.Equals(newTitleData))
            {
                _rawTitleData = newTitleData;
                EventsHelper.InvokeEventHandler(this.TitleChanged, this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///     Creates the raw title data from the provider's data sources.
        /// </summary>
        /// <returns>Raw title data.</returns>
        protected abstract RawTitleData CreateRawTitleData();
    }
}
