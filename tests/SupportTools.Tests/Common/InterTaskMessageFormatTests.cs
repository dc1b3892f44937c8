namespace SupportTools.Tests.Common
{
    using System;
    using System.Reflection;
    using System.Text;

    using NUnit.Framework;

    using QUAREVIA.ICSupportTools.Common;

    /// <summary>
    /// The mailslot message that the inter-task messenger writes for another program of the client
    /// (the native side reads it as its inter-task header): a 16-byte header (header length and data
    /// length as 16-bit numbers, then the registered message id, the message type and its parameter
    /// as 32-bit numbers) followed by the data. Sending needs a Windows mailslot, so the message is
    /// built here by the messenger's own method, with the message id of a registered message.
    /// </summary>
    [TestFixture]
    public class InterTaskMessageFormatTests
    {
        private const int REGISTERED_MESSAGE_ID = 0xC123;

        private FieldInfo _messageIdField;
        private object _previousMessageId;

        [SetUp]
        public void SetUp()
        {
            _messageIdField = typeof(ZallabexInterTaskMessenger).GetField("_quareviaIntertaskMessage", BindingFlags.NonPublic | BindingFlags.Static);
            _previousMessageId = _messageIdField.GetValue(null);
            _messageIdField.SetValue(null, REGISTERED_MESSAGE_ID);
        }

        [TearDown]
        public void TearDown()
        {
            _messageIdField.SetValue(null, _previousMessageId);
        }

        [Test]
        public void MessageIsTheHeaderFollowedByTheData()
        {
            byte[] data = Encoding.ASCII.GetBytes("C:\\pacs\\a.pac\0");

            byte[] message = prepareData(data, ZallabexInterTaskMessage.CQGPC_IT_IMPORT_PACS_FROM_QUEUE_DIR, 7);

            Assert.AreEqual(16 + data.Length, message.Length);
            Assert.AreEqual(16, BitConverter.ToInt16(message, 0), "header length");
            Assert.AreEqual(data.Length, BitConverter.ToInt16(message, 2), "data length");
            Assert.AreEqual(REGISTERED_MESSAGE_ID, BitConverter.ToInt32(message, 4), "message id");
            Assert.AreEqual(0x11F8, BitConverter.ToInt32(message, 8), "message type");
            Assert.AreEqual(7, BitConverter.ToInt32(message, 12), "message parameter");
            Assert.AreEqual(data, new ArraySegment<byte>(message, 16, data.Length));
        }

        [Test]
        public void MessageWithoutDataIsTheHeaderAlone()
        {
            byte[] message = prepareData(new byte[0], ZallabexInterTaskMessage.CQGPC_IT_TERMINATE, 0);

            Assert.AreEqual(16, message.Length);
            Assert.AreEqual(0, BitConverter.ToInt16(message, 2));
            Assert.AreEqual(0x1111, BitConverter.ToInt32(message, 8));
        }

        private static byte[] prepareData(byte[] data, ZallabexInterTaskMessage type, int parameter)
        {
            MethodInfo method = typeof(ZallabexInterTaskMessenger).GetMethod("prepareData", BindingFlags.NonPublic | BindingFlags.Static);
            return (byte[])method.Invoke(null, new object[] { data, (int)type, parameter });
        }
    }
}
