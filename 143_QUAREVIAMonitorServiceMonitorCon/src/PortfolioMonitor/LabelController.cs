/*
 * Wraps a label supervisor that exists only after Start and forwards symbol, label, quote-mode and
 * enablement calls to it. It also re-raises the supervisor's specification-changed event as its
 * own. Before Start, symbol calls and subscription control are ignored. Quote mode and enablement
 * are buffered in nullable fields and replayed by initializeOnStart, while label queries and label
 * additions log an error and force a start. Serialization writes a version byte and a flag saying
 * whether any labels exist; deserialization starts the controller only when that flag is set.
 * Dispose detaches the event handler and disposes the supervisor.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.LabelSupervisorContract;
using QUAREVIA.Monitor.Model.LabelSupervisor;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    /// <summary>
    /// Works with Labels by means of ILabelsSupervisor
    /// </summary>
    internal sealed class LabelController : ILabelController, IDisposable, IArchiveSerializable
    {
        /// <summary>
        /// Written as the first byte of every archive; Deserialize accepts only this value.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        /// <summary>
        /// Null until Start creates it, and set back to null by Dispose.
        /// </summary>
        private ILabelSupervisor _labelSupervisor;
        /// <summary>
        /// Quote mode requested before Start; null means nothing is pending. initializeOnStart
        /// applies it and clears it.
        /// </summary>
        private QuoteMode? _quoteMode;
        /// <summary>
        /// Enablement requested before Start, handled the same way as _quoteMode.
        /// </summary>
        private bool? _isEnabled;

        private readonly ILabelProvider _labelProvider;
        private readonly IScaleProvider _scaleProvider;
        private readonly ITimeZoneManager _timeZoneManager;
        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly IColumnMetaDataProvider _columnMetaDataProvider;
        private readonly IPortfolioMonitorMetricReporter _metricReporter;
        private readonly Guid _optionContextId;

        #region Constructors

        /// <summary>
        /// Only stores the dependencies; no supervisor is created until Start.
        /// </summary>
        public LabelController(ILabelProvider labelProvider, IScaleProvider scaleProvider,
            ITimeZoneManager timeZoneManager, ISymbolSupervisor symbolSupervisor, IColumnMetaDataProvider columnMetaDataProvider,
            IPortfolioMonitorMetricReporter metricReporter, Guid optionContextId)
        {
            this._labelProvider = labelProvider;
            this._scaleProvider = scaleProvider;
            this._columnMetaDataProvider = columnMetaDataProvider;
            this._timeZoneManager = timeZoneManager;
            this._symbolSupervisor = symbolSupervisor;
            this._optionContextId = optionContextId;
            this._metricReporter = metricReporter;
        }
        #endregion


        #region ILabelController Implementation

        /// <summary>
        /// Does nothing before Start, because there is no supervisor to suspend yet.
        /// </summary>
        public void SuspendSubscriptions()
        {
            if (!this.IsStarted)
                return;

            this._labelSupervisor.SuspendSubscriptions();
        }

        public void ResumeSubscriptions()
        {
            if (!this.IsStarted)
                return;

            this._labelSupervisor.ResumeSubscriptions();
        }

        /// <summary>
        /// Forces a start when needed, so the supervisor is never null at the call below.
        /// </summary>
        public LabelSpecification GetLabelSpecification(LabelId labelId)
        {
            this.checkAndStartIfNecessary();
            return this._labelSupervisor.GetLabelSpecification(labelId);
        }

        public ColumnTypeId GetLabelTypeId(LabelId labelId)
        {
            this.checkAndStartIfNecessary();

            return this._labelSupervisor.GetLabelTypeId(labelId);
        }

        /// <summary>
        /// Returns a new empty list instead of forcing a start, so enumerating before Start yields
        /// nothing and leaves the controller unstarted.
        /// </summary>
        public IEnumerable<LabelId> GetLabelIds()
        {
            if (!this.IsStarted)
                return new List<LabelId>();

            return this._labelSupervisor.GetLabelIds();
        }

        public bool IsLabelEnabled(LabelId labelId)
        {
            this.checkAndStartIfNecessary();

            return this._labelSupervisor.IsLabelEnabled(labelId);
        }

        /// <summary>
        /// Forces a start when needed, then hands out the supervisor's output for this symbol and
        /// label pair.
        /// </summary>
        public ISubscribableValueOutput<T> GetLabelOutput<T>(SymbolId symbolId, LabelId labelId)
            where T : IComparable<T>, IEquatable<T>
        {
            this.checkAndStartIfNecessary();

            return this._labelSupervisor.GetLabelOutput<T>(symbolId, labelId);
        }
        #endregion


        #region IDisposable Impelementation

        /// <summary>
        /// Tears down only a started controller. The handler is detached before disposal so the
        /// supervisor no longer references this controller.
        /// </summary>
        public void Dispose()
        {
            if (!this.IsStarted)
                return;

            if (this._labelSupervisor != null)
            {
                this._labelSupervisor.LabelSpecificationCollectionChanged -= this.onLabelSupervisorLabelSpecificationCollectionChanged;
                this._labelSupervisor.Dispose();
                this._labelSupervisor = null;
            }
        }
        #endregion


        #region IArchiveSerializable Implementation

        /// <summary>
        /// Archive layout is one version byte, then a bool, then the supervisor's data only when
        /// that bool is true.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            archive.WriteByte(LabelController.SERIALIZATION_VERSION);
            this.serializeRecentVersion(archive);
        }

        /// <summary>
        /// Version 0 is the only known layout; any other byte reaches Verify(false, ...) with a
        /// message naming the version and this type.
        /// </summary>
        public void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();

            if (version == 0)
            {
                this.deserializeVersion0(archive);
                return;
            }

            QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.",
                version, this.GetType());
        }
        #endregion

        #region ILabelController Overrides

        public event EventHandler<EventArgs> LabelSpecificationCollectionChanged;

        /// <summary>
        /// Set true by Start; it is not set back to false by Dispose.
        /// </summary>
        public bool IsStarted { get; private set; }

        /// <summary>
        /// Starts connections between all objects that controlled by LabelController.
        /// </summary>
        public void Start()
        {
            // A second Start only logs a warning, and the existing supervisor is kept.
            if (this.IsStarted)
            {
                Log.Warn("[LabelController.Start] Label controller has already been started.");
                return;
            }

            // The supervisor receives every dependency given to the constructor, including the
            // option context id.
            this._labelSupervisor = LabelSupervisor.Create(this._labelProvider,
                this._scaleProvider, this._timeZoneManager, this._symbolSupervisor,
                this._columnMetaDataProvider, this._metricReporter, this._optionContextId);

            this.IsStarted = true;

            this.initializeOnStart();

            // The handler is attached only after initializeOnStart. Any
            // LabelSpecificationCollectionChanged raised while symbols and pending settings are
            // replayed is therefore not relayed.
            this._labelSupervisor.LabelSpecificationCollectionChanged += this.onLabelSupervisorLabelSpecificationCollectionChanged;

            Log.Info("[LabelController.Start] Label controller is started sucessfully.");
        }

        /// <summary>
        /// Delegates adding of new symbol to LabelSupervisor.
        /// </summary>
        public void AddSymbol(SymbolId symbolId)
        {
            // Ignored before Start. Symbols the symbol supervisor holds at start time are added
            // then by initializeOnStart.
            if (!IsStarted)
                return;

            this._labelSupervisor.AddSymbol(symbolId);
        }

        /// <summary>
        /// Delegates replacing of symbol to LabelSupervisor.
        /// </summary>
        public void ReplaceSymbol(SymbolId symbolId)
        {
            if (!IsStarted)
                return;

            this._labelSupervisor.ReplaceSymbol(symbolId);
        }

        /// <summary>
        /// Delegates deleting of symbol to LabelSupervisor.
        /// </summary>
        public void RemoveSymbol(SymbolId symbolId)
        {
            if (!IsStarted)
                return;

            this._labelSupervisor.RemoveSymbol(symbolId);
        }

        public LabelId AddLabel(ColumnTypeId labelTypeId)
        {
            this.checkAndStartIfNecessary();

            return this._labelSupervisor.AddLabel(labelTypeId);
        }

        /// <summary>
        /// Unlike AddLabel, this does not force a start: it logs an error and removes nothing.
        /// </summary>
        public void RemoveLabel(LabelId labelId)
        {
            if (!IsStarted)
            {
                Log.Error("[LabelController.RemoveLabel] Label controller is not started. Nothing is removed.");
                return;
            }

            this._labelSupervisor.RemoveLabel(labelId);
        }

        /// <summary>
        /// When not started, only the last value is kept. Calling with mode A and then mode B
        /// before Start applies just B once started.
        /// </summary>
        public void SetQuoteMode(QuoteMode quoteMode)
        {
            if (this.IsStarted)
                this._labelSupervisor.SetQuoteMode(quoteMode);
            else
                this._quoteMode = quoteMode;
        }
        public void SetLabelsEnablement(bool isEnabled)
        {
            if (this.IsStarted)
                this._labelSupervisor.SetLabelsEnablement(isEnabled);
            else
                this._isEnabled = isEnabled;
        }

        /// <summary>
        /// Adds the price label type, then the NC price label type, and returns their ids in that
        /// order.
        /// </summary>
        public IEnumerable<LabelId> AddDefaultLabels()
        {
            this.checkAndStartIfNecessary();

            return new List<LabelId>() {
                this._labelSupervisor.AddLabel(ColumnTypeId.PRICE_LABEL_TYPE_ID),
                this._labelSupervisor.AddLabel(ColumnTypeId.PRICE_NC_LABEL_TYPE_ID) 
            };
        }
        #endregion

        /// <summary>
        /// Reads supervisor data with no version byte or flag. If the controller is already
        /// started, Start only warns and the existing supervisor reads the archive.
        /// </summary>
        public void DeserializeUnversioned(IBitReader archive)
        {
            Start();
            this._labelSupervisor.Deserialize(archive);
        }
        #region Private Auxiliary Methods

        /// <summary>
        /// Fallback for calls that need a supervisor: logs an error with the current stack trace,
        /// then starts.
        /// </summary>
        private void checkAndStartIfNecessary()
        {
            if (this.IsStarted)
                return;

            Log.Error("[LabelController.checkAndStartIfNecessary] Label controller wasn't properly started. Forcing to start. Stack trace: {0}.", Environment.StackTrace);
            this.Start();
        }

        /// <summary>
        /// Replays state gathered before the supervisor existed. It adds every current symbol
        /// first, then applies any pending quote mode and enablement, clearing each so it is
        /// applied once.
        /// </summary>
        private void initializeOnStart()
        {
            foreach (SymbolId symbolId in this._symbolSupervisor.GetSymbolIds())
                this._labelSupervisor.AddSymbol(symbolId);

            if (this._quoteMode != null)
            {
                this._labelSupervisor.SetQuoteMode(this._quoteMode.Value);
                this._quoteMode = null;
            }
            if (this._isEnabled != null)
            {
                this._labelSupervisor.SetLabelsEnablement(this._isEnabled.Value);
                this._isEnabled = null;
            }
        }

        /// <summary>
        /// Re-raises with this controller as sender and EventArgs.Empty, dropping the supervisor's
        /// sender and arguments.
        /// </summary>
        private void onLabelSupervisorLabelSpecificationCollectionChanged(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(this.LabelSpecificationCollectionChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// False before Start, so an unstarted controller serializes only a false flag.
        /// </summary>
        private bool containsLabels()
        { 
            if (!IsStarted)
                return false;

            return this._labelSupervisor.GetLabelIds().Count > 0; 
        }
        private void serializeRecentVersion(IBitWriter archive)
        {
            bool containsLabels = this.containsLabels();
            archive.WriteBool(containsLabels);

            if (containsLabels)
                SerializationUtils.Serialize(archive, this._labelSupervisor);
        }

        /// <summary>
        /// A false flag leaves the controller as it is. A true flag starts it, which only warns if
        /// it is already started, and then the supervisor reads its data.
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            if (!archive.ReadBool()) 
                return;

            this.Start();
            SerializationUtils.Deserialize(archive, this._labelSupervisor);
        }

        #endregion
    }
}
