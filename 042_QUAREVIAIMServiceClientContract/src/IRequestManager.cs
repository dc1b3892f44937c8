using System;
using System.Collections.Generic;
using QUAREVIA.IM.Domain.Data.Protocol;
using System.Collections.ObjectModel;
using QUAREVIA.IM.Service.ClientContract.Events;

namespace QUAREVIA.IM.Service.ClientContract
{
	/// <summary>
	/// Support request handling. Most members document ServiceException for service-side failures,
	/// so callers should be prepared for it from any call.
	/// </summary>
	public interface IRequestManager
	{
		/// <param name="state"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentOutOfRangeException">If unknow value is suppliead at <paramref name="state"/>.</exception>
		/// <exception cref="ServiceException">Service internal error.</exception>
		List<ClientRequest> GetRequestList( RequestState state );

		/// <returns></returns>
		/// <exception cref="ServiceException">Service internal error.</exception>
		List<ClientRequest> GetAllPendingAndActiveRequests();

		/// <param name="request"></param>
		/// <param name="newState"></param>
		/// <exception cref="ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="newState"/> is unknow value.</exception>
		/// <exception cref="SecurityException">Requested operation is not permitted.</exception>
		/// <exception cref="ServiceException">Service internal error.</exception>
		void ModifyRequestState( ClientRequest request, RequestState newState );

		/// <summary>
		/// Forces client to immediately check server's queue for new requests.
		/// </summary>
		void CheckForServiceMessages();

		/// <returns></returns>
		/// <exception cref="UserRestrictionException">If current User is not authorized to make that operation.</exception>
		/// <exception cref="ServiceException">Service Internal Error, if any exception happened in service.</exception>
		ClientRequest CreateRequest();

		/// <param name="request"></param>
		/// <returns></returns>
		/// <exception cref="UserRestrictionException">If peer not authorized to create such request on service.</exception>
		/// <exception cref="ArgumentNullException">If <paramref name="request"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException">If any fields of <paramref name="request"/> contains invalid value.</exception>
		/// <exception cref="ServiceException">If service couldn't create request.</exception>
		ClientRequest CreateRequestOnServer( ClientRequest request );

		/// <param name="request"></param>
		/// <returns></returns>
		/// <exception cref="ServiceException">Service Internal Error, if any exceptions happened on service.</exception>
		List<Message> GetHistory( ClientRequest request );

		/// <returns></returns>
		/// <exception cref="ServiceException">Service Internal Error, if any exceptions happened on service.</exception>
		ReadOnlyCollection<string> GetTemplates();

		/// <summary>
		/// Args may hold a whole list or a single request wrapped in a one-item list, depending on
		/// which constructor was used.
		/// </summary>
		event EventHandler<RequestsListChangedEventArgs> RequestsListChanged;

		/// <summary>
		/// Categories are identified by int ids. Subcategories are fetched per parent category id.
		/// </summary>
		RequestCategory[] GetRequestCategories();
		RequestCategory[] GetRequestSubcategories( int parentCategoryId );
		RequestCategory GetRequestCategory( int categoryId );

		/// <summary>
		/// Creates CSP request on the server from specified user
		/// </summary>
		/// <param name="userId"></param>
		void CreateCspRequestFromUser(string userId);


		/// <summary>
		/// Event to notify when a request is created on the server from the user
		/// </summary>
		event EventHandler<RequestsListChangedEventArgs> CspRequestInitiated;
	}
}
