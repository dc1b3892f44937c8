// Stand-in for Coversant.SoapBox.Core.AsynchronousPacketAttribute (Coversant.SoapBox): names the
// generic packet type (GenericIQGetPacket, GenericIQSetPacket or IQResultResponse) that a packet
// class specializes, so that AssemblyPacketScanner can file the class under it.

using System;

namespace Coversant.SoapBox.Core
{
    /// <summary>
    /// Marks a packet class as a specialization of a generic packet type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AsynchronousPacketAttribute : Attribute
    {
        /// <param name="genericPacketType">The generic packet type received stanzas of this kind would otherwise become.</param>
        public AsynchronousPacketAttribute(Type genericPacketType)
        {
            GenericPacketType = genericPacketType;
        }

        internal Type GenericPacketType { get; private set; }
    }
}
