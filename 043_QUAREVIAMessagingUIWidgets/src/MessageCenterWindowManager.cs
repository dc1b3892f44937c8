using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ControllerContract;
using QUAREVIA.Messaging.UI.Widgets.Properties;

namespace QUAREVIA.Messaging.UI.Widgets
{
	/// <summary>
	/// The windows of the message center process: the message center form and the tray icon form,
	/// made when the component manager starts this component. It is the process's publisher
	/// container, so the host's notices (<see cref="NewMessage"/>) go to the system log publisher,
	/// and it reports the unread messages to the host's callback.
	/// </summary>
	public sealed class MessageCenterWindowManager : IMessagePublisherContainer, IRunnableComponent,
		IConsumer<IPreferencesManager>, IConsumer<IMessageGridModel>
	{
		/// <summary>
		/// The title of the message center form.
		/// </summary>
		public const string CENTER_FORM_CAPTION = "Message Center";

		private static MessageCenterWindowManager _instance;
		private static ISynchronizeInvoke _syncInvoke;

		private readonly Dictionary<MessagePublisherType, IMessagePublisher> _publishers = new Dictionary<MessagePublisherType, IMessagePublisher>();
		private IPreferencesManager _preferencesManager;
		private IMessageGridModel _model;
		private IExtAppControllerCallback _host;
		private TrayBarForm _trayBar;
		private MessageCenterForm _messageCenterWindow;

		public MessageCenterWindowManager()
		{
			_instance = this;

			// Registered before the forms register, so the preferences manager knows its folder
			// before the forms read the preferences.
			DependencyInjector.AddConsumer<IPreferencesManager>(this);
			DependencyInjector.AddConsumer<IMessageGridModel>(this);
		}

		public static MessageCenterWindowManager Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// The UI thread, on which the model and the forms take their events; null until the forms exist.
		/// </summary>
		public static ISynchronizeInvoke SyncInvoke
		{
			get { return _syncInvoke; }
		}

		/// <summary>
		/// The path of <paramref name="fileName"/> in the configuration folder the host gave.
		/// </summary>
		public static string GetPathInConfigDirectory(string fileName)
		{
			return Path.Combine(DomainEnvironment.ConfigDirectory, fileName);
		}

		public MessageCenterForm MessageCenterWindow
		{
			get { return _messageCenterWindow; }
		}

		internal IPreferencesManager PreferencesManager
		{
			get { return _preferencesManager; }
		}

		public Bitmap GetPriorityBitmap16x16(MessagePriority priority)
		{
			switch (priority)
			{
				case MessagePriority.Urgent:
					return Resources.Error16;
				case MessagePriority.Normal:
					return Resources.Warning16;
				default:
					return Resources.Information16;
			}
		}

		public Bitmap GetPriorityBitmap32x32(MessagePriority priority)
		{
			switch (priority)
			{
				case MessagePriority.Urgent:
					return Resources.Error32;
				case MessagePriority.Normal:
					return Resources.Warning32;
				default:
					return Resources.Information32;
			}
		}

		/// <summary>
		/// Keeps the host's callback, which gets the unread messages from now on.
		/// </summary>
		internal void SetHost(IExtAppControllerCallback host)
		{
			_host = host;
		}

		/// <summary>
		/// Posts a notice of the host through the system log publisher.
		/// </summary>
		internal void NewMessage(MessagePriority messagePriority, string messageSubject, string messageBody)
		{
			IMessagePublisher publisher;
			if (!_publishers.TryGetValue(MessagePublisherType.SystemLog, out publisher))
			{
				Log.Warn("[MessageCenterWindowManager.NewMessage] No system log publisher; '{0}' is dropped.", messageSubject);
				return;
			}

			publisher.NewMessage(messagePriority, messageSubject, messageBody);
		}

		/// <summary>
		/// Reports the unread messages to the host again.
		/// </summary>
		internal void UpdateStatistics()
		{
			if (_model != null)
				_model.RaiseUnreadMessagesCountChanged();
		}

		void IMessagePublisherContainer.AddPublisher(MessagePublisherType publisherType, IMessagePublisher publisher)
		{
			_publishers[publisherType] = publisher;
		}

		void IRunnableComponent.Start()
		{
			_trayBar = new TrayBarForm();
			_messageCenterWindow = new MessageCenterForm();
			_messageCenterWindow.Text = CENTER_FORM_CAPTION;

			// The handle makes the form able to run calls of other threads.
			IntPtr handle = _messageCenterWindow.Handle;
			_syncInvoke = _messageCenterWindow;
		}

		void IRunnableComponent.Stop()
		{
			_syncInvoke = null;
			_messageCenterWindow.Dispose();
			_trayBar.Dispose();
		}

		void IConsumer<IPreferencesManager>.InjectComponent(IPreferencesManager component)
		{
			component.SetLocalConfigPath(DomainEnvironment.ConfigDirectory);
			_preferencesManager = component;
		}

		void IConsumer<IMessageGridModel>.InjectComponent(IMessageGridModel component)
		{
			_model = component;
			_model.UnreadMessageCountChanged += modelUnreadMessageCountChanged;
		}

		/// <summary>
		/// The statistic goes to another process, so its last message goes as a copy that can be
		/// serialized.
		/// </summary>
		private void modelUnreadMessageCountChanged(object sender, UnreadMessageCountChangedEventArgs e)
		{
			IMessageCenterControllerCallback host = _host as IMessageCenterControllerCallback;
			if (host == null)
				return;

			IMessageCenterMessageWrapped last = e.Statistic.LastMessage as IMessageCenterMessageWrapped;
			try
			{
				host.UpdateUnreadMessageStatistic(new MessageStatistic(e.Statistic.UnreadCount, e.Statistic.UrgentUnreadCount,
					last == null ? null : new ArchivedMessage(last, false)));
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "[MessageCenterWindowManager] The unread messages were not reported to the host.");
			}
		}
	}
}
