// Stand-in for Coversant.SoapBox.Core.AssemblyPacketScanner (Coversant.SoapBox): registers the
// packet classes of an assembly with a session, so that the stanzas it receives are read into them.

using System;
using System.Reflection;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core
{
    /// <summary>
    /// Finds packet classes in assemblies.
    /// </summary>
    public static class AssemblyPacketScanner
    {
        /// <summary>
        /// Files every concrete packet class of <paramref name="assembly"/> that carries
        /// <see cref="AsynchronousPacketAttribute"/> under the generic packet type it names, in the
        /// packet factory of <paramref name="session"/>.
        /// </summary>
        public static void BuildPriorityTrees(Assembly assembly, Session session)
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsAbstract || !typeof(Packet).IsAssignableFrom(type))
                    continue;
                var attribute = (AsynchronousPacketAttribute)Attribute.GetCustomAttribute(type, typeof(AsynchronousPacketAttribute), false);
                if (attribute != null && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    session.Factory.Register(attribute.GenericPacketType, type);
            }
        }
    }
}
