/*
 * Binds one grid row to a leg collection through model assignment, paired view and model
 * subscriptions, a serialization check and a change event.
 */
using System;
using QUAREVIA.Trading.Parameters;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
	internal interface IRowPresenter<TLeg>
		where TLeg : LegBase<TLeg>
	{
		void SetModel(LegCollectionBase<TLeg> model);
		void SubscribeToView();
		void UnsubscribeFromView();
		void SubscribeToModel();
		void UnsubscribeFromModel();
		bool ShouldSerializeValues();

		event EventHandler ChangesAvailable;
	}
}
