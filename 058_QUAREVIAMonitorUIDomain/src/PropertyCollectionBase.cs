/*
 * Keeps one value per enum key in a dictionary that fills itself lazily: GetValue creates a
 * missing entry from CreateDefaultItemValue and stores it through SetValue. SetValue and the
 * clearing helper dispose the values they drop when those values are IDisposable, so the
 * collection acts as the owner of what it stores.
 */
namespace QUAREVIA.Monitor.UI.Domain
{
	using System;
	using System.Collections.Generic;

	using QUAREVIA.Framework.Core.Utility;

	#region PropertyCollectionBase class

	public abstract class PropertyCollectionBase<TEnum, TValue> : ControlStyleBase
		where TEnum : struct
	{
		protected PropertyCollectionBase()
		{
		}

		protected PropertyCollectionBase(ControlStyleBase parentStyle) : base(parentStyle)
		{
		}

		public TValue GetValue(TEnum itemIndex)
		{
			if (!_propertyCollection.ContainsKey(itemIndex))
			{
				// The default is stored inside an edit bracket closed with EndEdit(false), unlike
				// the EndEdit(true) used elsewhere in these styles.
				BeginEdit();
				SetValue(itemIndex, CreateDefaultItemValue(itemIndex));
				EndEdit(false);
			}
			return _propertyCollection[itemIndex];
		}

		public virtual void SetValue(TEnum itemIndex, TValue itemValue)
		{
			TValue oldValue;
			bool hasValue = _propertyCollection.TryGetValue(itemIndex, out oldValue);

			bool actuallyChanged = true;
			if (hasValue)
			{
				// Same reference: there is nothing to store, dispose or announce.
				if ((object)oldValue == (object)itemValue)
				{
					return;
				}
				// An equal but distinct value is still stored and the old one disposed, but
				// OnChanged is skipped.
				actuallyChanged = !Equals(oldValue, itemValue);
			}

			_propertyCollection[itemIndex] = itemValue;
			if (hasValue)
			{
				// The old value is disposed only if no other key still holds the same reference;
				// for example, if keys A and B share font F and A is set to G, F stays alive for
				// B.
				disposeValueIfNecessary(oldValue);
			}

			// Notify only when actually changed. This check is useful when collection containing
			// reference types.
			if (actuallyChanged)
			{
				OnChanged();
			}
		}

		public void Assign(PropertyCollectionBase<TEnum, TValue> propertyCollectionBase)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(propertyCollectionBase, "propertyCollectionBase");

			BeginEdit();
			clearCollection();
			foreach (KeyValuePair<TEnum, TValue> propertyItem in propertyCollectionBase._propertyCollection)
			{
				// ICloneable values are cloned so this collection does not share those instances
				// with the source, and disposal on one side leaves the other intact.
				SetValue(propertyItem.Key, getCopy(propertyItem.Value));
			}
			EndEdit(true);
		}

		#region Overrided methods

		public override void Reset()
		{
			// Only empties the dictionary; later GetValue calls rebuild entries from
			// CreateDefaultItemValue.
			_propertyCollection.Clear();
			base.Reset();
		}

		public override void Dispose()
		{
			clearCollection();
			base.Dispose();
		}

		#endregion Overrided methods

		#region Private methods

		protected virtual TValue CreateDefaultItemValue(TEnum itemIndex)
		{
			return default(TValue);
		}

		private static TValue getCopy(TValue source)
		{
			ICloneable cloneable = source as ICloneable;
			if (cloneable != null)
			{
				return (TValue)cloneable.Clone();
			}
			return source;
		}

		private void clearCollection()
		{
			foreach (TValue propertyValue in _propertyCollection.Values)
			{
				IDisposable disposableValue = propertyValue as IDisposable;
				if (disposableValue != null)
				{
					disposableValue.Dispose();
				}
			}
			_propertyCollection.Clear();
		}

		#endregion Private methods

		private void disposeValueIfNecessary(TValue val)
		{
			IDisposable disposable = val as IDisposable;
			if (disposable != null && !containsReference(val))
			{
				disposable.Dispose();
			}

		}

		private bool containsReference(TValue val)
		{
			foreach (var value in _propertyCollection.Values)
			{
				if ((object)val == (object)value)
				{
					return true;
				}
			}

			return false;
		}

		#region Private fields

		private readonly Dictionary<TEnum, TValue> _propertyCollection =
			new Dictionary<TEnum, TValue>();

		#endregion
	}

	#endregion PropertyCollectionBase class
}
