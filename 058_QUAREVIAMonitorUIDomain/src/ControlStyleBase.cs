/*
 * Tracks whether a style has changed and raises Changed, with edit sessions that can nest and hold
 * back notification until the outermost session ends. Each change made outside an edit raises
 * Changed at once and then passes up to the parent style, so one change can notify a whole chain
 * of styles. Derived styles report their changes through UpdateProperty, UpdateCollectionProperty
 * or OnChanged.
 */
using System;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.Service.Resources;

namespace QUAREVIA.Monitor.UI.Domain
{
	public class ControlStyleBase : IDisposable
	{


		#region Events

		/// <summary>
		/// Occurrs when style is changed.
		/// </summary>
		public event EventHandler<EventArgs> Changed;

		#endregion Events


		#region Fields

		/// <summary>
		/// Nesting depth of edit sessions; at zero, each change notifies immediately.
		/// </summary>
		private int _beginEditCounter;
		private bool _isModified;
		private readonly ControlStyleBase _parentStyle;

		#endregion Fields


		#region Protected stuff

		protected ControlStyleBase()
		{
		}


		protected ControlStyleBase(ControlStyleBase parentStyle)
		{
			_parentStyle = QUAREVIAUtils.EnsureArgumentNotNull(parentStyle);
		}


		#endregion Protected stuff


		#region Private properties

		private bool IsEditing { get { return _beginEditCounter != 0; } }


		#endregion Private properties



		#region Public methods


		/// <summary>
		/// Begins performing changes of styles.
		/// </summary>
		public IDisposable Edit(Boolean toNotifyAboutChanges)
		{
			BeginEdit();
			// The returned object carries the matching EndEdit callback, so whether to notify is
			// decided when the edit begins.
			return new LockObject(toNotifyAboutChanges ? EndEditAndNotify : EndEditSilently);
		}


		/// <summary>
		/// Triggers beginning of performing changes of styles
		/// </summary>
		public void BeginEdit()
		{
			// Only the outermost BeginEdit clears the flag, so changes made inside nested sessions
			// still count when the outer one ends.
			if (!IsEditing)
				_isModified = false;

			_beginEditCounter++;
		}


		/// <summary>
		/// EndEdit
		/// </summary>
		public void EndEdit(Boolean toNotifyAboutChanges)
		{
			QUAREVIAUtils.Verify(_beginEditCounter > 0,
				"Number of 'EndEdit' calls should not be greater than number of 'BeginEdit' calls.");

			_beginEditCounter--;

			// Inner EndEdit calls stop here; for example, after two BeginEdit calls the first
			// EndEdit leaves the counter at 1 and returns.
			if (IsEditing)
				return;

			if (_isModified)
			{
				if (toNotifyAboutChanges)
					RaiseChangedEvent();

				// The flag is cleared even when not notifying, so a silent edit discards its
				// pending change.
				_isModified = false;
			}
		}


		/// <summary>
		/// Resets style to all default values.
		/// </summary>
		public virtual void Reset()
		{
			OnChanged();
		}

		#endregion Public methods


		#region Protected methods

		protected void UpdateProperty<T>(ref T curVal, T newVal)
		{
			// The static Equals also compares nulls without throwing.
			if (!Equals(curVal, newVal))
			{
				curVal = newVal;
				OnChanged();
			}
		}

		protected void UpdateCollectionProperty<T>(ref T[] curVal, T[] newVal)
		{
			if (!ArrayUtil.ArrayEquals(curVal, newVal))
			{
				// Storing a copy keeps later changes to the caller's array from altering the style
				// unseen.
				curVal = (T[])newVal.Clone();
				OnChanged();
			}
		}

		protected virtual void OnChanged()
		{
			_isModified = true;
			if (IsEditing)
				return;

			RaiseChangedEvent();
		}


		#endregion Protected methods


		#region Private methods

		private void EndEditSilently()
		{
			EndEdit(false);
		}

		private void EndEditAndNotify()
		{
			EndEdit(true);
		}


		private void RaiseChangedEvent()
		{
			EventsHelper.SafeInvoke(Changed, this, EventArgs.Empty);
			// The parent marks itself modified and notifies unless it is editing, so the change
			// goes up the chain.
			if (_parentStyle != null)
				_parentStyle.OnChanged();
		}


		#endregion Private methods


		#region IDisposable Members

		/// <summary>
		/// Disposes.
		/// </summary>
		public virtual void Dispose()
		{
			// Drops every subscriber.
			Changed = null;
		}

		#endregion IDisposable Members
	}
}
