/*
 * Connects the client session to the interceptor service on the user's XMPP domain, so that
 * requests can be created, listed, changed in state, and given history and templates. Each
 * operation builds a protocol command addressed to the interceptor. Send waits for a typed
 * response, while SendAndForget returns at once. Categories and templates are fetched on first use
 * and cached. The constructor subscribes to connection status changes: a Login status re-runs
 * initialize, which sets the interceptor address and registers the chat packet handler, and any
 * other status removes that handler. Incoming chat packets are turned into the RequestsListChanged
 * and CspRequestInitiated events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core.Message;
using Coversant.SoapBox.Core.Extensions;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Domain.Data.Protocol;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ClientContract.Events;

namespace QUAREVIA.IM.Service.Client
{
    /// <summary>
    /// Encapsulates the functionality related to IM requests: creating and processing requests,
    /// creating templates, interacting with the Interceptor using IM commands, etc.
    /// </summary>
    internal sealed class RequestManager : IRequestManager
    {
        /// <summary>
        /// Prefix joined to the server's XMPP domain in initialize, so a domain of "example.org"
        /// gives the interceptor address "interceptor.example.org".
        /// </summary>
        private const string INTERCEPTOR = "interceptor";
        
        // Access is serialized with this lock.
        private object _syncRoot = new object();
        
        // Events that notify handlers when a new request is received.
        // The events are syncronized using _syncRoot.
        private EventsHelperT<EventHandler<RequestsListChangedEventArgs>> _requestsListChangedEvent = new EventsHelperT<EventHandler<RequestsListChangedEventArgs>>(safeInvokeErrorHandler);
        /// <summary>
        /// Raised by createRequestToCsp when another user asks this customer to start a request; it
        /// carries a locally built request that has not been sent.
        /// </summary>
        private EventsHelperT<EventHandler<RequestsListChangedEventArgs>> _cspRequestInitiatedEvent = new EventsHelperT<EventHandler<RequestsListChangedEventArgs>>(safeInvokeErrorHandler);

        // The client session
        private IUserSession _session;

        /// <summary>
        /// Top-level categories keyed by Id; null until obtainRequestCategories gets a response,
        /// and only that method assigns it, so it is not cleared on reconnect.
        /// </summary>
        private Dictionary<int,RequestCategory> _requestCategories;
        /// <summary>
        /// Subcategories grouped by their ParentCategoryId, filled in the same pass as
        /// _requestCategories.
        /// </summary>
        private Dictionary<int, List<RequestCategory>> _requestSubcategories;

        /// <summary>
        /// Stays empty until initialize runs with a valid session; commands built before then are
        /// addressed to an empty JID.
        /// </summary>
        private string _interceptorAddress = string.Empty;
        /// <summary>
        /// Template cache filled by the first GetTemplates call and never refreshed afterwards.
        /// </summary>
        private List<string> _templates;

        //--------------------------------------------------
        public RequestManager(IUserSession session)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(session, nameof(session)); 

            _session = session;
            // Subscribed before initialize so that a later Login re-runs initialize even if the
            // session is not yet valid now.
            _session.ConnectionStatusChanged += sessionConnectionStatusChanged;

            initialize();
        }
        //--------------------------------------------------
        #region IRequestManager Members

        RequestCategory[] IRequestManager.GetRequestCategories()
        {
            return getRequestCategoriesListCopy();
        }

        RequestCategory IRequestManager.GetRequestCategory (int categoryId)
        {
            if (_requestCategories == null)
            {
                // Lazy fetch; it can leave the field null when no typed response arrives, hence
                // the second null check below.
                obtainRequestCategories();
            }

            if (_requestCategories == null || !_requestCategories.ContainsKey(categoryId))
            {
                // Unknown ids and failed fetches give RequestCategory.Empty rather than an
                // exception.
                return RequestCategory.Empty;
            }

            return _requestCategories[categoryId];
        }

        RequestCategory [] IRequestManager.GetRequestSubcategories(int parentCategoryId)
        {
            if (_requestSubcategories == null)
            {
                obtainRequestCategories();
            }

            RequestCategory[] res;
            if (_requestSubcategories != null && _requestSubcategories.ContainsKey(parentCategoryId))
            {
                // ToArray hands out a copy, so callers cannot change the cached list.
                res = _requestSubcategories[parentCategoryId].ToArray();
            }
            else
            {
                res = new RequestCategory[0];
            }

            return res;
        }

        /// <summary>
        /// Builds both maps in locals and swaps them in only when a response arrived, so a failed
        /// call leaves the previous cache (or null) in place. A ParentCategoryId of 0 marks a
        /// top-level category. For example, {Id 1, parent 0}, {Id 5, parent 1} and {Id 6, parent 1}
        /// give categories {1} and subcategories {1: [5, 6]}. A repeated top-level Id makes
        /// Dictionary.Add throw.
        /// </summary>
        private void obtainRequestCategories()
        {
            _session.CheckSession();

            var requestCategories = new Dictionary<int, RequestCategory>();
            var requestSubcategories = new Dictionary<int, List<RequestCategory>>();

            var getRequestCategories = new Domain.Data.Protocol.GetRequestCategoriesRequest(new JabberID(_interceptorAddress));
            var packet = (_session.Send(getRequestCategories) as Domain.Data.Protocol.GetRequestCategoriesResponse);
            
            if (packet != null && packet.RequestCategories != null && packet.RequestCategories.Count > 0)
            {
                foreach (RequestCategory category in packet.RequestCategories)
                {
                    if (category.ParentCategoryId == 0)
                    {
                        requestCategories.Add (category.Id, category);
                    }
                    else
                    {
                        if (!requestSubcategories.ContainsKey(category.ParentCategoryId))
                        {
                            requestSubcategories.Add(category.ParentCategoryId, new List<RequestCategory>());
                        }

                        requestSubcategories[category.ParentCategoryId].Add (category);
                    }
                }
            }

            // A response with no categories still installs empty maps, so that result is cached
            // and not fetched again.
            if (packet != null)
            {
                _requestCategories = requestCategories;
                _requestSubcategories = requestSubcategories;
            }
        }

        private RequestCategory[] getRequestCategoriesListCopy()
        {
            if (_requestCategories == null)
            {
                obtainRequestCategories();
            }

            if (_requestCategories == null)
            {
                return new RequestCategory[0];
            }

            List<RequestCategory> list = new List<RequestCategory>(_requestCategories.Values.Count);
            foreach (RequestCategory category in _requestCategories.Values)
            {
                list.Add(category);
            }

            return list.ToArray();
        }

        //--------------------------------------------------
        List<ClientRequest> IRequestManager.GetRequestList(RequestState state)
        {
            _session.CheckSession();

            // The state enum's name is sent as the filter text; the pending-and-active variant
            // below sends an empty filter instead.
            Domain.Data.Protocol.GetRequestsListCommand cmd = new Domain.Data.Protocol.GetRequestsListCommand(_interceptorAddress, state.ToString(), string.Empty);
            return (_session.Send(cmd) as Domain.Data.Protocol.GetRequestsListResponse).List;
        }

        List<ClientRequest> IRequestManager.GetAllPendingAndActiveRequests()
        {
            _session.CheckSession();

            Domain.Data.Protocol.GetRequestsListCommand cmd = new Domain.Data.Protocol.GetRequestsListCommand(_interceptorAddress, string.Empty, string.Empty);
            return (_session.Send(cmd) as Domain.Data.Protocol.GetRequestsListResponse).List;
        }
        //--------------------------------------------------
        void IRequestManager.ModifyRequestState(ClientRequest request, RequestState newState)
        {
            // check that the request is not null
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

			// An unchanged state is skipped, except Active, which is resent every time it is
			// requested.
			if (request.State == newState && request.State != Domain.Data.Protocol.RequestState.Active) 
			{
				return;
			}

            _session.CheckSession();
            checkRequestStateValue(newState);
            Domain.Data.Protocol.ChangeRequestStateCommand cmd = new Domain.Data.Protocol.ChangeRequestStateCommand(_interceptorAddress, request, newState.ToString());
            // Fire-and-forget: the local request object's State is not updated here; changes come
            // back through RequestsListChanged.
            _session.SendAndForget(cmd);
        }
        //--------------------------------------------------
        void IRequestManager.CheckForServiceMessages()
        {
            // Unlike the other operations, this one does not call CheckSession first.
            Domain.Data.Protocol.CheckForServiceMessages cmd = new Domain.Data.Protocol.CheckForServiceMessages(_interceptorAddress);
            _session.SendAndForget(cmd);
        }
        //--------------------------------------------------
        ClientRequest IRequestManager.CreateRequest()
        {
            _session.CheckSession();

            // The new request belongs to the current user and is sent without waiting, so the
            // returned object holds only client-side values.
            ClientRequest request = new ClientRequest(_session.User);
            sendRequestToServer(request);
            return request;
        }
        //--------------------------------------------------
        ClientRequest IRequestManager.CreateRequestOnServer(ClientRequest request)
        {
            _session.CheckSession();

            sendRequestToServer(request);
            return request;
        }

        void IRequestManager.CreateCspRequestFromUser(string userId)
        {
            ChatMessagePacket packet = new ChatMessagePacket(_session.GetUserJabberID(userId), _session.ClientJID);
            // The recipient's sessionOnPacketReceive strips this prefix to recover the sender's
            // user id and raise CspRequestInitiated.
            packet.Subject = Domain.Data.Protocol.Constants.CREATE_CSP_REQUEST_SUBJ + _session.User.UserId;

            _session.SendAndForget(packet);
        }
        //--------------------------------------------------
        List<Domain.Data.Protocol.Message> IRequestManager.GetHistory(ClientRequest request)
        {
            _session.CheckSession();

            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            Domain.Data.Protocol.GetHistoryCommand cmd = new Domain.Data.Protocol.GetHistoryCommand(_interceptorAddress, request.Id);
            return (_session.Send(cmd) as Domain.Data.Protocol.GetHistoryResponse).History;
        }
        //--------------------------------------------------
        ReadOnlyCollection<string> IRequestManager.GetTemplates()
        {
            // Only the first call contacts the server; later calls return a read-only view of the
            // same list.
            if (_templates == null)
            {
                _session.CheckSession();

                Domain.Data.Protocol.GetTemplatesRequest request = new Domain.Data.Protocol.GetTemplatesRequest(_interceptorAddress);
                Domain.Data.Protocol.GetTemplatesResponse response = _session.Send(request) as Domain.Data.Protocol.GetTemplatesResponse;
                _templates = response.Templates;
            }

            return _templates.AsReadOnly();
        }
        //--------------------------------------------------
        event EventHandler<RequestsListChangedEventArgs> IRequestManager.RequestsListChanged
        {
            add
            {
                // Subscription changes are serialized on _syncRoot; invocation goes through
                // EventsHelperT.SafeInvoke.
                lock (_syncRoot)
                {
                    _requestsListChangedEvent += value;
                }
            }
            remove
            {
                lock (_syncRoot)
                {
                    _requestsListChangedEvent -= value;
                }
            }
        }

        event EventHandler<RequestsListChangedEventArgs> IRequestManager.CspRequestInitiated
        {
            add
            {
                lock (_syncRoot)
                {
                    _cspRequestInitiatedEvent += value;
                }
            }
            remove
            {
                lock (_syncRoot)
                {
                    _cspRequestInitiatedEvent -= value;
                }
            }
        }
        //--------------------------------------------------
        #endregion

        //--------------------------------------------------
        private void sessionConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
        {
            // Any reason other than Login, not only logout, removes the packet handler.
            if (e.StatusChangeReason == ClientContract.Events.StatusChangeReason.Login) // if the client is reconnecting
            {
                initialize();
            }
            else
            {
                disconnect();
            }
        }
        //--------------------------------------------------
        private void initialize()
        {
            // Without a valid session both the address and the handler registration stay as they
            // were.
            if (_session.IsSessionValid())
            {
                _interceptorAddress = INTERCEPTOR + "." + _session.ServerInformation.XMPPDomain;
                _session.AddHandler(typeof(ChatMessagePacket), sessionOnPacketReceive);
            }
        }
        //--------------------------------------------------
        private void disconnect()
        {
            try
            {
                // Removal failures are swallowed so a status change is never interrupted by a
                // handler that was never added.
                _session.RemoveHandler(typeof(ChatMessagePacket), sessionOnPacketReceive);
            }
            //Catch exceptions if they exist
            catch
            {
            }
        }
        //--------------------------------------------------
        private void checkRequestStateValue(RequestState state)
        {
            // check that the request state is well-defined
            if (!Enum.IsDefined(typeof(RequestState), state))
            {
                // Enum.IsDefined rejects cast integers such as (RequestState)99 that match no
                // named state.
                throw new InvalidEnumArgumentException(string.Format("The value {0} is ans unknown state for the request.", state));
            }
        }
        //--------------------------------------------------
        private void onRequestsListChanged(RequestsListChangedEventArgs e)
        {
            // Handler exceptions go to safeInvokeErrorHandler instead of reaching the
            // packet-receive path.
            _requestsListChangedEvent.SafeInvoke(this, e);
        }
        //--------------------------------------------------
        private void onCspRequestInitiated(RequestsListChangedEventArgs e)
        {
            _cspRequestInitiatedEvent.SafeInvoke(this, e);
        }
        //--------------------------------------------------
        // handles incomming packets:
        // -- ChatMessagePacket - with a subject of "RequestsListChanged" - contains a changed request
        // -- ChatMessagePacket - with a subject starting with CREATE_CSP_REQUEST_SUBJ - asks to initiate a request to a CSP
        private void sessionOnPacketReceive(Packet p)
        {
            // Check that the session has not been closed
            if (_session == null)
            {
                return;
            }
            else
            {
                // A direct cast is used because the handler is registered only for
                // ChatMessagePacket in initialize.
                ChatMessagePacket cmp = (ChatMessagePacket)p;
                Log.Debug("Packet received: subjects={0} bodies={1}"
                    , cmp.SubjectsByCulture.Count, cmp.BodiesByCulture.Count);

                // Packets without a subject cannot match either case below.
                if (cmp.SubjectsByCulture.Count==0) 
                { 
                    return; 
                }

                // The notification is accepted only with a body, the exact subject text and a
                // sender whose server equals the interceptor address, ignoring case; the same
                // subject from any other server falls through.
                if (cmp.BodiesByCulture.Count != 0 && cmp.Subject == "RequestsListChanged"
                    && cmp.From != null && string.Equals(cmp.From.Server, _interceptorAddress, StringComparison.OrdinalIgnoreCase)) 
                {
                    Log.Debug("RequestsListChanged packet: '{0}'", cmp.Body);
                    // The cast uses as, so a body that is not a ClientRequest raises the event
                    // with a null request.
                    ClientRequest req = Domain.Data.Protocol.MessageUtility.Deserialize(cmp.Body) as ClientRequest;
                    onRequestsListChanged(new RequestsListChangedEventArgs(req));
                    return;
                }

                // Packets carrying a PacketDelayProperties extension are skipped, so only packets
                // without it start a CSP request.
                if (cmp.Subject.StartsWith(Domain.Data.Protocol.Constants.CREATE_CSP_REQUEST_SUBJ) 
                    && ! p.Extensions.Contains(typeof(PacketDelayProperties)))
                {
                    // With a subject of the prefix followed by "42", cspId becomes "42".
                    string cspId = cmp.Subject.Substring(Domain.Data.Protocol.Constants.CREATE_CSP_REQUEST_SUBJ.Length);
                    createRequestToCsp(cspId);
                    return;
                }
            }
        }
        //--------------------------------------------------
        private void createRequestToCsp(string cspId)
        {
            // Only a connected customer whose status is not NotAvailable reacts; otherwise the
            // invitation is dropped without any reply.
            if (_session.IsConnected && _session.UserStatus != Domain.Data.UserStatus.NotAvailable && _session.UserRole == Domain.Data.UserRole.Customer)
            {
                ClientRequest req = new ClientRequest(_session.User);
                // Text repeats the prefix-plus-id form; nothing is sent to the server here, and
                // event handlers decide what to do.
                req.Text = string.Format("{0}{1}", Domain.Data.Protocol.Constants.CREATE_CSP_REQUEST_SUBJ, cspId);
                this.onCspRequestInitiated(new RequestsListChangedEventArgs(req));
            }
        }
        //--------------------------------------------------
        private void sendRequestToServer(ClientRequest request)
        {
            _session.CheckSession();
            Domain.Data.Protocol.CreateRequestCommand cmd = new Domain.Data.Protocol.CreateRequestCommand(_interceptorAddress, request);
            _session.SendAndForget(cmd);
        }
        //--------------------------------------------------
        private static void safeInvokeErrorHandler(Object source, Exception ex)
        {
            // Static so it can be passed to the event helper field initializers, which run before
            // any instance exists.
            QUAREVIA.Framework.Core.Utility.Exceptions.ExceptionProcessor.Instance.ReportException(ex, string.Empty);
        }
        //--------------------------------------------------
    }
}
