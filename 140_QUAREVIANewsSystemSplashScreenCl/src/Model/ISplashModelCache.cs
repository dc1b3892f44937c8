/*
 * Declares a headline cache contract: it is given a service facade, which can also be removed,
 * takes asynchronous headline requests by filter, and reports each result through an event.
 */
using System;

using QUAREVIA.News.System.SplashScreen.ClientContract.Model;
using QUAREVIA.News.Service.CacheContract;

namespace QUAREVIA.News.System.SplashScreen.Client.Model
{
    public interface ISplashModelCache 
    {
        bool HasRequests { get; }

        ushort HeadlinesCount { get; set; }

        void SetServiceFacade(IServiceFacade serviceFacade);

        void RemoveServiceFacade();

        void RequestHeadlinesAsync(string filter);

        event EventHandler<RequestHeadlinesCompletedEventArgs> RequestHeadlinesCompleted;
    }
}
