// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// subscriptions to changes of its custom objects (conditions, formulas, sessions, study and trading
// system definitions, symbol/session associations), which the study engine's observers (025) take.

using System.Collections.Generic;

using AutomationLib;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// One subscription per kind of custom object. The stand-in's custom objects come from its
    /// data files and do not change while it runs, so the subscriptions only keep their handlers.
    /// </summary>
    public sealed class HostSubscriptionManager : ICQGSubscriptionManager
    {
        private readonly HostCustomObjectSubscription _conditions = new HostCustomObjectSubscription();
        private readonly HostCustomObjectSubscription _formulas = new HostCustomObjectSubscription();
        private readonly HostCustomObjectSubscription _sessions = new HostCustomObjectSubscription();
        private readonly HostCustomObjectSubscription _studyDefinitions = new HostCustomObjectSubscription();
        private readonly HostCustomObjectSubscription _symbolSessionAssociations = new HostCustomObjectSubscription();
        private readonly HostCustomObjectSubscription _tradingSystemDefinitions = new HostCustomObjectSubscription();

        /// <inheritdoc />
        public ICQGCustomObjectSubscription GetConditionSubscription()
        {
            return _conditions;
        }

        /// <inheritdoc />
        public ICQGCustomObjectSubscription GetQFormulaSubscription()
        {
            return _formulas;
        }

        /// <inheritdoc />
        public ICQGCustomObjectSubscription GetSessionSubscription()
        {
            return _sessions;
        }

        /// <inheritdoc />
        public ICQGCustomObjectSubscription GetStudyDefinitionSubscription()
        {
            return _studyDefinitions;
        }

        /// <inheritdoc />
        public ICQGCustomObjectSubscription GetSymbolSessionAssociationSubscription()
        {
            return _symbolSessionAssociations;
        }

        /// <inheritdoc />
        public ICQGCustomObjectSubscription GetTradingSystemDefinitionSubscription()
        {
            return _tradingSystemDefinitions;
        }
    }

    /// <summary>
    /// The handlers subscribed to the objects of one kind, by object id, and to new objects.
    /// </summary>
    public sealed class HostCustomObjectSubscription : ICQGCustomObjectSubscription
    {
        private readonly Dictionary<string, List<ICQGObjectEvents>> _handlersByObject = new Dictionary<string, List<ICQGObjectEvents>>();
        private readonly List<ICQGObjectEvents> _createdHandlers = new List<ICQGObjectEvents>();

        /// <inheritdoc />
        public void Add(string objectId, ICQGObjectEvents handler)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(handler, "handler");
            List<ICQGObjectEvents> handlers;
            if (!_handlersByObject.TryGetValue(objectId, out handlers))
            {
                handlers = new List<ICQGObjectEvents>();
                _handlersByObject.Add(objectId, handlers);
            }

            handlers.Add(handler);
        }

        /// <inheritdoc />
        public void Remove(string objectId, ICQGObjectEvents handler)
        {
            List<ICQGObjectEvents> handlers;
            if (_handlersByObject.TryGetValue(objectId, out handlers))
            {
                handlers.Remove(handler);
            }
        }

        /// <inheritdoc />
        public void AddForCreated(ICQGObjectEvents handler)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(handler, "handler");
            _createdHandlers.Add(handler);
        }

        /// <inheritdoc />
        public void RemoveAll(ICQGObjectEvents handler)
        {
            _createdHandlers.RemoveAll(h => h == handler);
            foreach (List<ICQGObjectEvents> handlers in _handlersByObject.Values)
            {
                handlers.RemoveAll(h => h == handler);
            }
        }
    }
}
