// Stand-in for the native host application (not part of this code and not rebuilt): how the host
// connects its sink to a component's COM events.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's connection to a component's events, as a COM connection point makes it: each
    /// method of the component's source interface (<see cref="ComSourceInterfacesAttribute"/>) that
    /// the sink implements handles the component's event of the same name. Disposing disconnects.
    /// </summary>
    internal sealed class ConnectionPoint : IDisposable
    {
        private readonly object _source;
        private readonly List<KeyValuePair<EventInfo, Delegate>> _handlers = new List<KeyValuePair<EventInfo, Delegate>>();

        private ConnectionPoint(object source)
        {
            _source = source;
        }

        /// <summary>
        /// Connects <paramref name="sink"/>, which implements one of the source interfaces of
        /// <paramref name="source"/>, to the events of <paramref name="source"/>.
        /// </summary>
        public static ConnectionPoint Advise(object source, object sink)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(source, "source");
            QUAREVIAUtils.VerifyArgumentNotNull(sink, "sink");

            Type sourceType = source.GetType();
            var attribute = (ComSourceInterfacesAttribute)Attribute.GetCustomAttribute(sourceType, typeof(ComSourceInterfacesAttribute), true);
            QUAREVIAUtils.Verify(attribute != null, "'{0}' has no source interfaces.", sourceType);

            // The attribute names the interfaces by full name, separated by NUL characters; an
            // interface of another assembly (an interop assembly) is found among the sink's own.
            Type sourceInterface = attribute.Value.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => sourceType.Assembly.GetType(name, false) ?? Type.GetType(name, false)
                    ?? sink.GetType().GetInterfaces().FirstOrDefault(type => type.FullName == name))
                .FirstOrDefault(type => type != null && type.IsInstanceOfType(sink));
            QUAREVIAUtils.Verify(sourceInterface != null, "'{0}' implements no source interface of '{1}'.", sink.GetType(), sourceType);

            var connectionPoint = new ConnectionPoint(source);
            InterfaceMapping mapping = sink.GetType().GetInterfaceMap(sourceInterface);
            for (int i = 0; i < mapping.InterfaceMethods.Length; i++)
            {
                // COM reaches the component's events whatever their visibility.
                EventInfo eventInfo = sourceType.GetEvent(mapping.InterfaceMethods[i].Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (eventInfo == null)
                {
                    // The component never raises it.
                    continue;
                }

                Delegate handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, sink, mapping.TargetMethods[i]);
                eventInfo.GetAddMethod(true).Invoke(source, new object[] { handler });
                connectionPoint._handlers.Add(new KeyValuePair<EventInfo, Delegate>(eventInfo, handler));
            }

            return connectionPoint;
        }

        /// <summary>
        /// Disconnects the sink.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<EventInfo, Delegate> handler in _handlers)
            {
                handler.Key.GetRemoveMethod(true).Invoke(_source, new object[] { handler.Value });
            }

            _handlers.Clear();
        }
    }
}
