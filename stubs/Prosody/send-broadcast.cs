// Another user of the XMPP server (prosody, see prosody.cfg.lua) who sends a broadcast message to a
// user of the message center: a chat message with the subject "RomBroadcastMessage" whose body is a
// serialized RomBroadcastMessageBody (075), which 069's MessageProcessor reads. It stands in for
// whoever sends broadcasts to the client's users; it is run by Mono's C# shell:
//   FROM=operator PASSWORD=operator TO=trader SUBJECT="..." TEXT="..." [PRIORITY=Low|Normal|Urgent] \
//   csharp -r:bin/Coversant.SoapBox.dll -r:bin/QUAREVIA.IM.Domain.Data.dll -r:bin/QUAREVIA.Messaging.Service.ClientContract.dll \
//     stubs/Prosody/send-broadcast.cs < /dev/null
// Server 127.0.0.1:5222, domain localhost (SERVER, PORT, DOMAIN change them).

using System.Net;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.Message;
using QUAREVIA.IM.Domain.Data.Protocol;

Func<string, string, string> Setting = (name, defaultValue) => Environment.GetEnvironmentVariable(name) ?? defaultValue;

var options = new ConnectionOptions
{
    XMPPDomain = Setting("DOMAIN", "localhost"),
    EndPoint = new IPEndPoint(IPAddress.Parse(Setting("SERVER", "127.0.0.1")), int.Parse(Setting("PORT", "5222")))
};
var priority = (int)Enum.Parse(typeof(QUAREVIA.Messaging.Service.ClientContract.MessagePriority), Setting("PRIORITY", "Normal"), true);
var sender = Session.Login(Setting("FROM", "operator"), Setting("PASSWORD", "operator"), "broadcast", false, options);
var packet = new ChatMessagePacket(new JabberID(Setting("TO", "trader") + "@" + options.XMPPDomain), sender.ClientJID);
packet.ID = Guid.NewGuid().ToString();
packet.Subject = "RomBroadcastMessage";
packet.Body = MessageUtility.Serialize(new RomBroadcastMessageBody(Setting("SUBJECT", "Broadcast"), Setting("TEXT", ""),
    DateTime.UtcNow, DateTime.MaxValue, Guid.Empty, priority, 0));
sender.SendAndForget(packet);
System.Threading.Thread.Sleep(500);
sender.Dispose();
print("Broadcast " + packet.ID + " sent to " + packet.To);
