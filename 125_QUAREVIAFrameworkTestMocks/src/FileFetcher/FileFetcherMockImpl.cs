/*
 * Fake file fetcher that adds each new instance to a static list. This lets a test reach fetchers
 * created by the code under test and raise FileAvailable on them by hand. The constructor
 * arguments are ignored, and Start and Stop do nothing. Clear empties the list between tests.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ErrorReporterContract;
using QUAREVIA.Framework.Service.FileFetcherContract;
using QUAREVIA.Framework.Service.HttpContract;

namespace QUAREVIA.Framework.Test.Mocks.FileFetcher
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class FileFetcherMockImpl : IFileFetcher, IRunnableComponent
    {
        public event EventHandler<FileAvailableEventArgs> FileAvailable;

        /// <summary>
        /// Shared by all tests in the process; entries stay until Clear is called.
        /// </summary>
        public static List<FileFetcherMockImpl> FileFetcherList = new List<FileFetcherMockImpl>();

        public ICollection<object> ServerInfo
        {
            get
            {
                // Each read builds a new list holding one HttpServerInfo, with buffer size 8192
                // and timeout 5000.
                HttpServerInfo info = new HttpServerInfo();
                info.DownloadBufferSize = 8192;
                info.TimeOut = 5000;

                List<object> infos = new List<object>();
                infos.Add(info);

                return infos;
            }
        }
        
        public FileFetcherMockImpl(string xmlConfiguration, IPeriodicTaskSchedulerBuilder periodicTaskSchedulerBuilder, IErrorReporter errorReporter)
        {
            FileFetcherList.Add(this);
        }

        public void FireFileAvailableEvent(string fileName)
        {
            // The event is invoked without a null check, so a handler must be subscribed first or
            // a NullReferenceException is thrown.
            FileAvailable(this, new FileAvailableEventArgs(fileName));
        }

        public static void Clear()
        {
            FileFetcherList.Clear();
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}
