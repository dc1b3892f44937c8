using System;
using QUAREVIA.News.Domain.DataContract.Collections;
using QUAREVIA.News.Utility;


namespace QUAREVIA.News.System.SplashScreen.ClientContract.Model
{


/// <summary>
/// Event arguments for event notifying clients when an asynchronous request's results are available.
/// </summary>
public sealed class RequestHeadlinesCompletedEventArgs : EventArgs
{
    /// <summary>
    /// Results from the asynchronous request
    /// </summary>
    public readonly IHeadlineCollection Results;


    /// <summary>
    /// Query Filter
    /// </summary>
    public readonly string Filter;


    /// <summary>
    /// Initializes object
    /// </summary>
    /// <param name="filter">The object used to query and filter Headlines</param>
    /// <param name="results">The results from the asynchronous request</param>
    public RequestHeadlinesCompletedEventArgs(string filter, IHeadlineCollection results)
    {
        // Guard.ArgumentNotNull rejects a null filter so handlers can rely on Filter being set,
        // while Results is not checked and may be null.
        Filter = Guard.ArgumentNotNull(filter, "filter");
        // Results is a public readonly field, so its reference is fixed after construction.
        Results = results;
    }
}


}
