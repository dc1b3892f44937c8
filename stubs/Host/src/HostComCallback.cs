// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// callback objects for the COM interfaces that a component declares itself.

using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// An object of a callback interface that a component embeds from the host's type library
    /// (such as 038's <c>DotNetComponentsLib.IRequestCallback</c>): the compiler hides an embedded
    /// interop type from other assemblies, and Mono does not treat two declarations of one COM
    /// interface as the same type, so the host's callback implements the component's own
    /// declaration. Each call is handed to the handler with the method's name and arguments.
    /// </summary>
    public sealed class HostComCallback : RealProxy, IRemotingTypeInfo
    {
        private readonly Type _interfaceType;
        private readonly Action<string, object[]> _handler;

        private HostComCallback(Type interfaceType, Action<string, object[]> handler)
            : base(typeof(MarshalByRefObject))
        {
            _interfaceType = interfaceType;
            _handler = handler;
        }

        /// <summary>
        /// Creates an object of <paramref name="interfaceType"/> whose calls go to <paramref name="handler"/>.
        /// </summary>
        public static object Create(Type interfaceType, Action<string, object[]> handler)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(interfaceType, "interfaceType");
            QUAREVIAUtils.VerifyArgumentNotNull(handler, "handler");
            return new HostComCallback(interfaceType, handler).GetTransparentProxy();
        }

        /// <inheritdoc />
        public string TypeName
        {
            get { return _interfaceType.FullName; }
            set { }
        }

        /// <summary>The object is only of its callback interface.</summary>
        public bool CanCastTo(Type fromType, object o)
        {
            return fromType == _interfaceType;
        }

        /// <summary>
        /// Hands the call to the handler.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            _handler(call.MethodName, call.InArgs);
            return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
        }
    }
}
