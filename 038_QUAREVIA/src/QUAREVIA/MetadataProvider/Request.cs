using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using DotNetComponentsLib;
using System;
using System.Diagnostics;

namespace QUAREVIA.MetadataProvider
{
    /// <summary>
    /// Base for COM-facing requests: keeps the client callback, the error state and Stopwatch
    /// timestamps for a single request.
    /// </summary>
    public abstract class Request : IRequest
    {
        protected Request(int requestId)
        {
            _requestId = requestId;
        }

        /// <summary>
        /// Returns request error.
        /// </summary>
        /// <remarks>
        /// <para>Thus method is thread safe.</para>
        /// </remarks>
        public string GetError() => Error;

        /// <summary>
        /// Returns whether a request is ready or not.
        /// </summary>
        /// <remarks>
        /// <para>This method can finish execution if the query has not been processed and <see cref="SetCallback"/> is called.</para>
        /// </remarks>
        public bool IsReady()
        {
            // A request counts as ready once it has data or any error, including an empty error
            // text.
            return Ready || Error != null;
        }

        /// <summary>
        /// Sets a callback that will be invoked when query processing is finished.
        /// </summary>
        /// <remarks>
        /// <para>When this methods returns the caller may or may not release the input <paramref name="callback"/> param.</para>
        /// <para>The <paramref name="callback"/> may support IUnknown interface and implement the GetICustomQueryInterfaceMode() method.</para>
        /// </remarks>
        public void SetCallback(IRequestCallback callback)
        {
            // The callback is a COM object; ResetCallback releases it through RcwProxy.
            _callback = callback.EnsureArgumentNotNull(nameof(callback));
        }

        /// <summary>
        /// Resets callbacks (if is set). Called before destroying the query interface object.
        /// </summary>
        /// <remarks>
        /// <para>When this method returns all invoke callbacks are returned.</para>
        /// <para>When clients receive <see cref="IRequestCallback.OnReady"/> they usually call <see cref="ResetCallback"/>.</para>
        /// <para>When a data provider receives the '<see cref="ResetCallback"/> ' it should release callback.</para>
        /// <para>This method can be only called by clients.</para>
        /// </remarks>
        public void ResetCallback()
        {
            // The callback is released and cleared before OnCallbackReset, so no further
            // notifications reach the client after this call.
            if (_callback != null)
            {
                RcwProxy.Release(_callback);
                _callback = null;
            }

            OnCallbackReset();
        }

        /// <summary>
        /// Returns the query progress - (available chunks count / total chunks count) ratio.
        /// </summary>
        /// <remarks>
        /// <para>Can be called only when no unready queries exist.</para>
        /// </remarks>
        public virtual void GetProgressState(out int availableChunksCount, out int totalChunksCount)
        {
            // The base class treats a request as a single chunk, so progress is either 0 of 1 or 1
            // of 1.
            availableChunksCount = Ready ? 1 : 0;
            totalChunksCount = 1;
        }

        /// <summary>
        /// Sent query timestamp in ticks - <see cref="Stopwatch.GetTimestamp"/> convention.
        /// </summary>
        public void GetTimestamps(out long requestSentTime, out long responseReceivedTime)
        {
            // Timestamps are only valid once the request is ready; calling earlier throws the
            // pending-call exception.
            if (!IsReady())
            {
                throw MetadataUtils.GetPendingCallException();
            }

            requestSentTime = _requestSentTime;
            responseReceivedTime = _responseReceivedTime;
        }

        public override string ToString()
        {
            return new ToStringUtility(typeof(Request)).Append(nameof(RequestId), _requestId).ToString();
        }

        /// <summary>
        /// Sets request time.
        /// </summary>
        public void SetRequestSentTime() => _requestSentTime = Stopwatch.GetTimestamp();

        public void SetResponseReceivedTime() => _responseReceivedTime = Stopwatch.GetTimestamp();

        /// <summary>
        /// A zero received time marks the response as not yet received after a re-request.
        /// </summary>
        public void ResetResponseReceivedTime() => _responseReceivedTime = 0;

        /// <summary>
        /// Sets default timestamps.
        /// </summary>
        public void SetUpTimestamps()
        {
            // Using one timestamp for both values gives a zero elapsed time.
            long defaultTimestamp = Stopwatch.GetTimestamp();
            _requestSentTime = defaultTimestamp;
            _responseReceivedTime = defaultTimestamp;
        }

        /// <summary>
        /// Use this method to notify subscribers when a respond is received.
        /// </summary>
        public void OnResponse()
        {
            if (_callback != null)
            {
                _callback.OnReady();
            }
        }

        /// <summary>
        /// Use this method to notify subscribers when data is updated.
        /// </summary>
        public void OnUpdate()
        {
            if (_callback != null)
            {
                _callback.OnUpdate();
            }
        }

        /// <summary>
        /// Use this method to notify subscribers about requests' progress.
        /// </summary>
        protected void OnProgress(int availableChunksCount, int totalChunksCount)
        {
            if (_callback != null)
            {
                _callback.OnProgress(availableChunksCount, totalChunksCount);
            }
        }

        protected virtual void OnCallbackReset()
        {
            if (!Ready)
            {
                QUAREVIA.Framework.Core.Utility.Log.Info("Request {0} is closed incompleted.", _requestId);
            }
        }

        protected IntPtr PackData<TData>(TData[] data, out int count)
        {
            // Packing is refused until data exists, so clients cannot read an unanswered request.
            if (!IsDataAvailable)
            {
                throw MetadataUtils.GetPendingCallException();
            }

            count = data.Length;
            return MetadataUtils.PackArray(data);
        }

        /// <summary>
        /// Returns whether all necessary data is available or not.
        /// </summary>
        protected virtual bool Ready => IsDataAvailable;

        /// <summary>
        /// Only the first error is kept and reported; later ones are ignored until ResetError. A
        /// null description becomes an empty string, which still counts as an error in IsReady.
        /// </summary>
        public void OnError(string errorDescription)
        {
            if (Error == null)
            {
                Error = errorDescription ?? string.Empty;
                if (_callback != null)
                {
                    _callback.OnReady();
                }
            }
        }

        public void ResetError() => Error = null;

        protected string Error { get; private set; }

        protected bool HasCallback => _callback != null; 

        public int RequestId => _requestId;

        protected abstract bool IsDataAvailable { get; }

        private IRequestCallback _callback;
        private long _requestSentTime;
        private long _responseReceivedTime;
        private readonly int _requestId;
    }
}
