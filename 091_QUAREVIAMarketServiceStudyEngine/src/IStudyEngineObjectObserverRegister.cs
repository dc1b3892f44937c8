#region Using Directives

using System;

using QUAREVIA.Framework.Domain.DataContract.Observers;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Is a register of observers for any study engine object which must be notified when observable object has changed 
	/// (see <c>IStudyEngineObjectObserver</c>).
	/// </summary>
	public interface IStudyEngineObjectObserverRegister<T>
	{
		/// <summary>
		/// Gets an observer for an observable object specified by key.
		/// Throws an exception if there's no such object.
		/// </summary>
		/// <param name="key">The key that is used to retrieve the observer.</param>
		IStudyEngineObjectObserver GetStudyEngineObjectObserver(T key);

		/// <summary>
		/// Occurs when the state of some observable object has changed.
		/// </summary>
		/// <remarks>This event is the same for all the <c>IStudyEngineObjectObserver</c> objects registered in register.</remarks>
		event EventHandler<DataEventArgs<T>> ObjectStateChanged;
	}

}
