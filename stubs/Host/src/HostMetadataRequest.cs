// Stand-in for the native host application (not part of this code and not rebuilt): a request the host
// made to the instrument metadata provider (038's MetadataProvider).

using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// A request the host made to the metadata provider: the host's callback on it (raising
    /// <see cref="Ready"/>), its state, its data, and its end (disposing resets the callback).
    /// </summary>
    public sealed class HostMetadataRequest : IDisposable
    {
        private readonly object _request;
        private readonly Type _dataType;

        internal HostMetadataRequest(MetadataProviderHostSide host, object request, Type dataType)
        {
            _request = request;
            _dataType = dataType;
            MetadataProviderHostSide.Call(_request, "SetCallback", HostComCallback.Create(host.LibraryType("IRequestCallback"), (method, arguments) =>
            {
                if (method == "OnReady")
                {
                    EventsHelper.InvokeEventHandler(Ready, this, EventArgs.Empty);
                }
            }));
        }

        /// <summary>Raised on the provider's thread when the request is answered.</summary>
        public event EventHandler Ready;

        /// <summary>Whether the request is answered (with data or an error).</summary>
        public bool IsReady
        {
            get { return (bool)MetadataProviderHostSide.Call(_request, "IsReady"); }
        }

        /// <summary>The request's error, null when there is none.</summary>
        public string Error
        {
            get { return (string)MetadataProviderHostSide.Call(_request, "GetError"); }
        }

        /// <summary>
        /// How long the answer took from the request to the response; zero for an answer the
        /// provider gave at once, from its cache.
        /// </summary>
        public TimeSpan AnswerTime
        {
            get
            {
                var arguments = new object[2];
                MetadataProviderHostSide.Call(_request, "GetTimestamps", arguments);
                return TimeSpan.FromSeconds((double)((long)arguments[1] - (long)arguments[0]) / Stopwatch.Frequency);
            }
        }

        /// <summary>
        /// The answer: the structures the provider packs for the host, read and freed as the host
        /// reads them.
        /// </summary>
        public object[] GetData()
        {
            var arguments = new object[1];
            IntPtr data = IntPtr.Zero;
            try
            {
                data = (IntPtr)MetadataProviderHostSide.Call(_request, "GetData", arguments);
                int size = Marshal.SizeOf(_dataType);
                var values = new object[(int)arguments[0]];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = Marshal.PtrToStructure(data + i * size, _dataType);
                    Marshal.DestroyStructure(data + i * size, _dataType);
                }

                Marshal.FreeHGlobal(data);
                return values;
            }
            catch (MarshalDirectiveException ex)
            {
                // Mono converts no BSTR or DATE fields of structures between managed and native
                // code, so the structures can't cross: the host takes the array the provider packs.
                Log.Debug("[HostMetadataRequest.GetData] Read from the request: {0}", ex.Message);
                if (data != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(data);
                }

                return dataOfRequest(_request);
            }
        }

        /// <summary>Resets the host's callback: the host is done with the request.</summary>
        public void Dispose()
        {
            MetadataProviderHostSide.Call(_request, "ResetCallback");
        }

        /// <summary>
        /// The data a request of the provider packs in GetData: its exchange list, or its
        /// instruments in their relative order (a request sharing another's data reads that one's).
        /// </summary>
        private static object[] dataOfRequest(object request)
        {
            const BindingFlags FIELD = BindingFlags.Instance | BindingFlags.NonPublic;
            FieldInfo main = request.GetType().GetField("_main", FIELD);
            if (main != null)
            {
                return dataOfRequest(main.GetValue(request));
            }

            FieldInfo exchanges = request.GetType().GetField("_exchangeList", FIELD);
            if (exchanges != null)
            {
                return ((Array)exchanges.GetValue(request)).Cast<object>().ToArray();
            }

            object instruments = request.GetType().GetField("_instruments", FIELD).GetValue(request);
            return ((IEnumerable)instruments.GetType().GetProperty("Values").GetValue(instruments)).Cast<object>()
                .OrderBy(instrument => (int)MetadataProviderHostSide.Field(instrument, "RelativeOrder"))
                .ToArray();
        }
    }
}
