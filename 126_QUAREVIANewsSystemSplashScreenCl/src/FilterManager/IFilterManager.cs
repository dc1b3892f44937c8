/*
 * Contract for a set of filter values with one current value, FilterChanged announcing changes,
 * and Stop ending it.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace QUAREVIA.News.System.SplashScreen.ClientContract.FilterManager
{


public interface IFilterManager
{
    event EventHandler FilterChanged;
    IEnumerable<string> Filters { get; }
    string CurrentFilter { get; }
    void SetFilterActive(string filterValue);
    void Stop();
}


}
