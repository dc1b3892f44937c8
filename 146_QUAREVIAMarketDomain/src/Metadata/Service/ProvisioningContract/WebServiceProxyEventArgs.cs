using System;

namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// Completion of an asynchronous provisioning web service call whose result is of type
    /// <typeparamref name="T"/>.
    /// </summary>
    public class WebServiceProxyEventArgs<T> : EventArgs
    {
    }
}
