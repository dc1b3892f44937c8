/*
 * Holds a request for a dialect's user-interface data and turns the stored response into a
 * DotNetComponentsLib structure when data is read. The result code is worked out at read time from
 * the stored response and any error recorded on the request.
 */
using System;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.MetadataProvider
{
    public sealed class DialectUserInterfaceInfoRequest : Request, DotNetComponentsLib.IDialectUserInterfaceInfoRequest
    {
        private byte _dialectCode;
        private DialectUserInterfaceResponse _dialectUserInterfaceResponse;

        public DialectUserInterfaceInfoRequest(int requestId, byte dialectCode)
            : base(requestId)
        {
            _dialectCode = dialectCode;
        }

        protected override bool IsDataAvailable
        {
            // Unlike the other request types, a recorded error also counts as available data.
            // GetData can then run with no stored response, which convert handles.
            get { return _dialectUserInterfaceResponse != null || Error != null; }
        }

        public DotNetComponentsLib.DialectUserInterfaceInfo GetData()
        {
            return convert(_dialectUserInterfaceResponse);
        }

        /// <summary>
        /// The response is stored as it arrives, without checks. Classification happens later, in
        /// convert.
        /// </summary>
        public void OnResponse(DialectUserInterfaceResponse dialectUserInterfaceResponse)
        {
            _dialectUserInterfaceResponse = dialectUserInterfaceResponse;
            OnResponse();
        }

        public byte DialectCode
        {
            get { return _dialectCode; }
        }

        public override string ToString()
        {
            return (new ToStringUtility(typeof(DialectUserInterfaceInfoRequest))).AppendBase(base.ToString()).ToString();
        }

        /// <summary>
        /// With no response, the result is a bare DUI_Error. Otherwise an error or an empty
        /// Revision gives DUI_Error, non-empty data gives DUI_Success, and anything else gives
        /// DUI_None. Example: Revision present but zero-length data gives DUI_None.
        /// </summary>
        private DotNetComponentsLib.DialectUserInterfaceInfo convert(DialectUserInterfaceResponse response)
        {
            if (response == null)
            {
                Log.Error("[DialectUserInterfaceInfoRequest.convert] The response parameter is null. ");
                return new DotNetComponentsLib.DialectUserInterfaceInfo()
                {
                    ResponseResult = DotNetComponentsLib.DialectUserInterfaceResponseResult.DUI_Error,
                };
            }

            var result = DotNetComponentsLib.DialectUserInterfaceResponseResult.DUI_None;
            if (!String.IsNullOrEmpty(Error) || String.IsNullOrEmpty(response.Revision))
            {
                result = DotNetComponentsLib.DialectUserInterfaceResponseResult.DUI_Error;
            }
            else if (response.DialectUserInterfaceData.Length > 0)
            {
                result = DotNetComponentsLib.DialectUserInterfaceResponseResult.DUI_Success;
            }

            return new DotNetComponentsLib.DialectUserInterfaceInfo()
            {
                DialectCode = response.DialectCode,
                DialectUserInterfaceData = response.DialectUserInterfaceData,
                Revision = response.Revision,
                ResponseResult = result,
            };
        }
    }
}
