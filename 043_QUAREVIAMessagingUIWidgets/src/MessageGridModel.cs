using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Messaging.Service.ClientContract;
using Timer = System.Windows.Forms.Timer;

namespace QUAREVIA.Messaging.UI.Widgets
{

	#region MessageGridModel

	/// <summary>
	/// Implements <see cref="IMessageGridModel"/> with <see cref="DataView"/> as data source for grid
	/// </summary>
	internal class MessageGridModel : IMessageGridModel
	{
		// the first several elements represent message fields
		private const string COLUMN_BITMAP = "TypeBitmap";
		private const string COLUMN_SUBJECT = "Subject";
		private const string COLUMN_RECEIVED = "Received";
		private const string COLUMN_ISREAD = "IsRead";
		private const string COLUMN_INNERMESSAGE = "InnerMessage";
		private const string COLUMN_TYPE = "Type";
		private const string COLUMN_CATEGORY = "Category";
        private const string COLUMN_ID = "Id";
		private const string COLUMN_ARCHIVED = "Archived";
		private const string COLUMN_LINKEDID = "LinkedId";
		private const string COLUMN_EXPIREAT = "ExpireAt";
		private const string COLUMN_ORIGINAL_SUBJECT = "OriginalSubject";
		private const string COLUMN_BODY = "Body";

		private const string ARCHIVE_ROOT_ELEMENT = "ArrayOfArchivedMessage";
		private const int GRID_REFRESH_INTERVAL = 10000; // 10 seconds

		private const string ARCHIVE_PATH = "archive.msg"; 
		/// <summary>
		/// Used only when the config-directory archive file is absent. Saves always go to the
		/// config directory, so once a save has happened this path is no longer read.
		/// </summary>
		private readonly static string _oldArchivePath = Application.StartupPath + "\\archive.msg";
		private const string UNREAD_MESSAGES_PATH = "unread.msg";
		private readonly static string _oldUnreadMessagesPath = Application.StartupPath + "\\unread.msg";

		private readonly IMessageProvider _messageCenter;
		private DataTable _dataTable;
		private DataView _dataView;
		private readonly Timer _timer;

		private EventsHelperT<EventHandler<Service.ClientContract.Events.MessageEventArgs>> _messageArrived =
			new EventsHelperT<EventHandler<Service.ClientContract.Events.MessageEventArgs>>(safeInvokeErrorHandler);

		private EventsHelperT<EventHandler<UnreadMessageCountChangedEventArgs>> _unreadMessageCountChanged =
			new EventsHelperT<EventHandler<UnreadMessageCountChangedEventArgs>>(safeInvokeErrorHandler);

		private static readonly XmlSerializer _xs = new XmlSerializer(typeof (List<ArchivedMessage>),
		                                                              new XmlRootAttribute(ARCHIVE_ROOT_ELEMENT));

		/// <summary>
		/// getCondition(null, Urgent, null, false) gives "IsRead=0 AND  Type=&lt;urgent value&gt;".
		/// The unread file is rewritten from this filter, so it holds only unread urgent messages.
		/// </summary>
		private static readonly string _urgentUnreadCondition =
			getCondition(new MessageSearchParams(null, MessagePriority.Urgent, null, false));

		/// <summary>
		/// Produces " Archived=1". The leading space comes from the empty joiner and is harmless in
		/// a filter.
		/// </summary>
		private static readonly string _archivedCondition =
			getCondition(new MessageSearchParams(null, null, true, null));

		/// <summary>
		/// The rows must exist before the files are loaded. Subscription to MessageArrived happens
		/// last, so no arrival is handled before the timer and the table are ready.
		/// </summary>
		public MessageGridModel(IMessageCenter messageCenter)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(messageCenter, "messageCenter");

			initDataStructures();
			initArchive();
			initUnreadMessages();

			_messageCenter = messageCenter as IMessageProvider;
			if (_messageCenter == null)
			{
				throw new System.InvalidOperationException();
			}

			_timer = new Timer();
			_timer.Interval = GRID_REFRESH_INTERVAL;
			// This is a WinForms timer, so each tick runs on the UI thread, the same thread as
			// grid edits. Every 10 seconds it removes expired rows.
			_timer.Tick += (e, m) => refreshGrid();
			_timer.Start();

			_messageCenter.MessageArrived += onMessageArrived;
		}

		#region IMessageGridModel Members

		List<string> IMessageGridModel.Categories
		{
			get { return _messageCenter.GetCategories(); }
		}

		object IMessageGridModel.DataSource
		{
			get { return _dataView; }
		}

		IMessageCenterMessage IMessageGridModel.ExtractMessageFromRow(object row)
		{
			return extractMessageFromDataRow(checkRowAsArgument(row));
		}

		void IMessageGridModel.SetFilter(MessageSearchParams messageSearchParams)
		{
			_dataView.RowFilter = getCondition(messageSearchParams);
		}

		void IMessageGridModel.SetSortOrder(string sortOrder)
		{
			_dataView.Sort = sortOrder;
		}

		MessageStatistic IMessageGridModel.CalcMessageStatistic(MessageSearchParams messageSearchParams)
		{
			string condition = getCondition(messageSearchParams);

			IMessageCenterMessage message = null;
			DataRow lastMessageRow = null;

			// totalCount adds up AggregatedMessagesCount, but urgentCount counts rows. For
			// example, an urgent row that aggregates 3 messages plus one normal row gives total 4
			// and urgent 1.
			DataRow[] rows = _dataTable.Select(condition);
			int totalCount = 0;
			int urgentCount = 0;
			foreach (DataRow row in rows)
			{
				IMessageCenterMessageWrapped messageWrapper = extractMessageFromDataRow(row);
				totalCount += messageWrapper.AggregatedMessagesCount;
				if (messageWrapper.Priority == MessagePriority.Urgent) urgentCount++;
				// Picks the newest row by Received time. On a tie, the row found first is kept.
				if (lastMessageRow == null || (DateTime) lastMessageRow[COLUMN_RECEIVED] < messageWrapper.ReceivedAt)
				{
					lastMessageRow = row;
				}
			}

			if (lastMessageRow != null) message = extractMessageFromDataRow(lastMessageRow);

			return new MessageStatistic(totalCount, urgentCount, message);
		}

		void IMessageGridModel.MakeMessageArchived(object row)
		{
			DataRow rowCasted = checkRowAsArgument(row);
			ModelMessage message = extractMessageFromDataRow(rowCasted) as ModelMessage;
			if (message == null)
			{
				throw new ArgumentException("Message can't be moved to archive");
			}

			// This is set while the handler is still attached, so any ReadStatusChanged it raises
			// reaches messageReadStatusChanged. After that the handler is detached so the archived
			// copy no longer drives this row.
			message.IsRead = true;
			message.ReadStatusChanged -= messageReadStatusChanged;

			_dataTable.Rows.Remove(rowCasted);
			// The archived copy becomes a new row with Archived set. The archive file is not
			// written here; SaveArchivedMessages writes it.
			addNewMessageToDataSource(wrapMessageForArchive(message));
		}

		void IMessageGridModel.DeleteMessage(object row)
		{
			DataRow rowCasted = checkRowAsArgument(row);
			IMessageCenterMessage message = extractMessageFromDataRow(rowCasted);

			if (message is ModelMessage)
			{
				message.IsRead = true;
				((ModelMessage) message).ReadStatusChanged -= messageReadStatusChanged;
			}

			_dataTable.Rows.Remove(rowCasted);

            // Only deleting an archived message rewrites the archive file. Removing a model
            // message does not touch the unread file here.
            if (message is ArchivedMessage)
            {
                persistMessages(_archivedCondition, MessageCenterWindowManager.GetPathInConfigDirectory(ARCHIVE_PATH));
            }
		}

		void IMessageGridModel.SaveArchivedMessages()
		{
			persistMessages(_archivedCondition, MessageCenterWindowManager.GetPathInConfigDirectory(ARCHIVE_PATH));
		}

		event EventHandler<Service.ClientContract.Events.MessageEventArgs> IMessageGridModel.MessageArrived
		{
			add { _messageArrived += value; }
			remove { _messageArrived -= value; }
		}

		event EventHandler<UnreadMessageCountChangedEventArgs> IMessageGridModel.UnreadMessageCountChanged
		{
			add { _unreadMessageCountChanged += value; }
			remove { _unreadMessageCountChanged -= value; }
		}

		public void RaiseUnreadMessagesCountChanged()
		{
			updateUnreadMessageCount();
		}

		#endregion

		#region Implementation

		private void refreshGrid()
		{
			DataView expiredView = new DataView(_dataTable);
			// Rows whose ExpireAt is null never match this filter.
			expiredView.RowFilter = string.Format("{0} <= '{1}'", COLUMN_EXPIREAT, DateTime.UtcNow);
			// The loop ends because the dependent filter always matches the expired row itself:
			// the same category, and its own Id or LinkedId as the root. Each pass therefore
			// shrinks this live view.
			while (0 < expiredView.Count)
			{
				expireAllDependendMessages(extractMessageFromDataRow(expiredView[0].Row));
			}
		}

		private static void safeInvokeErrorHandler(object source, Exception ex)
		{
			QUAREVIA.Framework.Core.Utility.Exceptions.ExceptionProcessor.Instance.ReportException(ex, string.Empty);
		}

		private void initDataStructures()
		{
			_dataTable = new DataTable();
			// these column names should match names in ArchivedMessage class
			_dataTable.Columns.Add(COLUMN_BITMAP, typeof(Bitmap));
			_dataTable.Columns.Add(COLUMN_SUBJECT);
			_dataTable.Columns.Add(COLUMN_RECEIVED, typeof(DateTime));
			_dataTable.Columns.Add(COLUMN_ISREAD, typeof(bool));
			_dataTable.Columns.Add(COLUMN_INNERMESSAGE, typeof(IMessageCenterMessageWrapped));
			_dataTable.Columns.Add(COLUMN_TYPE, typeof(MessagePriority));
			_dataTable.Columns.Add(COLUMN_CATEGORY);
			_dataTable.Columns.Add(COLUMN_ID, typeof(Guid));
			_dataTable.Columns.Add(COLUMN_ARCHIVED, typeof(bool));
			_dataTable.Columns.Add(COLUMN_LINKEDID, typeof(Guid));
			_dataTable.Columns.Add(COLUMN_EXPIREAT, typeof(DateTime));
			_dataTable.Columns.Add(COLUMN_ORIGINAL_SUBJECT);
			_dataTable.Columns.Add(COLUMN_BODY);

			// The default view shows newest first. CurrentRows leaves removed rows out of the
			// grid.
			_dataView = new DataView(_dataTable, string.Empty, COLUMN_RECEIVED + " DESC", DataViewRowState.CurrentRows);
		}

		private void initArchive()
		{
			string path = MessageCenterWindowManager.GetPathInConfigDirectory(ARCHIVE_PATH);
			if (!File.Exists(path))
			{
				path = _oldArchivePath;
			}

			// A missing or unreadable file gives an empty list, so startup goes on with no
			// archived rows.
			foreach (ArchivedMessage message in deserializeMessages(path))
			{
				addNewMessageToDataSource(message);
			}
		}

		private void initUnreadMessages()
		{
			string path = MessageCenterWindowManager.GetPathInConfigDirectory(UNREAD_MESSAGES_PATH);
			if (!File.Exists(path))
			{
				path = _oldUnreadMessagesPath;
			}

			foreach (ArchivedMessage message in deserializeMessages(path))
			{
				// Stored unread messages go through aggregation again and get the read-status
				// handler. Archived ones are added as stored.
				addNewMessageToDataSource(wrapMessageForModel(message));
			}
		}

		private static List<ArchivedMessage> deserializeMessages(string path)
		{
			List<ArchivedMessage> messages = new List<ArchivedMessage>();

			if (File.Exists(path))
			{
				try
				{
					using (StreamReader reader = new StreamReader(path))
					{
						messages = (List<ArchivedMessage>) _xs.Deserialize(reader);
					}
				}
				catch (Exception e)
				{
					// The error is only logged. The bad file stays until the next persist
					// overwrites it.
					Log.Error("Failed deserializing messages from file {0} {1}", path, e);
				}
			}

			return messages;
		}

		private static DataRow checkRowAsArgument(object row)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			DataRow rowCasted = row as DataRow;
			if (rowCasted == null)
			{
				// Grid bindings pass DataRowView, while internal callers pass DataRow. Both
				// resolve to the same table row.
				if (row is DataRowView)
				{
					rowCasted = ((DataRowView) row).Row;
				}
				else
				{
					throw new ArgumentException("Argument 'row' is not of appropriate type");
				}
			}

			return rowCasted;
		}

		private static IMessageCenterMessageWrapped extractMessageFromDataRow(DataRow row)
		{
			return (IMessageCenterMessageWrapped) row[COLUMN_INNERMESSAGE];
		}

		private static string getDependendMessagesViewFilter(IMessageCenterMessage message)
		{
			// Matches rows in the same category, with null treated as empty, whose Id or LinkedId
			// equals the root. The root is LinkedId when set, otherwise the message's own Id.
			string baseFilter = "ISNULL(" + COLUMN_CATEGORY + ", '')='{0}' AND (" + COLUMN_LINKEDID + "='{1}' OR " + COLUMN_ID + " = '{1}')";
			// Quotes are doubled so the category cannot end the filter literal early. For example,
			// "Ops'" becomes 'Ops'''.
			string category = (message.Category ?? string.Empty).Replace("'", "''");
			string complete;
			if (message.LinkedId == Guid.Empty)
			{
				complete = string.Format(baseFilter, category, message.Id);
			}
			else
			{
				complete = string.Format(baseFilter, category, message.LinkedId);
			}
			return complete;
		}

		/// <summary>
		/// Implementation of <b>expire by reaction</b> rule:
		/// delete <paramref name="message"/> and all its dependend events from message container
		/// </summary>
		private void expireAllDependendMessages(IMessageCenterMessage message)
		{
			DataView dependentView = new DataView(_dataTable);
			dependentView.RowFilter = getDependendMessagesViewFilter(message);

			// DeleteMessage removes the row from the table, which also drops it from this live
			// view, so index 0 moves to the next dependent.
			while (0 < dependentView.Count)
			{
				((IMessageGridModel)this).DeleteMessage(dependentView[0].Row);
			}
		}

		private void onMessageArrived(object sender, Service.ClientContract.Events.MessageEventArgs e)
		{
			// Handling is moved to the UI thread. BeginInvoke does not wait, so the service thread
			// returns at once.
			if (MessageCenterWindowManager.SyncInvoke != null && MessageCenterWindowManager.SyncInvoke.InvokeRequired)
			{
				MessageCenterWindowManager.SyncInvoke.BeginInvoke(new EventHandler<Service.ClientContract.Events.MessageEventArgs>(onMessageArrived),
				                                                  new object[] {sender, e});
				return;
			}

		    if (Thread.CurrentThread.Name == null) return;
			// A message that is already expired is never shown. It only clears the messages it is
			// linked to.
			if (e.Message.ExpireAt != null && e.Message.ExpireAt <= DateTime.UtcNow)
			{
				expireAllDependendMessages(e.Message);
			}
			else
			{
				ModelMessage message = wrapMessageForModel(e.Message);

				addNewMessageToDataSource(message);
				_messageArrived.SafeInvoke(this, e);

				if (e.Message.Priority == MessagePriority.Urgent)
				{
					// Only urgent arrivals rewrite the unread file, because that file holds urgent
					// unread messages only.
					persistMessages(_urgentUnreadCondition, MessageCenterWindowManager.GetPathInConfigDirectory(UNREAD_MESSAGES_PATH));
				}
			}

			updateUnreadMessageCount();
		}

		private void persistMessages(string condition, string path)
		{
			try
			{
				List<ArchivedMessage> urgentMessages = getMessagesToPersist(condition);
				using (StreamWriter writer = new StreamWriter(path, false))
				{
					// append is false, so the file is replaced on every save.
					_xs.Serialize(writer, urgentMessages);
				}
			}
			catch (Exception e)
			{
				Log.Error("Failed serializing messages to file {0} - {1}", path, e);
			}
		}

		/// <summary>
		/// Looks up for a message in not-archived, not-read and aggregated condition, which resembles <paramref name="message"/> with
		/// subject and body lines. (When a message should be aggregated, it must have a link id referencing the one message, which has
		/// that link id equal to the original id, or weird things happen.)
		/// </summary>
		private DataRow getResemblingRow(IMessageCenterMessage message)
		{
			// Subject and Body must be non-null, because Replace would throw. The stored
			// OriginalSubject is compared with the incoming Subject.
			string condition = string.Format("{0}=0 AND {1}=0 AND {2}='{3}' AND {4}='{5}'",
				COLUMN_ARCHIVED, COLUMN_ISREAD, COLUMN_ORIGINAL_SUBJECT, message.Subject.Replace("'", "''"),
				COLUMN_BODY, message.Body.Replace("'", "''"));
			DataRow[] unreadRows = _dataTable.Select(condition);

			if (unreadRows.Length == 0) return null;
			// Only the first match is used for aggregation.
			return unreadRows[0];
		}

		/// <summary>
		/// Event handler to be invoked when read status of wrapped message is changed (complexity impact to its internal message)
		/// </summary>
		private void messageReadStatusChanged(object sender, ReadStatusChangedEventArgs e)
		{
			// Rows are looked up by Id. A row removed for aggregation and not yet re-added leads
			// to the error branch.
			DataRow[] findResults = _dataTable.Select(string.Format("{0}='{1}'", COLUMN_ID, e.Message.Id));
			if (findResults.Length == 0)
			{
				Log.Error("DataSource is not synchronized with messages");
				return;
			}

			DataRow row = findResults[0];

			// set isread value which serves as a 'mirror' for model message
			// triggers pr&do grid update since values in grid are mapped to columns in datasource,
			// particularly column "IsRead" to "Subject" display which controls fonts style
			row.BeginEdit();
			row[COLUMN_ISREAD] = e.NewStatus;
			row.EndEdit();

			// do nothing on "set unread" action, it's handled in ModelMessage itself
			if (e.NewStatus)
			{
				IMessageCenterMessageWrapped wrapper = extractMessageFromDataRow(row);
				if (wrapper != null)
				{
					// message wrapper did mark all aggregated messages as read as well

					// so we hide toasts of all such dependent messages as well
					foreach (var msg in wrapper.WrappedMessages)
						MCToastParameters.HideToast(msg);

					// A read urgent message must leave the unread file, so the file is rewritten
					// here.
					if (MessagePriority.Urgent == e.Message.Priority)
					{
						persistMessages(_urgentUnreadCondition, MessageCenterWindowManager.GetPathInConfigDirectory(UNREAD_MESSAGES_PATH));
					}
				}
				else
				{
					Log.Error("Message not found in row.");
				}
			}

			updateUnreadMessageCount();
		}

		/// <summary>
		/// When every field is null this returns an empty string, which matches all rows. Clauses
		/// are joined with " AND ".
		/// </summary>
		private static string getCondition(MessageSearchParams messageSearchParams)
		{
			StringBuilder condition = new StringBuilder();
			if (messageSearchParams.IsRead != null)
			{
				condition.Append("IsRead=0");
			}
			if (messageSearchParams.FlagArchived != null)
			{
				condition.AppendFormat("{0} {1}={2}",
					condition.Length > 0 ? " AND " : "",
					COLUMN_ARCHIVED,
					(bool)messageSearchParams.FlagArchived ? "1" : "0");
			}
			if (!string.IsNullOrEmpty(messageSearchParams.Category))
			{
				condition.AppendFormat("{0} {1}='{2}'",
					condition.Length > 0 ? " AND " : "",
					COLUMN_CATEGORY,
					messageSearchParams.Category.Replace("'", "''"));
			}
			if (messageSearchParams.Priority != null)
			{
				condition.AppendFormat("{0} {1}={2}",
					condition.Length > 0 ? " AND " : "",
					COLUMN_TYPE,
					(int)messageSearchParams.Priority);
			}
			return condition.ToString();
		}

		private ModelMessage wrapMessageForModel(IMessageCenterMessage message)
		{
			// When an unread, unarchived row resembles the new message, the existing ModelMessage
			// absorbs it and keeps its single handler subscription. The caller then re-adds it as
			// a row with the new count.
			DataRow oldOne = getResemblingRow(message);
			if (oldOne != null)
			{
				ModelMessage oldMessage = extractMessageFromDataRow(oldOne) as ModelMessage;

				if (oldMessage != null)
				{
					oldMessage.Aggregate(message);

					// needs to trigger an update so as to update message number which will be misdisplayed
					_dataTable.Rows.Remove(oldOne);

					return oldMessage;
				}
			}

			// Only newly created ModelMessages get the handler. MakeMessageArchived and
			// DeleteMessage detach it.
			ModelMessage newMessage = new ModelMessage(message);
			newMessage.ReadStatusChanged += messageReadStatusChanged;
			return newMessage;
		}

		private static IMessageCenterMessageWrapped wrapMessageForArchive(IMessageCenterMessageWrapped message)
		{
			return new ArchivedMessage(message, true);
		}

		private void addNewMessageToDataSource(IMessageCenterMessageWrapped message)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}

			// The values are positional and must follow the column order set in
			// initDataStructures.
			_dataTable.Rows.Add(
			    MessageCenterWindowManager.Instance.GetPriorityBitmap16x16(message.Priority),
			    message.Subject,
			    message.ReceivedAt,
			    message.IsRead,
			    message,
			    message.Priority,
			    message.Category,
			    message.Id,
			    message.IsArchived,
			    message.LinkedId,
			    message.ExpireAt,
			    message.OriginalSubject,
			    message.Body);
		}

		private void updateUnreadMessageCount()
		{
			_unreadMessageCountChanged.SafeInvoke(
				this,
				new UnreadMessageCountChangedEventArgs(((IMessageGridModel)this).CalcMessageStatistic(new MessageSearchParams(null, null, false, false))));
		}

		private List<ArchivedMessage> getMessagesToPersist(string condition)
		{
			List<ArchivedMessage> result = new List<ArchivedMessage>();
			DataRow[] rows = _dataTable.Select(condition);

			foreach (DataRow row in rows)
			{
				IMessageCenterMessageWrapped message = extractMessageFromDataRow(row);

				ArchivedMessage archivedMessage = message as ArchivedMessage;
				// Rows that already hold an ArchivedMessage are saved as they are. Other rows are
				// wrapped with the flag set to false.
				result.Add(archivedMessage ?? new ArchivedMessage(message, false));
			}

			return result;
		}

		#endregion
	}

	#endregion
}
