using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Represents custom studies (includes conditions, sessions, custom studies and trading systems) observer.
	/// </summary>
	public interface ICustomObjectsObserver : IDisposable
	{
		/// <summary>
		/// Occurs when the new custom study is added.
		/// </summary>
		event DataEventHandler<Guid> NewCustomObjectAdded;
		/// <summary>
		/// Occurs when the custom study is deleted.
		/// </summary>
		event DataEventHandler<Guid> CustomObjectDeleted;
		/// <summary>
		/// Occurs when the custom study is modified.
		/// </summary>
		event DataEventHandler<Guid> CustomObjectChanged;

		/// <summary>
		/// Synchronizes subscribed studies which collides with <paramref name="customObjectTypeIds"/>.
		/// </summary>
		/// <param name="customObjectTypeIds">The object type ids to synchronize.</param>
		void SynchronizeSubscribedCustomObjects(IEnumerable<Guid> customObjectTypeIds);
	}
}
