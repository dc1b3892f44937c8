/*
 * Immutable status of a monitor cell with three descriptions; null descriptions are stored as
 * empty. A request counts as successful for HasData or NoData, and as in progress during contract
 * resolution or the data request.
 */
namespace QUAREVIA.Monitor.Domain.Data
{
	public sealed class MonitorCellState
	{
		public readonly MonitorCellStatus Status;
		public readonly string ShortDescription;
		public readonly string LongDescription;
		public readonly string DescriptionDetails;

		public MonitorCellState(MonitorCellStatus status, string shortDescription, string longDescription, string descriptionDetails)
		{
			Status = status;
			ShortDescription = shortDescription ?? string.Empty;
			LongDescription = longDescription ?? string.Empty;
			DescriptionDetails = descriptionDetails ?? string.Empty;
		}

		public bool HasData
		{
			get { return Status == MonitorCellStatus.HasData; }
		}

		public bool IsDataRequestSuccessful
		{
			get { return HasData || Status == MonitorCellStatus.NoData; }
		}

		public bool IsCellDataInRequest
		{
			get { return Status == MonitorCellStatus.ContractResolutionInProgress || Status == MonitorCellStatus.DataRequestInProgress; }
		}
	}
}
