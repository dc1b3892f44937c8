using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Threading;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.MulticasterContract;
using QUAREVIA.Framework.Core.TransportContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Communication;

namespace QUAREVIA.Framework.Test.Mocks.Multicaster
{
  /// <summary>
  /// Mock for the Multicaster and TransportReadable, so unit tests can operate on something as if it was a real multicaster.
  /// Allows for modification of queue.
    /// </summary>
  [ExcludeFromCodeCoverage]
  public class MockMulticaster : IMulticaster
  {
    private string _name = "";
    /// <summary>
    /// Stack, so Messages lists the newest message first and LastMessage pops the most recent one.
    /// </summary>
    private Stack<byte[]> _messagesSent = new Stack<byte[]>();
    private int[] _receivers = new int[1];
    private int[] _senders = new int[1];
    private AutoResetEvent _dataSent = new AutoResetEvent(false);
    private object _syncObj = new object();
    /// <summary>
    /// Static, so every instance shares one subscription table; tests call ClearState between runs
    /// to reset it.
    /// </summary>
    private static Hashtable _groupsSubscribed = Hashtable.Synchronized(new Hashtable());

    public event DataSentEventHandler DataSent;
    public int[] Senders { get { return _senders; } set { _senders = value; } }

    #region IMockMulticaster Members

    /// <summary>
    /// Gets the number of sent messages.
    /// </summary>
    /// <value>number of sent messages</value>
    public int NumberOfSentMessages
    {
      get { lock (_syncObj) return _messagesSent.Count; }
    }

    /// <summary>
    /// Waits until n messages is received.
    /// </summary>
    /// <param name="nMessages">The n messages.</param>
    public bool WaitForNMessages(int nMessages)
    {
      return WaitForNMessages(nMessages, 1000 * 5);
    }

    /// <summary>
    /// Waits until n messages is received.
    /// </summary>
    /// <param name="nMessages">The n messages.</param>
    /// <param name="timeout">The timeout in milliseconds.</param>
    public bool WaitForNMessages(int nMessages, int timeout)
    {
      DateTime dt = DateTime.UtcNow.AddMilliseconds(timeout);
      while (true)
      {
        // Read without the lock; the wait below is only a hint, and the count is checked again on
        // every pass.
        if (_messagesSent.Count >= nMessages)
        {
          return true;
        }
        else if (DateTime.UtcNow > dt)
        {
          return false;
        }

        // The remaining time is computed again on each pass, because the event also wakes on sends
        // that don't reach the target count.
        TimeSpan ts = dt.Subtract(DateTime.UtcNow);
        if (ts.TotalMilliseconds > 0)
        {
          // AutoResetEvent: a Set raised before this wait still releases it once, so a send racing
          // with the check is not lost.
          _dataSent.WaitOne((int)ts.TotalMilliseconds, false);
        }
      }
    }

    /// <summary>
    /// Clears the list of messages sent.
    /// </summary>
    public void ClearSentMessages()
    {
      lock (_syncObj) _messagesSent.Clear();
    }

    /// <summary>
    /// Array list of all the messages sent.
    /// </summary>
    public IList<byte[]> Messages
    {
      get { lock (_syncObj) return new List<byte[]>(_messagesSent); }
    }

    /// <summary>
    /// Gets the and reset messages.
    /// </summary>
    public IList<byte[]> GetAndResetMessages()
    {
      // Copy and clear happen under one lock, so no message sent in between is dropped. The
      // monitor is re-entrant, so ClearSentMessages can take the lock again.
      lock (_syncObj)
      {
        var messages = new List<byte[]>(_messagesSent);
        ClearSentMessages();
        return messages;
      }
    }

    /// <summary>
    /// Returns the last message sent.
    /// </summary>
    /// <returns>byte array of the message</returns>
    public byte[] LastMessage()
    {
      // Pop removes the message, so a second call returns the one sent before it, and null once
      // the stack is empty.
      lock (_syncObj) return _messagesSent.Count > 0 ? _messagesSent.Pop() : null;
    }

    private int _lastGroup;

    public int LastGroupId()
    {
      lock (_syncObj) return _lastGroup;
    }

    private bool _lastRaw;

    public bool IsLastRaw()
    {
      lock (_syncObj) return _lastRaw;
    }

    public bool IsSubscribed(Object obj)
    {
      // Compares against the Target of the delegate only, which for a multicast delegate is its
      // last handler.
      lock (_syncObj) return OnMessageArrived != null && OnMessageArrived.Target == obj;
    }

    public static void ClearState()
    {
      _groupsSubscribed.Clear();
    }

    public void Send(byte[] message)
    {
      lock (_syncObj)
      {
        // Loops the message back to OnMessageArrived subscribers as if it had been received, with
        // a Base payload.
        EventsHelper.InvokeEventHandler(OnMessageArrived, this, new MessageArrivedEventArgs(message, PayloadDataType.Base, 0));
      }
    }

    public static bool IsSubscribedToGroup(int groupId)
    {
      return _groupsSubscribed.ContainsKey(groupId);
    }
    #endregion

    #region MockMulticaster Members

    public void SwitchInterface()
    {
      EventsHelper.InvokeEventHandler(MulticasterAutoSwitched, this,
                                        new MulticasterAutoSwitchedEventArgs(IPAddress.Any));
    }

    public IPAddress ActiveInterface
    {
      get { lock (_syncObj) return IPAddress.Any; }
    }

    #endregion

    #region IMulticaster Members

    #region Events

    public event EventHandler<MessageArrivedEventArgs> OnMessageArrived;

    public event EventHandler<ObjectArrivedEventArgs> OnObjectArrived;

    #endregion

    /// <summary>
    /// Gets or sets the group ids configured as receivers.
    /// </summary>
    public int[] Receivers { get { return _receivers; } set { _receivers = value; } }

    public bool IsGroupConfiguredAsReceiver(int groupId)
    {
      int[] receivers = _receivers;
      // IndexOf returns lower bound minus one when the value is not found, so this is true only on
      // a match.
      return Array.IndexOf(receivers, groupId) > receivers.GetLowerBound(0) - 1;
    }

    public bool IsGroupConfiguredAsSender(int groupId)
    {
      return Array.IndexOf(_senders, groupId) > _senders.GetLowerBound(0) - 1;
    }

    /// <summary>
    /// Subscribes to the specified group.
    /// </summary>
    /// <param name="group">The group.</param>
    public void SubscribeToGroup(int group)
    {
      lock (_syncObj)
      {
        _groupsSubscribed[group] = true;
      }
    }

    /// <summary>
    /// Unsubscribes from the specified group.
    /// </summary>
    /// <param name="group">The group.</param>
    public void UnsubscribeFromGroup(int group)
    {
      lock (_syncObj)
      {
        _groupsSubscribed.Remove(group);
      }
    }

    /// <summary>
    /// Sends the specified message to the specified group.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="group">The group.</param>
    public void SendMessage(byte[] message, int group)
    {
      lock (_syncObj)
      {
        Log.Info("MockMulticaster sending...");
        _messagesSent.Push(message);
        _lastGroup = group;
        _lastRaw = false;
        // Only SendMessage loops back to OnMessageArrived; the raw and throttled sends just record
        // the message and notify.
        Send(message);

        // Raised inside the lock, so DataSent handlers run while other callers are blocked.
        alertListeners(new DataSentEventArgs(group, 1, message));
      }
    }

    /// <summary>
    /// Sends the raw message to group.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="group">The group.</param>
    public void SendRawMessage(byte[] message, int group)
    {
      lock (_syncObj)
      {
        Log.Info("MockMulticaster sending...");
        _messagesSent.Push(message);
        _lastGroup = group;
        _lastRaw = true;

        alertListeners(new DataSentEventArgs(group, 1, message));
      }
    }

    /// <summary>
    /// Sends a message with throttling.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="group">The group.</param>
    public void SendMessageWithThrottling(byte[] message, int group)
    {
      lock (_syncObj)
      {
        Log.Info("MockMulticaster sending...");
        _messagesSent.Push(message);
        _lastGroup = group;
        _lastRaw = false;

        alertListeners(new DataSentEventArgs(group, 1, message));
      }
    }

    /// <summary>
    /// Adds the specified event handler for the event DataSentEvent.
    /// </summary>
    /// <param name="handler">The handler.</param>
    public void RegisterDataSentHandler(DataSentEventHandler handler)
    {
      DataSent += handler;
    }

    /// <summary>
    /// Removes the handler for the event DataSentEvent.
    /// </summary>
    /// <param name="handler">The handler.</param>
    public void UnregisterDataSentHandler(DataSentEventHandler handler)
    {
      DataSent -= handler;
    }

    /// <summary>
    /// Register to receive unsuccessful receive events.
    /// </summary>
    public event EventHandler<MulticasterUnsuccessfulReceiveEventArgs> MulticasterUnsuccessfulReceive;

    /// <summary>
    /// Occurs when [multicaster auto switched].
    /// </summary>
    public event EventHandler<MulticasterAutoSwitchedEventArgs> MulticasterAutoSwitched;

    public override string ToString()
    {
      return new ToStringUtility (typeof(MockMulticaster)).
          Append("Name", _name).ToString();
    }

    #endregion

    #region IME Members

    public void Start()
    {
      lock (_syncObj)
      {
        // Start discards any messages recorded before it.
        _messagesSent.Clear();
      }
    }

    public void Stop()
    {
    }

    #endregion

    #region IProcessable Members

    public void Process()
    {
    }

    #endregion

    #region ICleanupable Members

    public void CleanUp()
    {
    }

    #endregion

    private void alertListeners(DataSentEventArgs args)
    {
      if (DataSent != null)
      {
        DataSent(this, args);
      }

      // Set after the handlers have run, so a waiter wakes only after listeners have seen the
      // message.
      _dataSent.Set();
    }
  }
}
