/*
 * Contract for a headline source: Start takes the headline count, DataChanged delivers headlines,
 * and Stop ends delivery.
 */
using System.Collections.Generic;
using QUAREVIA.News.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;


namespace QUAREVIA.News.System.SplashScreen.ClientContract.Model
{
public interface ISplashModel
{
    void Start(ushort headlinesCount);
    void Stop();

    event DataEventHandler<IEnumerable<IHeadline>> DataChanged;
}


}
