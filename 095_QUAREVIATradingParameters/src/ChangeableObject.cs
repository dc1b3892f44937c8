using System;
using System.ComponentModel;

namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// An object that tells its listeners when it changes: <see cref="PropertyChanged"/> names the
	/// property, <see cref="Changed"/> only says that something changed (a property or a part).
	/// </summary>
	public abstract class ChangeableObject : INotifyPropertyChanged
	{
		/// <summary>
		/// Raised after any change, including each property change.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Raised after a property changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises <see cref="PropertyChanged"/> for <paramref name="propertyName"/>, then <see cref="Changed"/>.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName)
		{
			RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Raises <see cref="PropertyChanged"/> with <paramref name="args"/>, then <see cref="Changed"/>.
		/// </summary>
		protected void RaisePropertyChanged(PropertyChangedEventArgs args)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, args);

			RaiseChanged();
		}

		/// <summary>
		/// Raises <see cref="Changed"/>.
		/// </summary>
		protected void RaiseChanged()
		{
			var handler = Changed;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
