namespace QUAREVIA.IM.Service.Client
{
  using System;
  using System.Collections.Generic;
  using QUAREVIA.IM.Service.ClientContract;

  /// <summary>
  /// Represents a cloned set of IMOptions to be set for the client.
  /// </summary>
  public sealed class IMLocalPreferences : IIMLocalPreferences, ICloneable
  {
    private const bool NOTIFY_UNUNSWERED_MESSAGE_DEFAULT = false;
    private const int UNUNSWERED_MESSAGE_NOTIFICATION_TIME_DEFAULT = 120;
    private static readonly NotificationSoundFile NOTIFICATION_SOUND_FILE_DEFAULT = NotificationSoundFile.Empty;
    private const bool NOTIFY_ON_MESSAGE_RECEIVED_DEFAULT = false;
    private const bool DISPLAY_TOAST_DEFAULT = true;

    private bool _notifyUnAnsweredMessage;
    /// <summary>
    /// Defaults to 120 seconds, which is two minutes.
    /// </summary>
    private int _unAnsweredMessageNotificationTime = UNUNSWERED_MESSAGE_NOTIFICATION_TIME_DEFAULT;
    private NotificationSoundFile _unAnsweredMessageNotificationSoundFile = NOTIFICATION_SOUND_FILE_DEFAULT;
    private List<NotificationSoundFile> _notificationSoundList;

    private NotificationSoundFile _messageReceivedNotificationFile = NOTIFICATION_SOUND_FILE_DEFAULT;
    private bool _notifyOnMessageReceived;

    private bool _displayToast = DISPLAY_TOAST_DEFAULT;

    /// <summary>
    /// Gets or sets a value indicating whether to notify the senders of unanswered messages.
    /// </summary>
    public bool NotifyOnUnansweredMessages
    {
      get
      {
        return _notifyUnAnsweredMessage;
      }

      set
      {
        _notifyUnAnsweredMessage = value;
      }
    }

    /// <summary>
    /// Gets or sets the amount of time, in seconds, that should pass before the system will notify message senders
    /// that their messages have not been responded to. Only messages that were received
    /// while this setting was true will be tracked.
    /// </summary>
    public int UnAnsweredMessageNotificationTime
    {
      get
      {
        return _unAnsweredMessageNotificationTime;
      }

      set
      {
        // Zero is accepted and means no waiting time; only negative values are rejected, and the
        // stored value then stays unchanged.
        if (value < 0)
        {
          throw new ArgumentException("UnAnsweredMessageNotificationTime cannot be negative.", nameof(UnAnsweredMessageNotificationTime));
        }

        _unAnsweredMessageNotificationTime = value;
      }
    }

    /// <summary>
    /// Gets or sets the file to play as a notification sound for messages that have gone unread for a long time.
    /// Associated with <see cref="NotifyOnUnansweredMessages"/>.
    /// </summary>
    public NotificationSoundFile UnAnsweredMessageNotificationSoundFile
    {
      get
      {
        // While NotifyOnUnansweredMessages is false this returns the empty sound file, but the
        // stored choice is kept and comes back once the flag is set to true again.
        return NotifyOnUnansweredMessages ? _unAnsweredMessageNotificationSoundFile : NOTIFICATION_SOUND_FILE_DEFAULT;
      }

      set
      {
        _unAnsweredMessageNotificationSoundFile = value;
      }
    }

    /// <summary>
    /// Gets the notification sound file list.
    /// </summary>
    public List<NotificationSoundFile> NotificationSoundList
    {
      get
      {
        // The list is created on first read, so callers always get a non-null list they can add
        // sounds to.
        if (_notificationSoundList == null)
        {
          _notificationSoundList = new List<NotificationSoundFile>();
        }

        return _notificationSoundList;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether client should notify user when a new message is received.
    /// </summary>
    public bool NotifyOnMessageReceived
    {
      get
      {
        return _notifyOnMessageReceived;
      }

      set
      {
        _notifyOnMessageReceived = value;
      }
    }

    /// <summary>
    /// Gets or sets the file or action to use as a notification sound when a message is received.
    /// Associated with <see cref="NotifyOnMessageReceived"/>.
    /// </summary>
    public NotificationSoundFile MessageReceivedNotificationSoundFile
    {
      // Same rule as the unanswered sound: the stored file is returned only while
      // NotifyOnMessageReceived is true, otherwise the empty sound file.
      get => NotifyOnMessageReceived ? _messageReceivedNotificationFile : NOTIFICATION_SOUND_FILE_DEFAULT;
      set => _messageReceivedNotificationFile = value;
    }

    /// <summary>
    /// Gets or sets a value indicating whether client should display toasts when a new message is received.
    /// </summary>
    public bool DisplayToast
    {
      get
      {
        return _displayToast;
      }

      set
      {
        _displayToast = value;
      }
    }

    /// <inheritdoc />
    public object Clone()
    {
      // MemberwiseClone copies every field, so without the next step the clone would share this
      // instance's sound list and adding to one list would change the other.
      IMLocalPreferences result = (IMLocalPreferences)MemberwiseClone();
      if (_notificationSoundList != null)
      {
        // A new list with the same entries gives the clone its own list; the NotificationSoundFile
        // items themselves are not duplicated. When the list was never created, the clone keeps
        // null and creates its own list on first read.
        result._notificationSoundList = new List<NotificationSoundFile>(_notificationSoundList);
      }

      return result;
    }
  }
}
