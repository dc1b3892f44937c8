/*
 * Builds the analytics controller for an instrument monitor on top of the shared analytics base
 * class. Its dialog launch, the custom-session query and both synchronization overrides call
 * CheckAndStartIfNecessary first, then hand the work to the base StudyManagerSupervisor or to the
 * dialog and component providers. Serialization wraps the base payload in a one-byte version
 * header, and version 0 is the only layout understood.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor
{
	using System;
	using System.Collections.Generic;

	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.Domain.DataContract;
	using QUAREVIA.Framework.Service.AoObjectsFactory;
	using QUAREVIA.Market.Service.StudyEngineContract;
	using QUAREVIA.Monitor.Model.StudyManagerSupervisor;
	using QUAREVIA.Monitor.Model.SymbolSupervisor;
	using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;

	internal sealed class InstrumentMonitorAnalyticsController : AnalyticsControllerBase
	{
		private const byte SERIALIZATION_VERSION = 0;

		public InstrumentMonitorAnalyticsController(
			IAoObjectsFactory aoFactory,
			IStudyFactory studyFactory,
			SymbolSupervisor symbolSupervisor,
			IMonitorMetricReporter metricReporter,
			IBarBuildSpecification defaultBarBuildSpecification)
			: base(aoFactory, studyFactory, symbolSupervisor, metricReporter, defaultBarBuildSpecification, true)
		{
		}

		public void LaunchIndicatorModificationDialog()
		{
			Log.Info("[InstrumentMonitorAnalyticsController.LaunchIndicatorModificationDialog] Start.");

			// Each entry point in this class runs the base start check before touching anything
			// that depends on it. This one does so before opening the conditions dialog.
			this.CheckAndStartIfNecessary();
			// The dialog opens with no context objects and an empty IndicatorData, so it starts
			// without a preselected indicator.
			IcDialogLauncher.LaunchModificationDialog(ModificationDialogTypes.MarkItConditionsDialog, null, null, IndicatorData.Empty);

			Log.Info("[InstrumentMonitorAnalyticsController.LaunchIndicatorModificationDialog] Finish.");
		}

		protected override IEnumerable<Guid> GetCustomSessionsIds()
		{
			this.CheckAndStartIfNecessary();
			// The id list comes from the study manager supervisor, which is read only after the
			// start check above.
			return DioComponentsProvider.GetCustomSessionsIds(this.StudyManagerSupervisor);
		}

		protected override void SynchronizeSymbolSessionAssociation(Guid associationId, ISymbolSessionAssociation association, bool isAssociationDeleted)
		{
			this.CheckAndStartIfNecessary();
			this.StudyManagerSupervisor.SynchronizeSymbolSessionAssociation(associationId, association, isAssociationDeleted);
		}

		protected override void SynchronizeCustomSessions(Guid sessionId, bool isCustomSessionDeleted)
		{
			CheckAndStartIfNecessary();
			this.StudyManagerSupervisor.UpdateSymbolSessionAssociation(sessionId, isCustomSessionDeleted);
		}

		#region IArchiveSerializable

		public override void Serialize(IBitWriter archive)
		{
			// The version byte is written before the base payload so that Deserialize can pick the
			// matching reader.
			archive.WriteByte(InstrumentMonitorAnalyticsController.SERIALIZATION_VERSION);

			this.serializeRecentVersion(archive);
		}

		public override void Deserialize(IBitReader archive)
		{
			byte version = archive.ReadByte();

			// Version 0 is the only known byte. Any other value goes to the Verify call and
			// returns without reading the base data.
			switch (version)
			{
				case InstrumentMonitorAnalyticsController.SERIALIZATION_VERSION:
					this.deserializeVersion0(archive);
					return;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, this.GetType());
					return;
			}
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
			base.Serialize(archive);
		}

		/// <summary>
		/// The version 0 layout is exactly the base layout, so reading delegates entirely to
		/// base.Deserialize.
		/// </summary>
		private void deserializeVersion0(IBitReader archive)
		{
			base.Deserialize(archive);
		}
		#endregion
	}
}
