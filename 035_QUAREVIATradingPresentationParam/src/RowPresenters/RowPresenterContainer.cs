using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
    /// <summary>
    /// Composite presenter that applies each call to all child presenters in the order given and
    /// re-raises their ChangesAvailable as its own.
    /// </summary>
    internal sealed class RowPresenterContainer<TLeg> : IRowPresenter<TLeg>
        where TLeg : LegBase<TLeg>
    {
        private readonly List<IRowPresenter<TLeg>> _rowPresenters;

        public RowPresenterContainer(params IRowPresenter<TLeg>[] presenters)
        {
            _rowPresenters = new List<IRowPresenter<TLeg>>(presenters);
            foreach (var presenter in presenters)
            {
                // Child events are wired in the constructor and never unhooked, so the children
                // stay tied to this container for its lifetime.
                presenter.ChangesAvailable += onPresenterChanges;
            }
        }

        #region IRowPresenter<TLeg> Members

        /// <summary>Assigns a model to the container.</summary>
        public void SetModel(LegCollectionBase<TLeg> model)
        {
            foreach (var rowPresenter in _rowPresenters)
                rowPresenter.SetModel(model);
        }

        /// <summary>Subscribes to view changes.</summary>
        public void SubscribeToView()
        {
            foreach (var rowPresenter in _rowPresenters)
                rowPresenter.SubscribeToView();
        }

        /// <summary>Unsubscribes from view changes.</summary>
        public void UnsubscribeFromView()
        {
            foreach (var rowPresenter in _rowPresenters)
                rowPresenter.UnsubscribeFromView();
        }

        /// <summary>Subscribes to model changes.</summary>
        public void SubscribeToModel()
        {
            foreach (var rowPresenter in _rowPresenters)
                rowPresenter.SubscribeToModel();
        }

        /// <summary>Unsubscribe from model changes.</summary>
        public void UnsubscribeFromModel()
        {
            foreach (var rowPresenter in _rowPresenters)
                rowPresenter.UnsubscribeFromModel();
        }

        /// <summary>Returns true if row rowPresenters has data to serialize.</summary>
        public bool ShouldSerializeValues()
		{
			// Returns true as soon as any child has data to serialize.
			return _rowPresenters.Any(presenter => presenter.ShouldSerializeValues());
		}

        /// <summary>Occurs when changes made in the view are available, but not
        /// still not appear in model, they appear as soon as the user finishes their editing.</summary>
        public event EventHandler ChangesAvailable;

        private void onPresenterChanges(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(ChangesAvailable, this, e);
        }

        #endregion
    }
}
