using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// The legs of a model in their order. It keeps each leg's <see cref="LegBase{TLeg}.Index"/>, and
	/// tells when a leg is added, replaced, removed or changed.
	/// </summary>
	/// <typeparam name="TLeg">Leg type.</typeparam>
	public abstract class LegCollectionBase<TLeg> : Collection<TLeg> where TLeg : LegBase<TLeg>
	{
		/// <summary>
		/// Initializes an empty collection.
		/// </summary>
		protected LegCollectionBase()
		{
		}

		/// <summary>
		/// Initializes the collection with <paramref name="legs"/>, in their order.
		/// </summary>
		protected LegCollectionBase(IEnumerable<TLeg> legs)
		{
			foreach (var leg in legs.EnsureArgumentNotNull("legs"))
				Add(leg);
		}

		/// <summary>
		/// Raised after a leg was added.
		/// </summary>
		public event EventHandler<LegEventArgs<TLeg>> LegAdded;

		/// <summary>
		/// Raised after a leg was removed.
		/// </summary>
		public event EventHandler<LegEventArgs<TLeg>> LegRemoved;

		/// <summary>
		/// Raised after a leg was replaced by another.
		/// </summary>
		public event EventHandler<LegUpdatedEventArgs<TLeg>> LegUpdated;

		/// <summary>
		/// Raised after a property of one of the legs changed.
		/// </summary>
		public event EventHandler<LegChangedEventArgs<TLeg>> LegChanged;

		/// <inheritdoc />
		protected override void InsertItem(int index, TLeg item)
		{
			item.VerifyArgumentNotNull("item");

			base.InsertItem(index, item);
			item.Changed += handleLegChanged;
			updateIndexes(index);

			raise(LegAdded, new LegEventArgs<TLeg>(item));
		}

		/// <inheritdoc />
		protected override void SetItem(int index, TLeg item)
		{
			item.VerifyArgumentNotNull("item");

			var oldItem = this[index];
			oldItem.Changed -= handleLegChanged;
			oldItem.Index = -1;

			base.SetItem(index, item);
			item.Changed += handleLegChanged;
			item.Index = index;

			raise(LegUpdated, new LegUpdatedEventArgs<TLeg>(item, oldItem));
		}

		/// <inheritdoc />
		protected override void RemoveItem(int index)
		{
			var item = this[index];
			item.Changed -= handleLegChanged;
			item.Index = -1;

			base.RemoveItem(index);
			updateIndexes(index);

			raise(LegRemoved, new LegEventArgs<TLeg>(item));
		}

		/// <inheritdoc />
		protected override void ClearItems()
		{
			var items = new List<TLeg>(this);
			foreach (var item in items)
			{
				item.Changed -= handleLegChanged;
				item.Index = -1;
			}

			base.ClearItems();

			foreach (var item in items)
				raise(LegRemoved, new LegEventArgs<TLeg>(item));
		}

		private void updateIndexes(int fromIndex)
		{
			for (var i = fromIndex; i < Count; ++i)
				this[i].Index = i;
		}

		private void handleLegChanged(object sender, LegChangedEventArgs<TLeg> args)
		{
			raise(LegChanged, args);
		}

		private void raise<TArgs>(EventHandler<TArgs> handler, TArgs args) where TArgs : EventArgs
		{
			if (handler != null)
				handler(this, args);
		}
	}
}
