using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// A mouse or keyboard event passed down the chart elements. Handlers are asked level by
	/// level (<see cref="Level"/> is the level being asked), and the one that handles the event
	/// puts itself in <see cref="HandledBy"/>.
	/// </summary>
	public class UserInputEventArgs : EventArgs
	{
		private readonly UserInputType _inputType;
		private readonly object _originalArgs;
		private object _handledBy;
		private ZOrderLevel _level;

		/// <summary>
		/// Initializes a new instance of the <see cref="UserInputEventArgs"/> class.
		/// </summary>
		/// <param name="inputType">Kind of the event.</param>
		/// <param name="originalArgs">The arguments of the Windows Forms event.</param>
		protected UserInputEventArgs(UserInputType inputType, object originalArgs)
		{
			_inputType = inputType;
			_originalArgs = originalArgs;
		}

		/// <summary>
		/// Kind of the event.
		/// </summary>
		public UserInputType InputType
		{
			get { return _inputType; }
		}

		/// <summary>
		/// The arguments of the Windows Forms event (MouseEventArgs, KeyEventArgs, ...).
		/// </summary>
		public object OriginalArgs
		{
			get { return _originalArgs; }
		}

		/// <summary>
		/// The object that handled the event; null while nobody has.
		/// </summary>
		public object HandledBy
		{
			get { return _handledBy; }
			set { _handledBy = value; }
		}

		/// <summary>
		/// The z-order level whose elements are being asked to handle the event.
		/// </summary>
		public ZOrderLevel Level
		{
			get { return _level; }
			set { _level = value; }
		}
	}
}
