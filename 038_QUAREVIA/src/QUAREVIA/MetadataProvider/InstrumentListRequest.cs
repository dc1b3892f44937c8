/*
 * Collects the basic instrument list for one exchange and contract type, which arrives in chunks.
 * Each OnResponse call adds its chunk to what was already received and replaces the progress
 * state. The request is reported complete only when data exists and the progress says all chunks
 * have arrived; otherwise a progress notification carries the received and total chunk counts.
 * Equality and hashing use only the exchange id and the contract type.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;
using DotNetComponentsLib;

namespace QUAREVIA.MetadataProvider
{
    public sealed class InstrumentListRequest : Request, IInstrumentListRequest, IEquatable<InstrumentListRequest>
    {
        public InstrumentListRequest(int requestId, int exchangeId, CSpecType contractType)
            : base(requestId)
        {
            ExchangeId = exchangeId;
            ContractType = contractType;
        }

        public IntPtr GetData(out int instrumentsNumber)
        {
            return PackData(_instrumentList, out instrumentsNumber);
        }

        /// <summary>
        /// Stricter than data being present, so partial chunks keep the request open until the
        /// progress state is completed.
        /// </summary>
        protected override bool Ready
        {
            get { return IsDataAvailable && _progressState.IsCompleted; }
        }

        protected override bool IsDataAvailable
        {
            get { return _instrumentList != null; }
        }

        public override void GetProgressState(out int availableChunksCount, out int totalChunksCount)
        {
            availableChunksCount = _progressState.ReceivedChunksCount;
            totalChunksCount = _progressState.ChunksCount;
        }

        public void OnResponse(InstrumentBasicInfo[] instrumentList, ChunkProgressState progress)
        {
            // Until a non-empty array is held, the incoming chunk replaces it after a null check;
            // after that, chunks are appended in arrival order.
            if (IsDataAvailable && _instrumentList.Length > 0)
            {
                _instrumentList = ArrayUtil.CombineArrays(_instrumentList, instrumentList);
            }
            else
            {
                _instrumentList = instrumentList.EnsureArgumentNotNull("instrumentList");
            }
            _progressState = progress;

            if (Ready)
            {
                OnResponse();
            }
            else
            {
                // For example, with 2 of 5 chunks received this calls OnProgress(2, 5) and leaves
                // the request open.
                OnProgress(_progressState.ReceivedChunksCount, _progressState.ChunksCount);
            }
        }

        public int ExchangeId { get; private set; }
        public CSpecType ContractType { get; private set; }

        #region Equality/Inequality

        /// <summary>
        /// The request id is not compared, so two requests for the same exchange and contract type
        /// are equal.
        /// </summary>
        public bool Equals(InstrumentListRequest other)
        {
            if (other == null)
            {
                return false;
            }

            if (!Equals(ExchangeId, other.ExchangeId))
            {
                return false;
            }

            if (!Equals(ContractType, other.ContractType))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region ToString()

        public override string ToString()
        {
            return
                new ToStringUtility(typeof (InstrumentListRequest)).AppendBase(base.ToString()).Append("ExchangeId",
                    ExchangeId).Append("ContractType", ContractType).ToString();
        }

        #endregion

        #region Equals(), GetHashCode()

        public override bool Equals(object obj)
        {
            return Equals(obj as InstrumentListRequest);
        }

        /// <summary>
        /// Hashes the same two fields that Equals compares, chaining ExchangeId and then
        /// ContractType from the seed, so equal requests hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, ExchangeId), ContractType);
        }

        #endregion

        private InstrumentBasicInfo[] _instrumentList;
        private ChunkProgressState _progressState;
    }
}
