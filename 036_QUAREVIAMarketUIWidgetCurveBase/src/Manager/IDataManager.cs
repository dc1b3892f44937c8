/*
 * Store of contracts and curves behind the curve control. Callers add, insert, replace, remove and
 * select contracts by name, index or id, and add or update curves and their points. Drawing code
 * queries value ranges over an index range. Changes come back as events carrying the affected
 * ContractData or CurveData. Contracts enter by name, and a later ResolveContract or
 * ResolveContractError reports the outcome for a contract id. A trail can be switched on for an id
 * and length and read back through Trail.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Charting.Utility;
using QUAREVIA.Market.UI.Widget.CurveBase.Annotations;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
    public interface IDataManager
    {
        event EventHandler<GenericEventArgs<ContractData>>  ContractAdded;
        event EventHandler<GenericEventArgs<ContractData>>  ContractChanged;
        event EventHandler<GenericEventArgs<ContractData>>  ContractRemoved;
        event EventHandler<GenericEventArgs<ContractData>>  ContractResolved;

        event EventHandler<GenericEventArgs<CurveData>>     CurveAdded;
        event EventHandler<GenericEventArgs<CurveData>>     CurveChanged;
        event EventHandler<GenericEventArgs<CurveData>>     CurveRemoved;
        event EventHandler<GenericEventArgs<CurveData>>     CurveRequestData;

        IList<ContractData>         Contracts { get; }
        IList<CurveData>            Curves { get; }
        /// <summary>
        /// Settable limit on contract count; ICurveControlAx exposes a property of the same name.
        /// </summary>
        Int32                       MaximumContracts { get; set; }

        TrailData                   Trail { get; }

        void AddCurve(
            CurveData curve);

        void RemoveCurve(
            Int32 id);

        void UpdateCurve(
            CurveData curve);

        /// <summary>
        /// Updates one point, identified by curve id and contract id, with an OHLL value.
        /// </summary>
        void UpdateCurve(
            Int32 id,
            Int32 contractId,
            OHLL value);

        /// <summary>
        /// Batch update from COM CurvePoint structs, each naming its own CurveId and ContractId, so
        /// one call can touch several curves.
        /// </summary>
        void UpdateCurve(
            IEnumerable<Com.CurvePoint> points);

        /// <summary>
        /// Returns source curves range
        /// </summary>
        Range<double>           GetCurveRange(
            Int32 id,
            Range<Int32> range);

        /// <summary>
        /// Returns source curves and contracts data ranges
        /// </summary>
        Range<double>           GetCurvesRange(
            Range<Int32> range);

        /// <summary>
        /// Reports success for a single name; the collection overload returns nothing, so per-name
        /// results are not reported.
        /// </summary>
        Boolean                 AddContract(
            String name);

        void                    AddContract(
            IEnumerable<String> names);

        Boolean                 ContractExists(
            String name);

        /// <summary>
        /// Index lookups by name or by contract id.
        /// </summary>
        Int32                   GetContractIndex(
            String name);

        Int32                   GetContractIndex(
            int contractId);

        /// <summary>
        /// Insert and replace take the contract id along with the name and target index.
        /// </summary>
        Boolean                 InsertContract(
            int contractId,
            String name,
            Int32 index);

        Boolean                 RemoveContract(
            String name);

        Boolean                 RemoveContract(
            Int32 index);

        Boolean                 ReplaceContract(
            int contractId,
            String name,
            Int32 index);

        void                    ReplaceAllContracts(
            IEnumerable<String> names);

        /// <summary>
        /// Overload that takes COM Contract structs instead of names.
        /// </summary>
        void                    ReplaceAllContracts(
            IEnumerable<Com.Contract> contracts);

        /// <summary>
        /// With mergeSelection the contract joins the current selection; the range overload selects
        /// from startIndex to endIndex.
        /// </summary>
        void                    SelectContract(
            String name,
            Boolean mergeSelection);

        void                    SelectContract(
            Int32 index,
            Boolean mergeSelection);

        void                    SelectContract(
            Int32 startIndex,
            Int32 endIndex);

        void                    UnselectAllContracts();

        void                    SelectAllContracts();

        void                    RemoveSelectedContracts();

        void                    PasteContracts();

        void                    CutContracts();

        void                    CopyContracts();

        Int32                   GetSelectedCount();

        /// <summary>
        /// Supplies the resolved details for a contract id: names, expiration, tick size, display
        /// scale and decimal display precision.
        /// </summary>
        void ResolveContract(
            int contractId,
            String name,
            String fullName,
            String displayName,
            String commodityName,
            DateTime expiration,
            Double tickSize,
            Market.Domain.Data.DisplayScale displayScale,
            uint decimalDisplayPrecision);

        /// <summary>
        /// Reports a failed resolution for a contract id, with a message.
        /// </summary>
        void ResolveContractError(
            int contractId,
            String name,
            String errorMessage);

        /// <summary>
        /// Starts a trail for an id over a given length; DeactivateTrail ends it.
        /// </summary>
        void ActivateTrail(
            int id,
            int length);

        void DeactivateTrail();

        bool IsDateFormatAllowed { get; }
    }
}
