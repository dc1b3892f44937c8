// Another user of the XMPP server (prosody, see prosody.cfg.lua) who chats with a user of the
// instant messenger (150): it logs in under the messenger's resource, sends a chat if TEXT is
// given, then for WAIT seconds prints the chats it receives and saves the files sent to it in
// FILES. It stands in for whoever chats with the client's users; it is run by Mono's C# shell:
//   FROM=peer PASSWORD='<its password as stored, see README>' TO=trader TEXT="..." [WAIT=30] [FILES=/tmp] \
//   csharp -r:bin/Coversant.SoapBox.dll -r:bin/QUAREVIA.IM.Service.ControllerContract.dll stubs/Prosody/chat.cs < /dev/null
// Server 127.0.0.1:5222, domain localhost, the messenger's resource (047 Constants.IM_RESOURCE_NAME);
// SERVER, PORT, DOMAIN, RESOURCE change them.

using System.IO;
using System.Net;
using System.Threading;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.Bytestreams;
using Coversant.SoapBox.Core.Message;
using Coversant.SoapBox.Core.Presence;

Func<string, string, string> Setting = (name, defaultValue) => Environment.GetEnvironmentVariable(name) ?? defaultValue;

var options = new ConnectionOptions
{
    XMPPDomain = Setting("DOMAIN", "localhost"),
    EndPoint = new IPEndPoint(IPAddress.Parse(Setting("SERVER", "127.0.0.1")), int.Parse(Setting("PORT", "5222")))
};
var resource = Setting("RESOURCE", QUAREVIA.IM.Service.ControllerContract.Constants.IM_RESOURCE_NAME);
var folder = Setting("FILES", Path.GetTempPath());
var user = Session.Login(Setting("FROM", "peer"), Setting("PASSWORD", "peer"), resource, false, options);
user.AddHandler(typeof(ChatMessagePacket), new PacketFactory.PacketReceivedDelegate(packet =>
{
    var chat = (ChatMessagePacket)packet;
    if (chat.BodiesByCulture.Count > 0)
        Console.WriteLine("Chat from {0}: {1}", chat.From, chat.Body);
}));
user.AddHandler(typeof(DirectConnectStreamInitiationRequest), new PacketFactory.PacketReceivedDelegate(packet =>
    DirectConnectBytestreamManager.Instance.ReceiveBytestream((DirectConnectStreamInitiationRequest)packet, user)));
user.AddHandler(typeof(DirectConnectIncomingRequest), new PacketFactory.PacketReceivedDelegate(packet =>
    DirectConnectBytestreamManager.Instance.PrepareToReceive((DirectConnectIncomingRequest)packet)));
user.AddHandler(typeof(FileMessagePacket), new PacketFactory.PacketReceivedDelegate(packet =>
{
    var file = (FileMessagePacket)packet;
    string path = Path.Combine(folder, Path.GetFileName(file.Subject));
    file.SaveToFile(path);
    Console.WriteLine("File from {0}: {1} ({2} bytes)", file.From, path, new FileInfo(path).Length);
}));
user.SendAndForget(new AvailableRequest());

var text = Setting("TEXT", "");
if (text.Length > 0)
{
    var packet = new ChatMessagePacket(new JabberID(Setting("TO", "trader") + "@" + options.XMPPDomain + "/" + resource), user.ClientJID);
    packet.ID = Guid.NewGuid().ToString();
    packet.Body = text;
    user.SendAndForget(packet);
    Console.WriteLine("Chat sent to {0}", packet.To);
}
Thread.Sleep(int.Parse(Setting("WAIT", "30")) * 1000);
user.Dispose();
