using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.IM.UI.Widgets.ToastBox;
using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
	/// <summary>
	/// The message center's toasts: one toast a message, shown for the notification timeout of the
	/// local preferences (seconds) and closed early when the message is read. A click on the toast
	/// brings the message back in the window it came from.
	/// </summary>
	internal sealed class MCToastParameters : IToastDialogParameters
	{
		private static readonly Dictionary<Guid, Toast> _toasts = new Dictionary<Guid, Toast>();

		private readonly Guid _messageId;
		private readonly TimeSpan _timeout;
		private DateTime _openedAt;

		private MCToastParameters(Guid messageId, TimeSpan timeout)
		{
			_messageId = messageId;
			_timeout = timeout;
		}

		/// <summary>
		/// Shows a toast for <paramref name="message"/> with the caption icon of the window it came from.
		/// </summary>
		public static void ShowToast(IMessageCenterMessage message, Icon icon, IMessageSourceForm source)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(message, "message");
			QUAREVIAUtils.VerifyArgumentNotNull(source, "source");

			HideToast(message);

			int timeout = MessageCenterWindowManager.Instance.PreferencesManager.GetLocalPreferences().NotificationTimeout;
			var parameters = new MCToastParameters(message.Id, TimeSpan.FromSeconds(timeout));
			var toast = new Toast(message.Subject, message.Body,
				MessageCenterWindowManager.Instance.GetPriorityBitmap32x32(message.Priority),
				parameters, icon, true, (sender, e) => source.RestoreWindow(message));
			// A notice has no sender line: the caption and body carry it.
			toast.Control.HideHeaders();

			_toasts[message.Id] = toast;
			FormAnimator.Instance.ShowForm(toast);
		}

		/// <summary>
		/// Closes the toast of <paramref name="message"/>, if one is shown.
		/// </summary>
		public static void HideToast(IMessageCenterMessage message)
		{
			Toast toast;
			if (message != null && _toasts.TryGetValue(message.Id, out toast))
			{
				_toasts.Remove(message.Id);
				toast.Shutdown();
			}
		}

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
			_toasts.Remove(_messageId);
		}
	}
}
