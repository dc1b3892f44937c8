/*
 * Hosts an instrument monitor control and the controller that drives it, built from the shared
 * monitor components plus a metric reporter made for this component. Its persisted state is a
 * version byte, then the controller's own data, then the base class data; DeferredSerialize writes
 * them in that order and DeferredDeserialize must read them back in the same order. The last used
 * symbol is kept in the default preferences instance and is refreshed whenever the data layout
 * changes. Lists of external commands are trimmed so that at most one ApplySymbol command remains.
 */
namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper {
    using QUAREVIA.Framework.Core.PreferencesContract;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
    using QUAREVIA.Framework.Service.AoObjectsFactory;
    using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands;
    using QUAREVIA.Monitor.Service.Components.MetricReporter;
    using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
    using QUAREVIA.Monitor.Service.MonitorController;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
    using QUAREVIA.Monitor.UI.InstrumentMonitor;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    [ComponentVersion("8.0")]
    public sealed class InstrumentMonitorAx : MonitorAxBase<MonitorAxComponentsBase, QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.IInstrumentMonitorController, InstrumentMonitorControl>, QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract.IInstrumentMonitorAx {
        /// <summary>
        /// Version of serialization whole monitor objects tree.
        /// </summary>
        private const int SERIALIZATION_VERSION = 5;

        public InstrumentMonitorAx() {
            // Set name and text properties.
            this.Name = "InstrumentMonitorAx";
            this.Text = "InstrumentMonitorAx";
        }

        /// <summary>
        /// Shows the symbol entry control.
        /// </summary>
        internal void ShowSymbolEntryControl() {
            MonitorController.ShowSymbolEntryControl(string.Empty);
        }

        protected override byte VersionOfMovementToDeferredArchive => 5;

        protected override QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.IInstrumentMonitorController CreateMonitorController(MonitorAxComponentsBase monitorComponents, InstrumentMonitorControl monitorControl) {
            // The reporter is created once per controller from the shared MetricReporter and this
            // component's LongName.
            IMonitorMetricReporter logMetricReporter = new MonitorMetricReporter(monitorComponents.MetricReporter, LongName);
            // Arguments are passed by position, so their order must follow the factory's parameter
            // list; DocumentId ties the controller to this component's document.
            return QUAREVIA.Monitor.Service.MonitorController.ControllerFactory.CreateInstrumentMonitorController(monitorControl, monitorComponents.RefreshingManager, monitorComponents.ResolutionManager, monitorComponents.SystemMessageSender, monitorComponents.StudyFactory, monitorComponents.AoObjectsFactory, monitorComponents.ConditionImageProvider, monitorComponents.CdpAdapter, monitorComponents.SynchronizeInvoke, monitorComponents.MonitorPerformanceNotifier, monitorComponents.EnablementProvider, logMetricReporter, monitorComponents.DataflowTracker, monitorComponents.SymbolAutosuggestProvider, MonitorComponents.OrderGraphics, this.DocumentId);
        }

        protected override AxContextHolderBase<QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.IInstrumentMonitorController> CreateContextHolder(ContextHolderType contextHolderType, bool force) {
            // Returns null for every contextHolderType and force value.
            return null;
        }

        /// <summary>
        /// Runs the base preprocessing first, so the duplicate scan sees the list as the base left
        /// it.
        /// </summary>
        protected override void PreProcessCommandCollection(IList<ExternalCommandBase> commands) {
            Log.Info("[InstrumentMonitorAx.PreProcessCommandCollection] Start.");
            base.PreProcessCommandCollection(commands);
            bool commandApplySymbolFound = false;

            // Walking from the end keeps the last ApplySymbol and removes earlier ones, and
            // RemoveAt only shifts items already visited. Example: [ApplySymbol A, Other,
            // ApplySymbol B] keeps B at index 2, removes A at index 0 and leaves [Other, B].
            for (int i = commands.Count-1; i >= 0; i--) {
                if (commands[i].CommandType == ExternalCommandType.ApplySymbol) {
                    if (commandApplySymbolFound) {
                        commands.RemoveAt(i);
                    }
                    else {
                        commandApplySymbolFound = true;
                    }
                }
            }
            Log.Info("[InstrumentMonitorAx.PreProcessCommandCollection] Finish.");
        }

        protected override void OnDataLayoutChanged() {
            Log.Info("[InstrumentMonitorAx.OnDataLayoutChanged] Start.");
            base.OnDataLayoutChanged();
            // A null ProposedSymbol is skipped here; an empty one gets through but
            // SetLastUsedSymbol ignores it.
            string instrumentSymbol = this.MonitorController.GetCurrentLaunchInfoData().ProposedSymbol;
            if (instrumentSymbol != null) {
                SetLastUsedSymbol(instrumentSymbol);
            }
            Log.Info("[InstrumentMonitorAx.OnDataLayoutChanged] Finish.");
        }

        public override void Activate() {
            Log.Info("[InstrumentMonitorAx.Activate] Start.");
            base.Activate();
            // Focus is set only after the base activation has run.
            MonitorControl.Focus();
            Log.Info("[InstrumentMonitorAx.Activate] Finish.");
        }

        protected override string GetLastUsedSymbol() {
            return MonitorPreferencesManager.DefaultInstancePreferences.LastUsedInstrumentMonitorSymbol;
        }

        protected override void SetLastUsedSymbol(string symbol) {
            Log.Info("[InstrumentMonitorAx.SetLastUsedSymbol] Start. Symbol: {0}", symbol);

            // The symbol is stored only when it is non-empty and ToNotifyAboutViewModification is
            // true, and Save writes the preferences right away on each accepted change.
            if (!string.IsNullOrEmpty(symbol) && this.ToNotifyAboutViewModification) {
                MonitorPreferencesManager.DefaultInstancePreferences.LastUsedInstrumentMonitorSymbol = symbol;
                MonitorPreferencesManager.DefaultInstancePreferences.Save();
            }

            Log.Info("[InstrumentMonitorAx.SetLastUsedSymbol] Finish.");
        }

        protected override string InheritorName => "QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.InstrumentMonitorAx";

        protected override void CompleteInitialization() {
            Log.Info("[MonitorAxBase.CompleteInitialization] Start.");
            base.CompleteInitialization();
            // Only a fresh instance gets the default analytics layout; one restored from an
            // archive gets its state in DeferredDeserialize.
            if ((this.IsRestoredFromArchive == false)) {
                SetupAnalyticsLayout();
            }
        }

        protected override void DeferredDeserialize(IBitReader reader) {
            Log.Info("[InstrumentMonitorAx.DeferredDeserialize] Start.");
            QUAREVIAUtils.VerifyArgumentNotNull(reader, nameof(reader));
            // The version byte comes first because DeferredSerialize writes it before anything
            // else.
            byte version = reader.ReadByte();
            switch (version) {
                // Versions 0 to 2 read no controller data and fall back to the default analytics
                // layout.
                case 0:
                case 1:
                case 2:
                    Log.Warn("[InstrumentMonitorAx]: Version 0 and 1 deserialization - open default view.");
                    SetupAnalyticsLayout();
                    break;
                case 3:
                case 4:
                case 5:
                    // Versions 3 to 5 hand the reader to the controller, which reads its data from
                    // the current position.
                    this.MonitorController.Deserialize(reader);
                    break;
                default:
                    // Any other version is reported through Verify with the version and type.
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}", version, this.GetType());
                    break;
            }
            // The base data is read last, which matches the order in DeferredSerialize.
            base.DeferredDeserialize(reader);
            Log.Info("[InstrumentMonitorAx.DeferredDeserialize] Finish. Version: {0}", version);
        }

        protected override void DeferredSerialize(IBitWriter writer) {
            Log.Info("[InstrumentMonitorAx.DeferredSerialize] Start.");
            QUAREVIAUtils.VerifyArgumentNotNull(writer, nameof(writer));
            // Write order is version, controller, base; changing the controller's format needs a
            // new version value and a matching case in DeferredDeserialize.
            writer.WriteByte(SERIALIZATION_VERSION);
            this.MonitorController.Serialize(writer);
            base.DeferredSerialize(writer);
            Log.Info("[InstrumentMonitorAx.DeferredSerialize] Finish. Version: {0}", SERIALIZATION_VERSION);
        }

        /// <summary>
        /// Default size is 250 wide by 450 high.
        /// </summary>
        protected override Size DefaultSize => new Size(250, 450);
    }
}
