using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// <see cref="UserInputEventArgs"/> with the Windows Forms event's arguments typed.
	/// </summary>
	/// <typeparam name="T">Type of the Windows Forms event's arguments.</typeparam>
	public class UserInputEventArgs<T> : UserInputEventArgs
		where T : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UserInputEventArgs{T}"/> class.
		/// </summary>
		/// <param name="inputType">Kind of the event.</param>
		/// <param name="originalArgs">The arguments of the Windows Forms event.</param>
		public UserInputEventArgs(UserInputType inputType, T originalArgs)
			: base(inputType, originalArgs)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserInputEventArgs{T}"/> class.
		/// </summary>
		/// <param name="inputType">Kind of the event.</param>
		/// <param name="originalArgs">The arguments of the Windows Forms event.</param>
		/// <param name="modifierKeys">The modifier keys held when the event came; handlers read
		/// them from the original arguments or the control, so they are not kept here.</param>
		public UserInputEventArgs(UserInputType inputType, T originalArgs, Keys modifierKeys)
			: this(inputType, originalArgs)
		{
		}

		/// <summary>
		/// The arguments of the Windows Forms event.
		/// </summary>
		public new T OriginalArgs
		{
			get { return (T)base.OriginalArgs; }
		}
	}
}
