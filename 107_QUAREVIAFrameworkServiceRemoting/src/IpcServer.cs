/*
 * Hosts a .NET Remoting singleton service over an IPC channel whose port name includes the current
 * process id, then signals a named event that must already exist. The constructor opens that event
 * and records the process id. Start registers the channel and the service type, then sets the
 * event. Stop unregisters the channel.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;

namespace QUAREVIA.Framework.Service.Remoting
{
  public sealed class IpcServer
  {
    private EventWaitHandle _event;
    private IpcServerChannel _ipc;
    private string _channelName;
    private int _processId;
    private string _ipcPortNameTmpl;
    private string _remoteObjectName;
    private string _remoteObjectUrlTmpl;

    public IpcServer (string channelName, string remotingInitializedName, string ipcPortNameTmpl, string remoteObjectName, string remoteObjectUrlTmpl)
    {
      _channelName = channelName;
      _ipcPortNameTmpl = ipcPortNameTmpl;
      _remoteObjectName = remoteObjectName;
      _remoteObjectUrlTmpl = remoteObjectUrlTmpl;
      // OpenExisting throws if no event with this name exists yet, so the event must be created
      // before this constructor runs.
      _event = EventWaitHandle.OpenExisting (remotingInitializedName);
      var process = Process.GetCurrentProcess ();
      _processId = process.Id;
    }

    public void Start (Type implementationType)
    {
      Hashtable properties = new Hashtable ();
      properties ["name"] = _channelName;
      // The template's {0} placeholder receives the process id; for example, "svc_{0}" with id
      // 4120 gives "svc_4120".
      properties ["portName"] = string.Format (_ipcPortNameTmpl, _processId);
      properties ["exclusiveAddressUse"] = false;
      // Only the current Windows user's account is authorized to connect.
      properties ["authorizedGroup"] = WindowsIdentity.GetCurrent ().Name;
      var formatterProvider = new BinaryServerFormatterSinkProvider();
      // Fixes the error "The formatter denied the attempt to deserialize the ObjectRef".
      formatterProvider.TypeFilterLevel = TypeFilterLevel.Full;
      _ipc = new IpcServerChannel (properties, formatterProvider);
      ChannelServices.RegisterChannel (_ipc, false);
      RemotingConfiguration.RegisterWellKnownServiceType (implementationType, _remoteObjectName, WellKnownObjectMode.Singleton);

      RemotingServices.Connect (implementationType, string.Format (_remoteObjectUrlTmpl, _processId));

      // The event is set only after registration, so a waiter is released once the channel and
      // service are registered.
      _event.Set ();
    }

    public void Stop ()
    {
      // This null check makes Stop a no-op before Start and on repeated calls.
      if (_ipc != null)
      {
        ChannelServices.UnregisterChannel (_ipc);
        _ipc = null;
      }
    }
  }
}
