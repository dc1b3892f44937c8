using System;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	[Serializable]
	public enum FileSendingState
	{
		SendingData,
		ErrorOccured,
		Completed
	}

	[Serializable]
	public class FileSendingStateEventArgs : EventArgs
	{
		private int _percentComplete;
		private FileSendingState _state;
		
		/// <summary>
		/// percentComplete is not clamped, so a value such as 150 or -1 is stored as it is passed.
		/// </summary>
		public FileSendingStateEventArgs( int percentComplete, FileSendingState state )
		{
			_percentComplete = percentComplete;
			_state = state;
		}

		/// <summary>
		/// Percent of completiion (from 0 to 100)
		/// </summary>
		public int PercentComplete
		{
			get
			{
				return _percentComplete;
			}
		}

		/// <summary>
		/// Current state of sending file
		/// </summary>
		public FileSendingState State
		{
			get
			{
				return _state;
			}
		}
	}
}
