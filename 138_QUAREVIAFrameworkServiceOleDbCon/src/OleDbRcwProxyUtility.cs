/*
 * Wraps a COM object in an RcwProxy and hands it out only if it exposes the OLE DB interfaces a
 * given role needs. Each public Create method pairs the shared createOleDbRcwProxy factory with
 * one verification method. The factory builds the proxy, runs the check, and on failure releases
 * the proxy again, so callers get either a verified proxy or null. A null input or a failed proxy
 * creation also yields null.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using static QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure.OleDbProviderInterfaces;

namespace QUAREVIA.Framework.Service.OleDbConsumer
{
    internal static class OleDbRcwProxyUtility
    {
        public static RcwProxy CreateOleDbProviderRcw(Object rcw, Boolean clone = false)
        {
            return createOleDbRcwProxy(rcw, clone, verifyOleDbProviderRcw);
        }

        public static RcwProxy CreateCommandCreatorRcw(Object rcw, Boolean clone = false)
        {
            return createOleDbRcwProxy(rcw, clone, verifyCommandCreatorRcw);
        }

        public static RcwProxy CreateRowsetRcw(Object rcw, Boolean clone = false)
        {
            return createOleDbRcwProxy(rcw, clone, verifyRowsetRcw);
        }

        public static RcwProxy CreateCommandRcw(Object rcw, Boolean clone = false)
        {
            return createOleDbRcwProxy(rcw, clone, verifyCommandRcw);
        }

        private static RcwProxy createOleDbRcwProxy(Object rcw, Boolean clone, RcwProxyVerificationDelegate verificationDelegate)
        {
            if (rcw == null)
                return null;

            // The clone flag picks CreateForClonedRcw over Create. Either may return null, which
            // is passed straight on to the caller.
            RcwProxy rcwProxy = clone ? RcwProxy.CreateForClonedRcw(rcw) : RcwProxy.Create(rcw);
            if (rcwProxy == null)
                return null;

            if (!verificationDelegate(rcwProxy))
            {
                // A proxy that failed verification is released here, so the caller never ends up
                // owning an unverified one.
                rcwProxy.Release();
                return null;
            }
            return rcwProxy;
        }

        private static Boolean verifyOleDbProviderRcw(RcwProxy rcw)
        {
            // The && chain stops at the first missing interface, so only that interface is logged.
            return verifyRcwInterface<IDBInitialize>(rcw) &&
                   verifyRcwInterface<IDBCreateSession>(rcw) &&
                   verifyRcwInterface<IDBProperties>(rcw);
        }

        private static Boolean verifyCommandCreatorRcw(RcwProxy rcw)
        {
            return verifyRcwInterface<IDBCreateCommand>(rcw);
        }

        private static Boolean verifyRowsetRcw(RcwProxy rcw)
        {
            return verifyRcwInterface<IRowset>(rcw) &&
                   verifyRcwInterface<IDBAsynchStatus>(rcw) &&
                   verifyRcwInterface<IAccessor>(rcw);
        }

        private static Boolean verifyCommandRcw(RcwProxy rcw)
        {
            return verifyRcwInterface<ICommandText>(rcw) &&
                   verifyRcwInterface<ICommandProperties>(rcw);
        }

        /// <summary>
        /// Logs the missing interface type and reports false. It does not release the proxy; the
        /// factory does that.
        /// </summary>
        private static Boolean verifyRcwInterface<T>(RcwProxy rcw) where T : class
        {
            if (rcw.GetInterface<T>() == null)
            {
                Log.Error("[OleDbRcwProxyUtility.verifyRcwInterface] rcw doesn't provide {0} interface.", typeof(T));
                return false;
            }
            return true;
        }

        private delegate Boolean RcwProxyVerificationDelegate(RcwProxy rcwProxy);
    }
}
