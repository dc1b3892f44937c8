namespace QUAREVIA.Framework.Core.Components.Host
{
    using System.ServiceProcess;
    using System.Threading;

    /// <summary>
    /// Windows service through which a <see cref="BaseApplicationHost"/> runs in
    /// <see cref="AppRunMode.Service"/> mode: the start runs the host on its own thread, the stop
    /// asks the host to stop and waits for it.
    /// </summary>
    internal sealed class ApplicationHostService : ServiceBase
    {
        private readonly BaseApplicationHost _host;
        private Thread _hostThread;

        public ApplicationHostService(BaseApplicationHost host, string serviceName)
        {
            _host = host;
            ServiceName = serviceName;
        }

        protected override void OnStart(string[] args)
        {
            _hostThread = new Thread(_host.Run) { Name = ServiceName, IsBackground = true };
            _hostThread.Start();
        }

        protected override void OnStop()
        {
            _host.RequestStop();
            _hostThread.Join();
        }
    }
}
