/*
 * Keeps an ordered list of contracts, a set of curves and a trail that can follow one curve. It
 * keeps every curve's values aligned with the contract list: AddCurve pads a new curve to one slot
 * per contract, and each contract insert or removal inserts or removes the slot at the same index
 * in every curve. After each such change, two maps are rebuilt: one from upper-cased name to list
 * index, and one from nonzero contract id to list index. Incoming values and resolve results reach
 * a contract through these maps, so values addressed by id only land once a contract has a nonzero
 * id. Events are raised through EventsHelper.SafeInvoke after the state has changed; selection
 * changes raise ContractChanged without a contract attached.
 */
using System.Collections.Generic;
using System;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Market.Domain.Data;
using System.Windows.Forms;
using System.Text;
using QUAREVIA.Framework.UI.Charting.Utility;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
    using Com = QUAREVIA.Market.UI.Widget.CurveBase.Com;

    /// <summary>Data manager</summary>
    public class DataManager: IDisposable, IDataManager
    {
        #region Events

        /// <summary>Occurs when contract is added</summary>
        public event EventHandler<GenericEventArgs<ContractData>> ContractAdded;

        /// <summary>Occurs when contract is removed</summary>
        public event EventHandler<GenericEventArgs<ContractData>> ContractRemoved;

        /// <summary>Occurs when contract is chahged</summary>
        public event EventHandler<GenericEventArgs<ContractData>> ContractChanged;

        /// <summary>Occurs when contract is resolved</summary>
        public event EventHandler<GenericEventArgs<ContractData>> ContractResolved;

        /// <summary>Occurs when curve is added</summary>
        public event EventHandler<GenericEventArgs<CurveData>> CurveAdded;

        /// <summary>Occurs when curve is removed</summary>
        public event EventHandler<GenericEventArgs<CurveData>> CurveRemoved;

        /// <summary>Occurs when curve is changed</summary>
        public event EventHandler<GenericEventArgs<CurveData>> CurveChanged;

        /// <summary>Occurs when data is requested for a curve</summary>
        public event EventHandler<GenericEventArgs<CurveData>> CurveRequestData;

        #endregion

        #region Properties

        /// <summary>Returns contracts</summary>
        public IList<ContractData> Contracts
        {
            // Returns a read-only wrapper over a new copy of the list, so later contract changes
            // do not show through the returned list.
            get { return new List<ContractData>(_contracts).AsReadOnly(); }
        }

        /// <summary>Returns curves</summary>
        public IList<CurveData> Curves
        {
            // AsReadOnly wraps the live list without copying it, so curves added or removed later
            // are visible through the returned list.
            get { return _curves.AsReadOnly(); }
        }

        /// <summary>Returns trail</summary>
        public TrailData Trail
        {
            get { return _trail; }
        }

        /// <summary>Gets or sets maximum number of contracts</summary>
        public int MaximumContracts
        {
            get { return _maximumContracts; }
            set
            {
                // A value of at least 1 lets the trimming loop finish, because RemoveContract
                // works as long as more than one contract remains.
                QUAREVIAUtils.VerifyArgument(value > 0, "Maximum Contracts must be greater than zero!");
                if (_maximumContracts != value)
                {
                    // Trims from the end; for example, with 40 contracts and a new value of 10,
                    // indices 39 down to 10 are removed, and each removal raises ContractRemoved.
                    while (value < _contracts.Count)
                        RemoveContract(_contracts.Count - 1);
                    _maximumContracts = value;
                }
            }
        }

        /// <summary>
        /// Exposes the live name-to-index dictionary, not a copy; it is rebuilt whenever contracts
        /// are inserted or removed.
        /// </summary>
        internal IDictionary<string, int> ContractNameMap { get { return _contractNameMap; } }

        #endregion

        internal static readonly Color DEFAULT_CURVE_COLOR = Color.White;
        internal static readonly Color DEFAULT_TRAIL_COLOR = Color.Red;
        internal const int DEFAULT_MAXIMUM_CONTRACTS = 40;

        #region Constructor / Dispose / fields definition

        /// <summary>Constructor</summary>
        public DataManager()
        {
            _contracts = new ContractDataCollection();
            _curves = new List<CurveData>();
            _trail = new TrailData();
            _contractNameMap = new Dictionary<string, int>();
            _contractIdMap = new Dictionary<int, int>();
            // The manager starts with no contracts, no curves and an inactive trail.
            _maximumContracts = DEFAULT_MAXIMUM_CONTRACTS;
        }

        /// <summary>
        /// Contract order defines the index that every curve's value slot and both maps refer to.
        /// </summary>
        readonly ContractDataCollection _contracts;
        readonly List<CurveData> _curves;
        /// <summary>
        /// Maps each upper-cased contract name to its index in _contracts; with duplicate names,
        /// the later index wins.
        /// </summary>
        readonly Dictionary<string, int> _contractNameMap;
        /// <summary>
        /// Maps each nonzero contract id to its index in _contracts; contracts with id 0 have no
        /// entry.
        /// </summary>
        readonly Dictionary<int, int> _contractIdMap;
        readonly TrailData _trail;
        int _maximumContracts;

        #endregion

        #region ICurveBaseDataManager Members

        #region Curve management

        /// <summary>Adds curve</summary>
        public void AddCurve(int id, DateTime dateTime)
        {
            AddCurve(id, dateTime, DEFAULT_CURVE_COLOR);
        }

        /// <summary>Adds curve</summary>
        public void AddCurve(int id, DateTime dateTime, Color color)
        {
            AddCurve(id, dateTime, color, null);
        }

        /// <summary>Adds curve</summary>
        public void AddCurve(int id, DateTime dateTime, Color color, string label)
        {
            // New curves start with width 0, undefined kind, a visible label, line chart type and
            // no value labels, and the current contract count is passed to CurveData.
            AddCurve(new CurveData(id, dateTime, color, 0, label, _contracts.Count, Com.CurveKind.Undefined, true, Com.ChartType.Line, false));
        }

        /// <summary>Adds curve</summary>
        public void AddCurve(CurveData curve)
        {
            // A curve whose id is already present is ignored without any event.
            if (findCurve(curve.Id) == null)
            {
                // fill curve if needed
                for (int i = curve.Values.Count; i < _contracts.Count; i++)
                    curve.Insert(i);

                // add curve
                _curves.Add(curve);
                // CurveAdded fires before CurveRequestData, so listeners already know the curve
                // when they are asked to load its data.
                EventsHelper.SafeInvoke(CurveAdded, this, new GenericEventArgs<CurveData>(curve));

                // request data
                EventsHelper.SafeInvoke(CurveRequestData, this, new GenericEventArgs<CurveData>(curve));
            }
        }

        /// <summary>Removes curve</summary>
        public void RemoveCurve(int id)
        {
            var curve = findCurve(id);
            if (curve != null)
            {
                _curves.Remove(curve);
                EventsHelper.SafeInvoke(CurveRemoved, this, new GenericEventArgs<CurveData>(curve));
                // When the trail was following this curve, it is switched off after removal, and
                // DeactivateTrail raises CurveChanged for the removed curve.
                if (curve == _trail.Curve)
                    DeactivateTrail();
            }
        }

        /// <summary>Updates curve</summary>
        public void UpdateCurve(int id, DateTime dateTime)
        {
            var curve = findCurve(id);
            // Nothing happens when the curve is unknown or the date is unchanged.
            if (curve != null && curve.DateTime != dateTime)
            {
                if (_trail.IsActive && curve == _trail.Curve)
                    _trail.Update();
                curve.DateTime = dateTime;
                // Data is requested for the new date before listeners are told the curve changed.
                EventsHelper.SafeInvoke(CurveRequestData, this, new GenericEventArgs<CurveData>(curve));
                EventsHelper.SafeInvoke(CurveChanged, this, new GenericEventArgs<CurveData>(curve));
            }
        }

        /// <summary>Updates curve</summary>
        public void UpdateCurve(int id, Color color)
        {
            var curve = findCurve(id);
            if (curve != null && curve.Color != color)
            {
                curve.Color = color;
                EventsHelper.SafeInvoke(CurveChanged, this, new GenericEventArgs<CurveData>(curve));
            }
        }

        /// <summary>Updates curve</summary>
        public void UpdateCurve(CurveData curve)
        {
            var rcurve = findCurve(curve.Id);
            if (rcurve != null)
            {
                if (_trail.IsActive && curve == _trail.Curve)
                    _trail.Update();

                // Copies the descriptive settings onto the stored curve; the stored curve's values
                // are left unchanged.
                rcurve.DateTime = curve.DateTime;
                rcurve.Color = curve.Color;
                rcurve.Label = curve.Label;
                rcurve.Width = curve.Width;
                rcurve.Kind = curve.Kind;
                rcurve.IsLabelVisible = curve.IsLabelVisible;
                rcurve.ChartType = curve.ChartType;
                rcurve.ShowValueLabels = curve.ShowValueLabels;

                EventsHelper.SafeInvoke(CurveRequestData, this, new GenericEventArgs<CurveData>(curve));
                EventsHelper.SafeInvoke(CurveChanged, this, new GenericEventArgs<CurveData>(curve));
            }
        }

        /// <summary>Updates curve</summary>
        public void UpdateCurve(int id, int contractId, OHLL value)
        {
            int contractIndex;
            // Only contracts with a nonzero, mapped id receive values; an unknown id or curve is
            // ignored.
            if (_contractIdMap.TryGetValue(contractId, out contractIndex))
            {
                var curve = findCurve(id);
                // CurveChanged fires only when Update reports a change for that slot.
                if (curve != null && curve.Update(contractIndex, value))
                    EventsHelper.SafeInvoke(CurveChanged, this, new GenericEventArgs<CurveData>(curve));
            }
        }

        /// <summary>Updates curve(s)</summary>
        public void UpdateCurve(IEnumerable<Com.CurvePoint> points)
        {
            // Collecting changed curves in a set means each curve raises CurveChanged once, after
            // all points have been applied, however many of its points changed.
            var changedCurves = new HashSet<CurveData>();
            var lastCurveId = 0;
            CurveData curve = null;

            foreach (var point in points)
            {
                // identify curve
                curve = (lastCurveId != point.CurveId) ? findCurve(point.CurveId) : curve;

                // get contract index
                int contractIndex;
                if (curve != null && _contractIdMap.TryGetValue(point.ContractId, out contractIndex))
                {
                    var value = new OHLL(point.ValueOpen, point.ValueHigh, point.ValueLow, point.ValueLast);
                    // The non-short-circuit | makes both the value update and the color update
                    // run, even when the first already reports a change.
                    if (curve.Update(contractIndex, value) | curve.UpdateColors(contractIndex, rgbToColor(point.PointRGB), rgbToColor(point.SegmentRGB)))
                        changedCurves.Add(curve);
                }
            }

            // notify listeners
            foreach (var c in changedCurves)
                EventsHelper.SafeInvoke(CurveChanged, this, new GenericEventArgs<CurveData>(c));
        }

        /// <summary>Calulates curve boundings</summary>
        public Range<double> GetCurveRange(int id, Range<int> range)
        {
            var curve = findCurve(id);
            if (curve != null)
            {
                var r = getCurveRange(curve, range);
                // Returns Range<double>.Empty when no value in the range is valid.
                return (r == null) ? Range<double>.Empty : (Range<double>)r;
            }
            else
                return Range<double>.Empty;
        }

        /// <summary>Calulates curves boundings</summary>
        public Range<double> GetCurvesRange(Range<int> range)
        {
            var r = Range<double>.Empty;
            // The result starts from the first curve that has a valid range, rather than from a
            // union with Empty.
            var first = true;
            foreach (var curve in _curves)
            {
                var cr = getCurveRange(curve, range);
                if (cr != null)
                {
                    if (first)
                    {
                        r = cr.Value;
                        first = false;
                    }
                    else
                        r = r.Union(cr.Value);
                }
            }
            return r;
        }

        #endregion

        #region Contracts management

        /// <summary>
        /// Limits the length of each name taken from the clipboard in PasteContracts.
        /// </summary>
        const int CONTRACT_MAX_NAME_LEN = 50;

        /// <summary>Adds contract</summary>
        public bool AddContract(string name)
        { 
            // Contract id 0 means no id is known yet; such a contract gets no entry in the id map
            // until it is resolved.
            return AddContract(0, name);
        }

        /// <summary>Adds contract</summary>
        public bool AddContract(int contactId, string name)
        {
            return InsertContract(contactId, name, _contracts.Count);
        }

        /// <summary>Adds contracts</summary>
        public void AddContract(IEnumerable<string> names)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(names, "names");
            // Return values are ignored, so names beyond MaximumContracts are dropped without
            // notice.
            foreach (string name in names)
                AddContract(name);
        }

        /// <summary>
        /// Returns index of contract with specified id
        /// </summary>
        public int GetContractIndex(int contractId)
        {
            // A linear search; the first contract with a matching id wins.
            for (int i = 0; i < _contracts.Count; i++)
            {
                if (_contracts[i].ContractId == contractId)
                    return i;
            }
            throw new ArgumentOutOfRangeException("name");
        }

        /// <summary>
        /// Returns index of contract with specified name
        /// </summary>
        public int GetContractIndex(string name)
        {
            for (int i = 0; i < _contracts.Count; i++)
            {
                if (_contracts[i].Name == name)
                    return i;
            }
            // The comparison is exact and case-sensitive, and InsertContract stores names
            // upper-cased.
            throw new ArgumentOutOfRangeException("name");
        }

        /// <summary>
        /// Inserts contract by specified index
        /// </summary>
        public bool InsertContract(string name, int index)
        {
            return InsertContract(0, name, index);            
        }

        /// <summary>
        /// Inserts contract by specified index
        /// </summary>
        public bool InsertContract(int contractId, string name, int index)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");
            // Names are stored upper-cased, and the name map uses these upper-cased keys.
            name = name.ToUpper();
            var inserted = false;

            // Returns false and changes nothing once the list holds MaximumContracts contracts;
            // duplicate names are not checked here.
            if (_contracts.Count < _maximumContracts)
            {
                inserted = true;
                // add contract an insert point for points
                var contract = new ContractData(name) { ContractId = contractId };
                // Clamps the position; with 3 contracts, index 7 becomes 3 (append) and index -2
                // becomes 0.
                index = Math.Max(0, Math.Min(_contracts.Count, index));
                _contracts.Insert(index, contract);
                foreach (var curve in _curves)
                    curve.Insert(index);
                // The maps are rebuilt before the event, so handlers see indices that match the
                // new list.
                rebuildMap();
                EventsHelper.SafeInvoke(ContractAdded, this, new GenericEventArgs<ContractData>(contract));
                // Rebuilt again after the handlers run, so the maps reflect any contract changes
                // they made.
                rebuildMap();                
            }

            return inserted;
        }

        /// <summary>Removes contract by name</summary>
        public bool RemoveContract(string name)
        {
            return RemoveContract(0, name);
        }

        /// <summary>Removes contract by name</summary>
        public bool RemoveContract(int contractId, string name)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");
            var removed = false;

            name = name.ToUpper();
            // Looks up by nonzero id first and falls back to the upper-cased name.
            var contract = getContractByNameOrId(contractId, name);
            if (contract != null)
                removed = RemoveContract(_contracts.IndexOf(contract));

            return removed;
        }

        /// <summary>Removes contract by index</summary>
        public bool RemoveContract(int index)
        {
            var removed = false;

            // don't allow to remove the last contract
            if (_contracts.Count > 1 && 0 <= index && index < _contracts.Count)
            {
                removed = true;

                // remove contract and associated points
                var contract = _contracts[index];
                _contracts.RemoveAt(index);
                foreach (var curve in _curves)
                    curve.Remove(index);
                rebuildMap();

                EventsHelper.SafeInvoke(ContractRemoved, this, new GenericEventArgs<ContractData>(contract));
            }

            return removed;
        }

        /// <summary>Checks if contract already was added before</summary>
        public bool ContractExists(string name)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");
            // Name lookup goes through the map, so it is case-insensitive with respect to the
            // stored upper-case names.
            return _contractNameMap.ContainsKey(name.ToUpper());
        }

        /// <summary>Replaces contract by index</summary>
        public bool ReplaceContract(string name, int index)
        {
            return ReplaceContract(0, name, index);
        }

        /// <summary>Replaces contract by index</summary>
        public bool ReplaceContract(int contractId, string name, int index)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");

            if (0 <= index && index < _contracts.Count)
            {
                var contract = _contracts[index];

                // check if replacement is needed
                if (String.Compare(contract.Name, name) != 0 || contract.ContractId != contractId)
                {
                    // take care about last contract
                    if (_contracts.Count == 1)
                    {
                        InsertContract(contractId, name, index);
                        RemoveContract(index + 1);
                    }
                    else
                    {
                        RemoveContract(index);
                        InsertContract(contractId, name, index);
                    }

                    // Returns true whenever a replacement was attempted, without checking whether
                    // the insert succeeded.
                    return true;
                }
            }

            return false;
        }

        /// <summary>Selects contract by title</summary>
        public void SelectContract(string name, bool mergeSelection)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");
            name = name.ToUpper();
            var changed = false;

            // Merge mode toggles only the named contract; otherwise only contracts matching the
            // name (ignoring case) stay selected.
            if (mergeSelection)
            {
                int id;
                if (_contractNameMap.TryGetValue(name, out id))
                {
                    var contract = _contracts[_contractNameMap[name]];
                    // The toggle always counts as a change, so ContractChanged fires whenever the
                    // name is known.
                    contract.Selected = !contract.Selected;
                    changed = true;
                }
            }
            else
            {
                foreach (var contract in _contracts)
                {
                    var oldSelected = contract.Selected;
                    contract.Selected = (String.Compare(name, contract.Name, true) == 0);
                    changed |= (oldSelected != contract.Selected);
                }
            }

            if (changed)
                EventsHelper.SafeInvoke(ContractChanged, this, new GenericEventArgs<ContractData>());
        }

        /// <summary>Selects contract/range by index</summary>
        public void SelectContract(int index, bool mergeSelection)
        {
            // An out-of-range index changes nothing, including the existing selection.
            if (0 <= index && index < _contracts.Count)
            {
                var changed = false;
                if (mergeSelection)
                {
                    // invert selecion
                    var contract = _contracts[index];
                    contract.Selected = !contract.Selected;
                    changed = true;
                }
                else
                {
                    // clear/reselect
                    for (int i = 0; i < _contracts.Count; i++)
                    {
                        if (i == index)
                        {
                            if (!_contracts[i].Selected)
                            {
                                _contracts[i].Selected = true;
                                changed = true;
                            }
                        }
                        else
                        {
                            if (_contracts[i].Selected)
                            {
                                _contracts[i].Selected = false;
                                changed = true;
                            }
                        }
                    }
                }

                if (changed)
                    EventsHelper.SafeInvoke(ContractChanged, this, new GenericEventArgs<ContractData>());
            }
        }

        /// <summary>Selects contract/range by index</summary>
        public void SelectContract(int startIndex, int endIndex)
        {
            // Swaps reversed bounds, so (5, 2) selects indices 2 to 5 inclusive; every contract
            // outside the bounds is deselected.
            if (endIndex < startIndex)
            {
                var temp = endIndex;
                endIndex = startIndex;
                startIndex = temp;
            }

            var changed = false;
            for (int i = 0; i < _contracts.Count; i++)
            {
                var selected = (startIndex <= i && i <= endIndex);

                if (_contracts[i].Selected != selected)
                {
                    _contracts[i].Selected = selected;
                    changed = true;
                }
            }

            if (changed)
                EventsHelper.SafeInvoke(ContractChanged, this, new GenericEventArgs<ContractData>());
        }

        /// <summary>Selects all contract</summary>
        public void SelectAllContracts()
        {
            var changed = false;
            foreach (var contract in _contracts)
            {
                if(!contract.Selected)
                {
                    contract.Selected = true;
                    changed = true;
                }
            }

            if (changed)
                EventsHelper.SafeInvoke(ContractChanged, this, new GenericEventArgs<ContractData>());
        }

        /// <summary>Removes selected contracts</summary>
        public void RemoveSelectedContracts()
        {
            // Selected contracts are collected first, because removing them while enumerating
            // _contracts would change the collection under the loop.
            var removeList = new List<ContractData>();
            foreach (var contrac in _contracts)
            {
                if (contrac.Selected)
                    removeList.Add(contrac);
            }

            removeList.ForEach(delegate(ContractData contract)
            {
                // Removal goes through the id-or-name lookup; because the last contract cannot be
                // removed, one contract stays when all are selected.
                RemoveContract(contract.ContractId, contract.Name);
            });
        }
        
        /// <summary>Sets contracts to unselected state</summary>
        public void UnselectAllContracts()
        {
            var changed = false;
            foreach (var contract in _contracts)
            {
                // Records whether any contract was selected before clearing it, so the event fires
                // only on a real change.
                changed |= contract.Selected;
                contract.Selected = false;
            }

            if (changed)
                EventsHelper.SafeInvoke(ContractChanged, this, new GenericEventArgs<ContractData>());
        }

        /// <summary>Pastes contract from clipboard</summary>
        public void PasteContracts()
        {
            if (Clipboard.ContainsText())
            {
                // Pasted names go right after the last selected contract, or at the end when
                // nothing is selected.
                int index = getLastSelectedIndex();
                if (index == -1)
                    index = _contracts.Count;
                else
                    index++;

                // Splitting on both '\r' and '\n' turns each CRLF into an empty entry, which the
                // empty check below skips.
                foreach (var name in Clipboard.GetText().Split(Environment.NewLine.ToCharArray()))
                {
                    var cname = name.Trim();
                    cname = cname.Substring(0, Math.Min(CONTRACT_MAX_NAME_LEN, cname.Length));
                    // Existing names are skipped, and the index advances only after a successful
                    // insert, so pasted names keep their clipboard order.
                    if (!string.IsNullOrEmpty(cname) && !ContractExists(cname.ToUpper()) && InsertContract(cname.ToUpper(), index))
                        index = index + 1;
                }
            }
        }

        /// <summary>Copies contracts to clipboard</summary>
        public void CopyContracts()
        {
            var text = getClipboardReadyText();
            // With no selected contracts, the text is empty and the clipboard is left unchanged.
            if (!string.IsNullOrEmpty(text))
                Clipboard.SetDataObject(text);
        }

        /// <summary>Cut contracts to clipboard</summary>
        public void CutContracts()
        {
            // Copies first, because removal would clear the selection that CopyContracts reads.
            CopyContracts();
            RemoveSelectedContracts();
        }

        /// <summary>Gets selected contracts count</summary>
        public int GetSelectedCount()
        {
            var count = 0;
            foreach (var contract in _contracts)
            {
                if (contract.Selected)
                    count++;
            }
            return count;
        }

        #endregion

        #region Trail management

        /// <summary>Enables trail</summary>
        public void ActivateTrail(int id, int length)
        {
            // A non-positive length or an unknown curve id leaves the trail unchanged; an active
            // trail always uses DEFAULT_TRAIL_COLOR.
            if (length > 0)
            {
                var curve = findCurve(id);
                if (curve != null)
                    _trail.Activate(curve, DEFAULT_TRAIL_COLOR, length);
            }
        }

        /// <summary>Disables trail</summary>
        public void DeactivateTrail()
        {
            if (_trail.IsActive)
            {
                // The curve is read before deactivation so the CurveChanged event can carry it.
                var curve = _trail.Curve;
                _trail.Deactivate();
                EventsHelper.SafeInvoke(CurveChanged, this, new GenericEventArgs<CurveData>(curve));
            }
        }

        #endregion

        #region Resolve actions

        /// <summary>Resolves contract by contract id or name</summary>
        public void ResolveContract(int contractId, string name, string fullName, string displayName, string commodityName, DateTime expiration, double tickSize, DisplayScale displayScale, uint decimalDisplayPrecision)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");
            name = name.ToUpper();

            // Only the id and name are matched; a contract that is not found is ignored without an
            // event.
            var contract = getContractByNameOrId(contractId, name);
            if (contract != null)
            {
                // The full name is passed to Resolve in the name position.
                updateContractId(contract, contractId, fullName, displayName, commodityName, expiration, tickSize, displayScale, decimalDisplayPrecision);
                EventsHelper.SafeInvoke(ContractResolved, this, new GenericEventArgs<ContractData>(contract));
            }
        }
        
        /// <summary>Resolves contract error</summary>
        public void ResolveContractError(int contractId, string name, string errorMessage)
        {
            // A null name is allowed here; lookup then relies on the id, because getContractByName
            // returns null for null or empty names.
            name = (name != null) ? name.ToUpper() : null;

            var contract = getContractByNameOrId(contractId, name);
            if (contract != null)
            {
                contract.ResolveError(errorMessage);
                EventsHelper.SafeInvoke(ContractResolved, this, new GenericEventArgs<ContractData>(contract));
            }
        }

        #endregion        
        
        #region Clipboard members        

        /// <summary>Replaces the current set of contact with the new set of contracts</summary>
        public void ReplaceAllContracts(IEnumerable<Com.Contract> contracts)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(contracts, "contracts");

            // Removing everything still leaves one contract, because the last one cannot be
            // removed, so the first new contract replaces it at index 0.
            SelectAllContracts();
            RemoveSelectedContracts();

            var firstContract = true;
            foreach (Com.Contract contract in contracts)
            {
                // When the manager has no contracts, every incoming contract is appended; with an
                // empty input, the single leftover contract stays.
                if (firstContract && _contracts.Count > 0)
                    this.ReplaceContract(contract.ContractId, contract.RawName, 0);
                else
                    AddContract(contract.ContractId, contract.RawName);

                firstContract = false;
            }
        }

        /// <summary>Replaces the current set of contact with the new set of contracts</summary>
        public void ReplaceAllContracts(IEnumerable<string> names)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(names, "names");

            SelectAllContracts();
            RemoveSelectedContracts();

            var firstContract = true;
            foreach (string name in names)
            {
                if (firstContract && _contracts.Count > 0)
                    this.ReplaceContract(0, name, 0);
                else
                    AddContract(name);

                firstContract = false;
            }
        }

        #region --- private: ---

        /// <summary>
        /// Rebuilds maps
        /// </summary>
        private void rebuildMap()
        {
            // Every contract gets a name entry, but only contracts with a nonzero id get an id
            // entry.
            _contractNameMap.Clear();
            _contractIdMap.Clear();
            var index = 0;
            foreach (ContractData contract in _contracts)
            {
                _contractNameMap[contract.Name.ToUpper()] = index;
                if (contract.ContractId != 0)
                    _contractIdMap[contract.ContractId] = index;
                index++;
            }
        }

        private void updateContractId(ContractData contract, int contractId, string name, string displayName, string commodityName, DateTime expiration, double tickSize, DisplayScale displayScale, uint decimalDisplayPrecision)
        {            
            if (contract.ContractId != contractId)
            {
                // Moves the id entry from the old id to the new one, keeping the contract's index,
                // so values sent with the new id reach this contract.
                _contractIdMap.Remove(contract.ContractId);
                // Uses the contract's stored name as the key; this works because InsertContract
                // stores names upper-cased, matching the map keys.
                _contractIdMap[contractId] = _contractNameMap[contract.Name];
            }
            contract.Resolve(contractId, name, displayName, commodityName, expiration, tickSize, displayScale, decimalDisplayPrecision);
        }

        /// <summary>Finds curve by id</summary>
        private CurveData findCurve(int id)
        {
            return _curves.Find(delegate(CurveData curve) { return id == curve.Id; });
        }

        private Range<double>? getCurveRange(CurveData curve, Range<int> range)
        {
            Range<double>? rangeY = null;
            // Both bounds of the range are inclusive and are clipped to the curve's value count;
            // for example, Left 2 and Right 4 scan indices 2, 3 and 4.
            for (int i = range.Left; i < range.Right + 1 && i < curve.Values.Count; i++)
            {
                var value = curve.Values[i];
                // Line charts use only the last value, so open, high and low do not widen the
                // range.
                value = ((curve.ChartType == Com.ChartType.Line)) ? new OHLL(value.Last) : value;
                if (value.IsValid)
                {
                    if (rangeY == null)
                        rangeY = new Range<double>(value.Min, value.Max);
                    else
                        rangeY = new Range<double>(Math.Min(rangeY.Value.Left, value.Min), Math.Max(rangeY.Value.Right, value.Max));
                }
            }
            return rangeY;
        }

        private int getLastSelectedIndex()
        {
            for (int i = _contracts.Count - 1; i >= 0; i--)
            {
                if (_contracts[i].Selected)
                    return i;
            }
            return -1;
        }

        private string getClipboardReadyText()
        {
            var text = new StringBuilder();
            foreach (ContractData contrac in _contracts)
            {
                if (contrac.Selected)
                    text.AppendLine(contrac.Name);
            }
            return text.ToString();
        }

        private ContractData getContractByName(string name)
        {
            // Expects an already upper-cased name, since the map keys are upper-cased.
            return (String.IsNullOrEmpty(name) || !_contractNameMap.ContainsKey(name)) ? null : _contracts[_contractNameMap[name]];
        }

        private ContractData getContractById(int contractId)
        {
            // Id 0 means no id is known, so it never matches.
            if (contractId != 0)
            {
                foreach (var contract in _contracts)
                {
                    if(contract.ContractId == contractId)
                        return contract;
                }
            }
            return null;
        }        

        private ContractData getContractByNameOrId(int contractId, string name)
        {
            return getContractById(contractId) ?? getContractByName(name);
        }

        private Color? rgbToColor(uint rgb)
        {
            var color = new Color(rgb);
            // A zero alpha channel means no color, and null is returned.
            return (color.A != 0) ? (Color?)color : null;
        }

        #endregion

        #endregion

        #region Date format

        public bool IsDateFormatAllowed
        {
            get
            {
                // True only when there is at least one contract, every contract can use the date
                // format, and all contracts share the first contract's commodity name.
                IList<ContractData> contracts = this._contracts;
                if (contracts.Count > 0)
                {
                    string contractName = contracts[0].CommodityName;
                    for (int i = 0; i < contracts.Count; i++)
                    {
                        ContractData cdata = contracts[i];
                        if (!cdata.CanUseDateFormat
                            || cdata.CommodityName != contractName)
                        {
                            // Cannot use date
                            return false;
                        }
                    }
                    return true;
                }
                // An empty contract list returns false.
                return false;
            }
        }

        #endregion
        #endregion
        #region IDataManager Members

        /// <summary>
        /// Clears contracts and both maps and deactivates the trail without raising any event;
        /// curves and their value slots are left as they are.
        /// </summary>
        internal void ClearAll()
        {
            _contractNameMap.Clear();
            _contractIdMap.Clear();
            _contracts.Clear();
            _trail.Deactivate();
        }


        #endregion

        #region IDisposable Members

        /// <summary>
        /// The manager holds no unmanaged resources, so Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            // nothing to do
        }

        #endregion
    }
}
