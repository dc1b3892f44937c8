/*
 * Builds the per-order, per-column value outputs for metric columns, picking a nullable bool,
 * double, long or string output from each column's metric type. The metric type comes from the
 * metadata provider when it holds data for the column, and otherwise from the data type in the
 * column's stored type specification. UpdateOrderValueOutputsSusbscription walks every order and
 * every known column, and tells each existing output whether its metric is currently defined,
 * which opens or closes that output's subscription. Serialization writes the base state, then a
 * version byte, then the column-to-specification map packed into a counted byte array.
 * Deserialization reads these back in the same order and rebuilds the map.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;
using Exception = System.Exception;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class TcaMetricOrderValueOutputManager : OrderValueOutputManagerBase
    {
        #region Serialization

        /// <summary>
        /// Written after the base state; Deserialize accepts only this value and throws on any
        /// other byte.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        #endregion

        private const string TCA_METRICS_INI_SECTION_NAME = "TCAMetrics";
        private const string DECIMAL_DIGITS_INI_PARAMETER_NAME = "AlgoOrderMonitorDecimalDigits";
        /// <summary>
        /// Used both as the ini default and as the fallback when the configured text does not parse
        /// as a uint, so "-1" or "abc" both end up as 6 digits.
        /// </summary>
        private const string DEFAULT_DECIMAL_DIGITS = "6";

        private readonly IScaleProvider _scaleProvider;
        /// <summary>
        /// Passed only to double outputs; the other metric types format without it.
        /// </summary>
        private readonly uint _numberOfDecimalDigits;
        private readonly ITcaMetricValueProvider _tcaMetricValueProvider;

        public TcaMetricOrderValueOutputManager(IOrderEntityMetadataProvider orderEntityMetadataProvider,
            ITcaMetricValueProvider tcaMetricValueProvider, IScaleProvider scaleProvider, IIniFile iniFile) :
            base(orderEntityMetadataProvider)
        {
            _tcaMetricValueProvider = tcaMetricValueProvider;
            _scaleProvider = scaleProvider;
            // A failed TryParse leaves the field at 0, so the fallback parse must overwrite it.
            if (!uint.TryParse(iniFile.GetValue(TCA_METRICS_INI_SECTION_NAME, DECIMAL_DIGITS_INI_PARAMETER_NAME,
                DEFAULT_DECIMAL_DIGITS), out _numberOfDecimalDigits))
                _numberOfDecimalDigits = uint.Parse(DEFAULT_DECIMAL_DIGITS);
        }

        protected override IOrderValueOutput CreateOrderValueOutput(OrderId orderId,
            ColumnTypeId orderEntityTypeId, IOrderState orderState)
        {
            try
            {
                // The output is created whether or not the metric is defined, but this flag
                // decides whether it may actually subscribe.
                var isMetricSubscriptionDefined =
                    OrderEntityMetadataProvider.OrderEntityData.ContainsKey(orderEntityTypeId);
                var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();
                // If metadata has no entry for the column, this needs the column's specification,
                // and it throws for a column never added or restored.
                var tcaMetricType = getTcaMetricType(orderEntityTypeId);

                // The concrete output type picked here must match the casts in
                // UpdateOrderValueOutputsSusbscription for the same column.
                switch (tcaMetricType)
                {
                    case TcaMetricType.Boolean:
                        return new TcaMetricValueOutput<bool?>(
                            _tcaMetricValueProvider, orderState, orderEntityType.OrderEntityTypeName,
                            isMetricSubscriptionDefined);
                    case TcaMetricType.Double:
                        return new TcaMetricDoubleValueOutput(
                            _tcaMetricValueProvider, orderState, orderEntityType.OrderEntityTypeName,
                            isMetricSubscriptionDefined, _numberOfDecimalDigits);
                    case TcaMetricType.Long:
                        return new TcaMetricValueOutput<long?>(
                            _tcaMetricValueProvider, orderState, orderEntityType.OrderEntityTypeName,
                            isMetricSubscriptionDefined);
                    case TcaMetricType.String:
                        return new TcaMetricValueOutput<string>(
                            _tcaMetricValueProvider, orderState, orderEntityType.OrderEntityTypeName,
                            isMetricSubscriptionDefined);
                    default:
                        throw ExceptionUtility.Create("Unknown tcaMetricType {0}.", tcaMetricType);
                }
            }
            catch (Exception e)
            {
                // Rewraps any failure, including the unknown-type exception above, through
                // ExceptionUtility.
                throw ExceptionUtility.Create(e);
            }
        }

        public override OrderEntityTypeSpecification GetOrderEntityTypeSpecification(ColumnTypeId orderEntityTypeId)
        {
            try
            {
                // The dictionary indexer throws for an unknown column id; that is caught and
                // wrapped below.
                return ColumnTypeIdToOrderEntityTypeSpecificationMap[orderEntityTypeId];
            }
            catch (Exception e)
            {
                throw ExceptionUtility.Create(e);
            }
        }

        protected override OrderEntityDataType GetOrderEntityDataType(ColumnTypeId orderEntityTypeId)
        {
            // Uses the same metadata-then-specification resolution as output creation, so the
            // reported data type agrees with the output type built for the column.
            var tcaMetricType = getTcaMetricType(orderEntityTypeId);

            switch (tcaMetricType)
            {
                case TcaMetricType.Boolean:
                    return OrderEntityDataType.NullableBoolean;
                case TcaMetricType.Double:
                    return OrderEntityDataType.NullableDouble;
                case TcaMetricType.Long:
                    return OrderEntityDataType.NullableLong;
                case TcaMetricType.String:
                    return OrderEntityDataType.String;
                default:
                    throw ExceptionUtility.Create("Unknown tcaMetricType {0}.", tcaMetricType);
            }
        }

        #region ICustomSerializable

        public override void Serialize(IBitWriter archive)
        {
            Log.Debug("[TcaMetricOrderValueOutputManager.Serialize] Start. Version: {0}.",
                SERIALIZATION_VERSION);

            // Base state goes first and Deserialize reads it first, so the two sides stay aligned.
            base.Serialize(archive);
            ExceptionUtility.EnsureArgumentNotNull(archive, "archive");
            // The version byte goes between the base state and this manager's payload.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);

            Log.Debug("[TcaMetricOrderValueOutputManager.Serialize] Finish.");
        }

        public override void Deserialize(IBitReader archive)
        {
            // Base state must be consumed before the version byte, mirroring Serialize.
            base.Deserialize(archive);
            var version = archive.ReadByte();
            Log.Debug("[TcaMetricOrderValueOutputManager.Deserialize] Start. Version: {0}.",
                version);

            switch (version)
            {
                case SERIALIZATION_VERSION:
                    deserializeVersion0(archive);
                    break;

                default:
                    throw ExceptionUtility.Create("Not supported serialization version {0}.",
                        version);
            }

            Log.Debug("[TcaMetricOrderValueOutputManager.Deserialize] Finish.");
        }

        #endregion

        /// <summary>
        /// For each order held by the base and each column in the specification map, fetches the
        /// existing output and pushes the current "metric defined" flag into it. Outputs only act
        /// when the flag changes, so repeated calls are cheap apart from the orders-times-columns
        /// walk.
        /// </summary>
        public void UpdateOrderValueOutputsSusbscription()
        {
            try
            {
                foreach (var orderId in OrderIdToOrderStateMap.Keys)
                    foreach (var columnTypeId in ColumnTypeIdToOrderEntityTypeSpecificationMap.Keys)
                    {
                        // Assumes an output already exists for every order and column pair in the
                        // two maps.
                        var tcaMetricValueOutput = GetOrderValueOutput(orderId, columnTypeId);
                        var isMetricSubscriptionDefined =
                            OrderEntityMetadataProvider.OrderEntityData.ContainsKey(columnTypeId);
                        // The cast below relies on this resolving to the same metric type as when
                        // the output was created; if it differs, the cast throws an
                        // InvalidCastException, which is wrapped below.
                        var tcaMetricType = getTcaMetricType(columnTypeId);

                        switch (tcaMetricType)
                        {
                            case TcaMetricType.Boolean:
                                ((TcaMetricValueOutput<bool?>)tcaMetricValueOutput).UpdateSubscription(
                                    isMetricSubscriptionDefined);
                                break;
                            case TcaMetricType.Double:
                                ((TcaMetricDoubleValueOutput)tcaMetricValueOutput).UpdateSubscription(
                                    isMetricSubscriptionDefined);
                                break;
                            case TcaMetricType.Long:
                                ((TcaMetricValueOutput<long?>)tcaMetricValueOutput).UpdateSubscription(
                                    isMetricSubscriptionDefined);
                                break;
                            case TcaMetricType.String:
                                ((TcaMetricValueOutput<string>)tcaMetricValueOutput).UpdateSubscription(
                                    isMetricSubscriptionDefined);
                                break;
                            default:
                                throw ExceptionUtility.Create("Unknown tcaMetricType {0}.", tcaMetricType);
                        }
                    }
            }
            catch (Exception e)
            {
                throw ExceptionUtility.Create(e);
            }
        }

        /// <remarks>
        ///     We don't currently have any straightforward way to check if an order entity type is a TCA metric type. Instead, we make that determination
        ///     by whether or not the order entity type is static. If it's static, it's not a TCA metric type, otherwise it's assumed to be a TCA metric type.
        /// </remarks>
        public bool IsTcaMetricOrderEntityType(OrderEntityType orderEntityType)
        {
            return !orderEntityType.IsStatic;
        }

        #region Serialization

        /// <summary>
        /// The payload is built in its own BitWriter and embedded as one counted byte array. Inside
        /// it sits an int32 entry count, then each column id followed by its specification.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            IBitWriter serializedTcaManager = new BitWriter();
            // A reader needs the count first to know how many key and specification pairs follow.
            ArchiveUtils.WriteInt32(serializedTcaManager, ColumnTypeIdToOrderEntityTypeSpecificationMap.Count);

            foreach (var pair in ColumnTypeIdToOrderEntityTypeSpecificationMap)
            {
                pair.Key.Serialize(serializedTcaManager);
                pair.Value.Serialize(serializedTcaManager);
            }

            archive.WriteCountedByteArray(serializedTcaManager.Bytes);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // Reads the whole counted block, then parses entries out of that block rather than out
            // of the outer archive.
            IBitReader archiveTcaManager = new BitReader(archive.ReadCountedByteArray());
            var size = ArchiveUtils.ReadInt32(archiveTcaManager);
            // Replaces the map with a new one sized to the stored count, dropping whatever entries
            // it held before.
            ColumnTypeIdToOrderEntityTypeSpecificationMap =
                new Dictionary<ColumnTypeId, OrderEntityTypeSpecification>(size);
            for (var i = 0; i < size; i++)
            {
                var key = new ColumnTypeId(archiveTcaManager);
                var value = new OrderEntityTypeSpecification(archiveTcaManager);
                // Add throws if the stream holds the same column id twice.
                ColumnTypeIdToOrderEntityTypeSpecificationMap.Add(key, value);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Metadata wins when it has the column. Otherwise the specification's data type maps back
        /// to a metric type, so a column missing from metadata whose specification says
        /// NullableLong resolves to Long. Any other data type throws.
        /// </summary>
        private TcaMetricType getTcaMetricType(ColumnTypeId orderEntityTypeId)
        {
            if (OrderEntityMetadataProvider.OrderEntityData.ContainsKey(orderEntityTypeId))
                return OrderEntityMetadataProvider.GetTcaMetricType(orderEntityTypeId);

            var orderEntityData = GetOrderEntityTypeSpecification(orderEntityTypeId);
            switch (orderEntityData.OrderEntityDataType)
            {
                case OrderEntityDataType.NullableBoolean:
                    return TcaMetricType.Boolean;
                case OrderEntityDataType.NullableDouble:
                    return TcaMetricType.Double;
                case OrderEntityDataType.NullableLong:
                    return TcaMetricType.Long;
                case OrderEntityDataType.String:
                    return TcaMetricType.String;
                default:
                    throw ExceptionUtility.Create("Invalid order entity data type for TCA metric output {0}.",
                        orderEntityData.OrderEntityDataType);
            }
        }

        #endregion
    }
}
