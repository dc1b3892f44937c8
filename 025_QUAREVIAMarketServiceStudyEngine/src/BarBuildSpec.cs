namespace QUAREVIA.Market.Service.StudyEngine
{
    using AutomationLib;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.Data.TimeSeries;
    using QUAREVIA.Framework.Service.AoObjectsFactory;
    using QUAREVIA.Market.Service.Accessories;
    using QUAREVIA.Market.Service.StudyEngineContract;
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Bar build specification - object collection of settings defining a time series.
    /// </summary>
    /// <remarks>
    /// This object is an in-house implementation for ICQGBarBuildSpecification.
    /// </remarks>
    /// <preliminary>
    /// Preliminary class, subject to change.
    /// </preliminary>
    internal sealed class BarBuildSpec : IBarBuildSpecification, IEquatable<IBarBuildSpecification>
    {
        #region Private Fields

        /// <summary>
        /// AO bar build specification.
        /// </summary>
        private ICQGBarBuildSpec _quareviaBarBuildSpecification;

        /// <summary>
        /// Time Series specification.
        /// </summary>
        private TimeSeriesSpecification _timeSeriesSpecification;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes new instance of the <see cref="BarBuildSpec"/> class.
        /// </summary>
        /// <param name="quareviaBarBuildSpecification">AO bar build specification.</param>
        public BarBuildSpec(ICQGBarBuildSpec quareviaBarBuildSpecification)
        {
            // The hosted object is a clone, so changes made through this instance never reach the
            // caller's object.
            QUAREVIAUtils.VerifyArgumentNotNull(quareviaBarBuildSpecification, "quareviaBarBuildSpecification");
            _quareviaBarBuildSpecification = (ICQGBarBuildSpec)quareviaBarBuildSpecification.Clone();
            // Every change to the hosted object must be followed by update(), because
            // TimeSeriesSpecification, SessionGroup and GetHashCode read the cached value.
            update();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// AO object that represents bar build specification.
        /// </summary>
        /// <remarks>
        /// FBT-154862: Internal property of <see cref="BarBuildSpec"/> class, should not be directly exposed
        ///             on <see cref="IBarBuildSpecification"/> interface.
        /// </remarks>
        public ICQGBarBuildSpec HostedQuareviaBarBuildSpecification
        {
            [DebuggerStepThrough]
            get
            {
                // This returns the live hosted object, not a copy. Changing it directly skips
                // update() and leaves TimeSeriesSpecification stale.
                return _quareviaBarBuildSpecification;
            }
        }

        /// <summary>
        /// Gets Time Series Specification corresponding to this BarBuildSpecification instance.
        /// </summary>
        public TimeSeriesSpecification TimeSeriesSpecification
        {
            [DebuggerStepThrough]
            get
            {
                return _timeSeriesSpecification;
            }
        }

        /// <summary>
        /// Gets session group.
        /// </summary>
        public SessionGroup SessionGroup
        {
            [DebuggerStepThrough]
            get
            {
                return _timeSeriesSpecification.SessionSpecification.SessionGroup;
            }
        }

        /// <summary>
        /// The setter writes the hosted object first and only then refreshes the cache. update()
        /// reports COM failures as StudyEngineException, which the catch block below does not
        /// handle.
        /// </summary>
        public RecalculationMode RecalculationMode
        {
            [DebuggerStepThrough]
            get { return _timeSeriesSpecification.RecalculationMode; }
            set
            {
                try
                {
                    int quareviaRecalcMode;
                    uint quareviaRecalcCustomInMinutes;
                    // Custom minutes are unsigned here and are cast to int for the COM setter.
                    IcTimeSeriesDataConverter.FromRecalculationMode(value, out quareviaRecalcMode, out quareviaRecalcCustomInMinutes);
                    _quareviaBarBuildSpecification.SetRecalculationMode(quareviaRecalcMode, (int)quareviaRecalcCustomInMinutes);
                    update();
                }
                catch (COMException quareviaCOMEx)
                {
                    string errorMsg = string.Format(
                        "Failed to change recalculation mode to {0}.", value);
                    Log.Error(quareviaCOMEx, "[{0}.{1}] : {2}", "BarBuildSpecification", nameof(RecalculationMode), errorMsg);
                    throw new StudyEngineException(errorMsg, quareviaCOMEx);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates current "Chart Settings" to "Chart Settings" of the given BarBuildSpecification instance:
        ///   - Time Interval,
        ///   - Recalculation Mode,
        ///   - Oldest date.
        /// </summary>
        /// <param name="barBuildSpecification">New bar build specification containing "Chart Settings" to set.</param>
        public void UpdateChartSettingsFrom(IBarBuildSpecification barBuildSpecification)
        {
            // The argument has to be a BarBuildSpec, since its hosted COM object is read directly.
            ICQGBarBuildSpec newQuareviaBarBuildSpec =
                QUAREVIAUtils.Cast<IBarBuildSpecification, BarBuildSpec>(barBuildSpecification).HostedQuareviaBarBuildSpecification;

            int quareviaRecalcMode;
            int quareviaRecalcCustomInMinutes;
            int quareviaTimeInterval;
            int quareviaContinuation;
            int quareviaContFutSpread;
            int quareviaDistanceAdjust;
            // All values are read before anything is written, so passing this instance itself sets
            // the same values back. COM failures here are not wrapped, unlike in the other
            // members.
            newQuareviaBarBuildSpec.GetTimeInterval(
                out quareviaTimeInterval, out quareviaContinuation, out quareviaContFutSpread, out quareviaDistanceAdjust);
            newQuareviaBarBuildSpec.GetRecalculationMode(
                out quareviaRecalcMode, out quareviaRecalcCustomInMinutes);

            // The oldest date is not part of the converted TimeSeriesSpecification; only the
            // hosted object carries it.
            DateTime oldestDate = newQuareviaBarBuildSpec.OldestDate;
            _quareviaBarBuildSpecification.SetTimeInterval(
                quareviaTimeInterval, quareviaContinuation, quareviaContFutSpread, quareviaDistanceAdjust);
            _quareviaBarBuildSpecification.SetRecalculationMode(quareviaRecalcMode, quareviaRecalcCustomInMinutes);
            _quareviaBarBuildSpecification.SetOldestDate(oldestDate);

            update();
        }

        /// <summary>
        /// Updates current "Symbol Settings" to "Symbol Settings" of the given BarBuildSpecification instance:
        /// - Session Restriction,
        /// - Sales Condition,
        /// - Contract Continuation,
        /// - Tick Filter.
        /// </summary>
        /// <param name="barBuildSpecification">New bar build specification containing "Symbol Settings" to set.</param>
        public void UpdateSymbolSettingsFrom(IBarBuildSpecification barBuildSpecification)
        {
            // Clone to avoid modifying the "Chart Settings" of given bar build specification
            // to avoid the side effects.
            IBarBuildSpecification barBuildSpecCopy = barBuildSpecification.Clone();
            int quareviaTimeInterval;
            int quareviaContinuation;
            int quareviaContFutSpread;
            int quareviaDistanceAdjust;
            QUAREVIAUtils.Cast<IBarBuildSpecification, BarBuildSpec>(barBuildSpecCopy).HostedQuareviaBarBuildSpecification.GetTimeInterval(
                out quareviaTimeInterval, out quareviaContinuation, out quareviaContFutSpread, out quareviaDistanceAdjust);
            // The copy takes this instance's chart settings. The result keeps this instance's time
            // interval, recalculation mode and oldest date and takes everything else from the
            // argument.
            barBuildSpecCopy.UpdateChartSettingsFrom(this);

            ICQGBarBuildSpec newQuareviaBarBuildSpec =
                QUAREVIAUtils.Cast<IBarBuildSpecification, BarBuildSpec>(barBuildSpecCopy).HostedQuareviaBarBuildSpecification;
            int quareviaChartContinuation;
            int quareviaChartContFutSpread;
            int quareviaChartDistanceAdjust;
            newQuareviaBarBuildSpec.GetTimeInterval(
                out quareviaTimeInterval, out quareviaChartContinuation, out quareviaChartContFutSpread, out quareviaChartDistanceAdjust);
            newQuareviaBarBuildSpec.SetTimeInterval(
                quareviaTimeInterval, quareviaContinuation, quareviaContFutSpread, quareviaDistanceAdjust);
            // The whole hosted object is replaced by the copy's, which shares no COM object with
            // the argument. References taken earlier from HostedQuareviaBarBuildSpecification no
            // longer follow this instance.
            _quareviaBarBuildSpecification = newQuareviaBarBuildSpec;

            update();
        }

        /// <summary>
        /// Updates session settings of underlying hosted ICQGBarBuildSpec object: defines the session we want to be used,
        /// so the changes will be applied to underlying hosted ICQGBarBuildSpec object.
        /// </summary>
        public void ResetCustomSession()
        {
            try
            {
                _quareviaBarBuildSpecification.ResetCustomSession();
                update();
            }
            catch (COMException quareviaCOMEx)
            {
                string errorMsg = "Failed to reset custom session.";
                Log.Error(quareviaCOMEx, "[{0}.{1}] : {2}", "BarBuildSpecification", nameof(ResetCustomSession), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaCOMEx);
            }
        }

        /// <summary>
        /// Updates session settings of underlying hosted ICQGBarBuildSpec object: defines the session we want to be used,
        /// so the changes will be applied to underlying hosted ICQGBarBuildSpec object.
        ///
        /// Newly defined edit session will have default settings from AO.
        /// </summary>
        /// <param name="symbol">Symbol with SessionRestriction.</param>
        public void SetDefaultSymbolSession(string symbol)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(symbol, "symbol");
            try
            {
                _quareviaBarBuildSpecification.SetDefaultSymbolSession(symbol);
                update();
            }
            catch (COMException quareviaCOMEx)
            {
                string errorMsg = string.Format(
                    "Failed to set default symbol session for symbol {0}.", symbol);
                Log.Error(quareviaCOMEx, "[{0}.{1}] : {2}", "BarBuildSpecification", nameof(SetDefaultSymbolSession), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaCOMEx);
            }
        }

        /// <summary>
        /// Sets edit session's to the session with the given name.
        /// </summary>
        /// <param name="sessionName">Name of session.</param>
        public void SetSessionName(string sessionName)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(sessionName, "sessionName");
            try
            {
                //"QUAREVIA Standard" is the name of the 3rd type (session original from datafeed XML)
                // which means removing the modifications and just reusing the default original from XML.
                if (sessionName == "QUAREVIA Standard")
                {
                    // reusing AO's session semantics indirectly through ResetCustomSession call.
                    _quareviaBarBuildSpecification.ResetCustomSession();
                }
                else
                {
                    _quareviaBarBuildSpecification.SetCustomSessionName(sessionName);
                }
                // This runs in both branches, so the cached session settings follow either change.
                update();
            }
            catch (COMException quareviaCOMEx)
            {
                string errorMsg = string.Format(
                    "Failed to set session name {0}.", sessionName);
                Log.Error(quareviaCOMEx, "[{0}.{1}] : {2}", "BarBuildSpecification", nameof(SetSessionName), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaCOMEx);
            }
        }

        /// <summary>
        /// FBT-171010: This method can be used to force GS Server to generate new synthetic bars
        /// and apply top-down analysis information.
        /// </summary>
        public void RefreshParameters()
        {
            try
            {
                // The settings stay the same, but the hosted object is new. References taken
                // earlier from HostedQuareviaBarBuildSpecification no longer follow this instance.
                _quareviaBarBuildSpecification = (ICQGBarBuildSpec)_quareviaBarBuildSpecification.Clone();
                update();
            }
            catch (COMException quareviaCOMEx)
            {
                const string errorMsg = "Failed to refresh bar build specification parameters.";
                Log.Error(quareviaCOMEx, "[{0}.{1}] : {2}", "BarBuildSpecification", nameof(RefreshParameters), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaCOMEx);
            }
        }

        /// <summary>
        /// Makes a copy of this instance.
        /// </summary>
        /// <returns>The different but equal copy of this instance.</returns>
        public IBarBuildSpecification Clone()
        {
            try
            {
                // The COM object is cloned here and again in the constructor. The copy shares no
                // COM object with this instance.
                return new BarBuildSpec((ICQGBarBuildSpec)_quareviaBarBuildSpecification.Clone());
            }
            catch (COMException quareviaCOMEx)
            {
                const string errorMsg = "Failed to clone bar build specification.";
                Log.Error(quareviaCOMEx, "[{0}.{1}] : {2}", "BarBuildSpecification", nameof(Clone), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaCOMEx);
            }
        }

        /// <summary>
        /// Determines whether this instance is equal to another bar build specification.
        /// </summary>
        /// <param name="other">Time series specification to compare with this instance.</param>
        /// <returns>True whether this instance is equal to another bar build specification.</returns>
        ///
        /// <exception cref="StudyEngineException">
        /// Delegate to underlying object exception.
        /// </exception>
        public bool Equals(IBarBuildSpecification other)
        {
            // Only BarBuildSpec instances can be equal. Null or any other implementation gives
            // false, even with identical settings.
            BarBuildSpec cast_other = other as BarBuildSpec;
            if (cast_other == null)
            {
                return false;
            }
            // No == operator is declared on this class, so this is a reference check that skips
            // the COM call.
            if (this == cast_other)
            {
                return true;
            }
            try
            {
                // Equality comes from the COM comparison, but GetHashCode uses the cached
                // TimeSeriesSpecification. Objects that IsEqual treats as equal must convert to
                // equal specifications.
                return Convert.ToBoolean(_quareviaBarBuildSpecification.IsEqual(cast_other._quareviaBarBuildSpecification));
            }
            catch (COMException quareviaCOMEx)
            {
                const string errorMsg = "Failed to compare bar build specifications.";
                Log.Error(quareviaCOMEx, "[{0}.{1}] : {2}", "BarBuildSpecification", nameof(Equals), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaCOMEx);
            }
        }

        /// <summary>
        /// Determines whether this instance is equal to another object.
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>True if Bar Build Specification's are equal</returns>
        public override bool Equals(object obj)
        {
            // Anything that is not an IBarBuildSpecification becomes null and compares false.
            return Equals(obj as IBarBuildSpecification);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="BarBuildSpec"/>.</returns>
        public override int GetHashCode()
        {
            // The hash follows mutable state, and the setter and the Update, Set and Reset methods
            // change it. An instance must not be changed while it is a key in a hash-based
            // collection.
            return HashCodeUtility.hash(HashCodeUtility.SEED, this._timeSeriesSpecification);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Refreshes the time series specification from the hosted _quareviaBarBuildSpecification instance.
        /// </summary>
        private void update()
        {
            // Any COM failure during conversion arrives as StudyEngineException, not COMException.
            _timeSeriesSpecification = AOObjectsConverter.ConvertToTimeSeriesSpecification(_quareviaBarBuildSpecification);
        }

        #endregion
    }
}
