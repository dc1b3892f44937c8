using System;
using QUAREVIA.IM.UI.Widgets.ToastBox;

namespace QUAREVIA.IM.Client
{
	/// <summary>
	/// The life of a chat's toast: it closes after the five seconds a toast shows by default.
	/// </summary>
	internal sealed class ChatToastParameters : IToastDialogParameters
	{
		private static readonly TimeSpan _timeout = TimeSpan.FromSeconds(5);

		private DateTime _openedAt;

		void IToastDialogParameters.BeforeOpen()
		{
			_openedAt = DateTime.Now;
		}

		bool IToastDialogParameters.CheckTime()
		{
			return DateTime.Now - _openedAt < _timeout;
		}

		void IToastDialogParameters.AfterClosed()
		{
		}
	}
}
