using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.HelpersContract;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;
using Events = QUAREVIA.Framework.Core.Utility.EventsHelper;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.Controls.Helpers.Agneta
{
	/// <summary>
	/// Grid implementation of the IAgnetaModel interface
	/// </summary>
	public sealed class VerticalGridAgnetaModel: IAgnetaModel
	{
		private readonly VerticalGridControl _grid;

		/// <summary>
		/// Map indicating whether or not each group was collapsed before ExpandAll was invoked
		/// </summary>
		private readonly IDictionary<Guid, bool> _mixedState = new Dictionary<Guid, bool>();
		private event EventHandler _stateMixed;

		public VerticalGridAgnetaModel(VerticalGridControl grid)
		{
			_grid = grid.EnsureArgumentNotNull();
		}

        /// <summary>
        /// Expands all the grid rows
        /// </summary>
        public void ExpandAll()
        {
            _grid.ExpandAll();
        }

        /// <summary>
        /// Collapses all the grid rows
        /// </summary>
        public void CollapseAll()
        {
            _grid.CollapseAll();
        }

        /// <summary>
        /// Restores the grid rows to the state remembered before the last use of ExpandAll
        /// </summary>
        public void RestoreMixedState()
        {
			// Layout is suspended while many group rows are changed at once.
			using(new GridLayoutSuspender(_grid))
			{
                _grid.Rows.IterateForward(new ForEachGroupRow(row =>
				{
					bool collapsed;
					// A group with no stored entry, such as one added after the snapshot, is
					// restored as expanded.
					row.Collapsed = _mixedState.TryGetValue(row.Id, out collapsed) && collapsed;
				}));
            }
        }

        /// <summary>
        /// Remembers the state of all the grid rows
        /// </summary>
        public void StoreMixedState()
        {
            // Clearing first drops entries for groups that no longer exist.
            _mixedState.Clear();
            _grid.Rows.IterateForward(new ForEachGroupRow(row => _mixedState[row.Id] = row.Collapsed));
        }

		/// <summary>
		/// Raised when the grid becomes such that its state is mixed so that all the rows are not with
		/// the same expanded or collapsed state
		/// </summary>
		public event EventHandler StateMixed
		{
			// The grid handler is attached only while this event has subscribers. The first add
			// hooks it and the last remove unhooks it, so the grid holds no reference to the model
			// once nobody listens.
			add
			{
				if(_stateMixed == null)
				{
					_grid.RowStateChanged += handleRowStateChanged;
				}
				_stateMixed += value;
			}
			remove
			{
				_stateMixed -= value;
				if(_stateMixed == null)
				{
					_grid.RowStateChanged -= handleRowStateChanged;
				}
			}
		}

		/// <summary>
		/// Called in response to the grid's RowStateChanged event
		/// </summary>
		/// <param name="sender">The object raising the event (typically the grid control).</param>
		/// <param name="args">The event data.</param>
		private void handleRowStateChanged(object sender, RowStateChangedEventArgs args)
		{
			// Only collapse changes count. Other row state changes are ignored.
			if(args.IsCollapsedChanged)
			{
				// This also fires for rows changed by ExpandAll, CollapseAll and
				// RestoreMixedState, so subscribers must suppress those themselves.
				Events.InvokeEventHandler(_stateMixed, sender, args);
			}
		}
	}
}
