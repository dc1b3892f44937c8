/*
 * Holds the exchange list for one request id. OnResponse stores a non-null array and then signals
 * completion through the base Request, and GetData later packs that array, returning a pointer and
 * the element count in exchangeNumber.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using DotNetComponentsLib;

namespace QUAREVIA.MetadataProvider
{
    public sealed class ExchangeListRequest : Request, IExchangeListRequest
    {
        public ExchangeListRequest(int requestId) : base(requestId) {}

        public IntPtr GetData(out int exchangeNumber)
        {
            return PackData(_exchangeList, out exchangeNumber);
        }

        public void OnResponse(ExchangeInfo[] list)
        {
            _exchangeList = list.EnsureArgumentNotNull("list");
            OnResponse();
        }

        public override string ToString()
        {
            return new ToStringUtility(typeof (ExchangeListRequest)).AppendBase(base.ToString()).ToString();
        }

        /// <summary>
        /// Data counts as available once any array is stored, even an empty one.
        /// </summary>
        protected override bool IsDataAvailable
        {
            get { return _exchangeList != null; }
        }

        private ExchangeInfo[] _exchangeList;
    }
}
