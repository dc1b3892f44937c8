/*
 * Carries one nugget request: the symbol asked for, the container it is for, the callback to run
 * with the result, and the ISynchronizeInvoke target that callback is marshalled through.
 * DoCallback is the way a result gets delivered; it passes the callback and its arguments to
 * EventsHelper.MarshallToThread together with the stored sync target. Every field is set once in
 * the constructor and has no setter.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Nugget
{
    public delegate void NuggetRequestCallback(NuggetRequest request, INugget nugget);

    public class NuggetRequest
    {
        private String _symbol;
        private INuggetContainer _container;
        private NuggetRequestCallback _callback;
        private System.ComponentModel.ISynchronizeInvoke _syncInvoke;

        public String Symbol
        {
            get { return _symbol; }
        }

        public INuggetContainer Container
        {
            get { return _container; }
        }

        public System.ComponentModel.ISynchronizeInvoke SyncInvoke
        {
            get { return _syncInvoke; }
        }

        internal NuggetRequestCallback Callback
        {
            get { return _callback; }
        }

        /// <summary>
        /// Each argument, including syncInvoke, goes through VerifyArgumentNotNull before any field
        /// is assigned.
        /// </summary>
        public NuggetRequest(String symbol, INuggetContainer container, NuggetRequestCallback callback, System.ComponentModel.ISynchronizeInvoke syncInvoke)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbol, "symbol");
            QUAREVIAUtils.VerifyArgumentNotNull(container, "container");
            QUAREVIAUtils.VerifyArgumentNotNull(callback, "callback");
            QUAREVIAUtils.VerifyArgumentNotNull(syncInvoke, "syncInvoke");

            _symbol = symbol;
            _container = container;
            _callback = callback;
            _syncInvoke = syncInvoke;
        }
        /// <summary>
        /// The cast yields null when the container does not implement ISynchronizeInvoke, and that
        /// null then reaches the syncInvoke check in the four-argument constructor.
        /// </summary>
        public NuggetRequest(String symbol, INuggetContainer container, NuggetRequestCallback callback)
            : this(symbol, container, callback, container as System.ComponentModel.ISynchronizeInvoke)
        {
        }
        
        public void DoCallback(INugget nugget)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(nugget, "nugget");
            
            // The argument array must follow the delegate's order, request first and then nugget.
            EventsHelper.MarshallToThread(_syncInvoke, _callback, new object[] { this, nugget });
        }
    }
}
