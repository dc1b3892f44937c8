/*
 * Satisfies the system message sender contract by ignoring every message and its parameters, so
 * tests can call Send with no side effects.
 */
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;

namespace QUAREVIA.Framework.Test.Mocks.SystemMessageSender
{
    [ExcludeFromCodeCoverage]
    public sealed class SystemMessageSenderMock : ISystemMessageSender
    {
        public void Send(string message, params object[] parameters)
        {
         // do not implement
        }
    }
}
