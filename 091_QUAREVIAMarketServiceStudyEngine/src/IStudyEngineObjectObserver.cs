#region Using Directives

using System;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Is an interface for observing any study engine objects.
	/// </summary>
	public interface IStudyEngineObjectObserver
	{
		/// <summary>
		/// Suspends updates of the study engine object.
		/// </summary>
		void SuspendUpdateNotification();
		/// <summary>
		/// Resumes updates of the study engine object.
		/// </summary>
		void ResumeUpdateNotification();
		/// <summary>
		/// Occurs when state of this study engine object is changed.
		/// </summary>
		event EventHandler<EventArgs> ObjectStateChanged;
	}
}
