// Test doubles of the host's study objects (AutomationLib): a study manager holding studies, their
// curves and outputs in memory, and the factory that hands them to the study engine.
using System;
using System.Collections.Generic;
using System.Linq;
using AutomationLib;
using QUAREVIA.Framework.Service.AoObjectsFactory;

namespace StudyEngine.Tests
{
    /// <summary>
    /// Items are copied at construction, so later changes to the source, such as a curve's
    /// conditions or a study's curves, do not reach a collection already handed out.
    /// </summary>
    internal sealed class FakeCollection : ICQGCollection
    {
        private readonly IList<object> _items;
        public FakeCollection(IEnumerable<object> items) { _items = items.ToList(); }
        public int Count => _items.Count;
        public object this[int index] => _items[index];
    }

    internal sealed class FakeExpression : ICQGExpression
    {
        /// <summary>
        /// The id doubles as the display string.
        /// </summary>
        public FakeExpression(string id) { ID = id; }
        public string ID { get; }
        public string GetDisplayString() => ID;
    }

    internal sealed class FakeOutputDefinition : ICQGOutputDefinition
    {
        public FakeOutputDefinition(string name) { Name = name; }
        public string Name { get; }
        /// <summary>
        /// Every output definition reports itself visible.
        /// </summary>
        public int Visible => 1;
    }

    internal sealed class FakeStudyDefinition : ICQGStudyDefinition
    {
        private readonly string[] _outputs;
        /// <summary>
        /// Keeps the type id as an upper-case braced string; lookups parse it back to a Guid, so
        /// the case and format of a requested id do not matter.
        /// </summary>
        public FakeStudyDefinition(Guid typeId, params string[] outputs) { GUID = typeId.ToString("B").ToUpperInvariant(); _outputs = outputs; }
        public string GUID { get; }
        public int Hidden => 0;
        public int Custom => 0;
        public int TradingSystem => 0;
        /// <summary>
        /// Builds new output definition objects on each call, in the order given to the
        /// constructor.
        /// </summary>
        public object GetOutputDefinitions() => new FakeCollection(_outputs.Select(o => (object)new FakeOutputDefinition(o)));
    }

    internal sealed class FakeStudyDefinitionManager : ICQGStudyDefinitionManager
    {
        public readonly List<FakeStudyDefinition> Definitions = new List<FakeStudyDefinition>();
        /// <summary>
        /// Parses both sides, so any Guid string format matches; null when no definition has the
        /// type, and an unparsable string throws FormatException.
        /// </summary>
        public object GetStudyDefinitionByGUID(string guid) =>
            Definitions.FirstOrDefault(d => new Guid(d.GUID) == new Guid(guid));
    }

    /// <summary>A curve: one output per name; output i is the expression "{symbol}|{study}.{curve}.{name}".</summary>
    internal sealed class FakeCurve : ICQGCurve
    {
        /// <summary>
        /// Owning study; supplies the manager's symbol and the abbreviation for output expression
        /// ids.
        /// </summary>
        private readonly FakeStudy _study;
        private readonly string[] _outputs;
        /// <summary>
        /// One colour slot per output, starting at zero and changed only through SetOutputColor;
        /// OutputColor returns this same array.
        /// </summary>
        private readonly int[] _colors;
        /// <summary>
        /// Condition instances in insertion order; Conditions hands out a copy.
        /// </summary>
        private readonly List<object> _conditions = new List<object>();

        public FakeCurve(FakeStudy study, string name, params string[] outputs)
        {
            _study = study; Name = name; _outputs = outputs; _colors = new int[outputs.Length];
        }

        public string Name { get; }
        public int Color => 0x0000FF;
        public int Offset => 0;
        public int Hidden => 0;
        public int SwitchedOff => 0;
        public int HasColors => 1;
        public int IsAttached => 1;
        public int CanAddCondition => 1;
        public int CanBeBaseForStudy => 1;
        public int OutputCount => _outputs.Length;
        public string[] OutputName => _outputs;
        public string[] OutputTitle => _outputs;
        /// <summary>
        /// Every output reports the empty Guid in braced form.
        /// </summary>
        public string[] OutputGUID => _outputs.Select(o => Guid.Empty.ToString("B")).ToArray();
        public int[] OutputColor => _colors;
        public int[] OutputVisible => _outputs.Select(o => 1).ToArray();
        /// <summary>
        /// Rebuilt on each read, so ids reflect the study's current manager and symbol.
        /// </summary>
        public ICQGExpression[] OutputExpressionWithOffset => _outputs.Select((o, i) => get_OutputExpressionWithOffset(i)).ToArray();
        public string get_OutputName(int index) => _outputs[index];
        public int get_OutputVisible(int index) => 1;
        /// <summary>
        /// Example: symbol "EP", abbreviation "SMA", curve "Curve", output "Value" give
        /// "EP|SMA.Curve.Value". Without a manager the null symbol concatenates as empty, giving
        /// "|SMA.Curve.Value".
        /// </summary>
        public ICQGExpression get_OutputExpressionWithOffset(int index) =>
            new FakeExpression(_study.Manager?.Symbol + "|" + _study.Abbreviation + "." + Name + "." + _outputs[index]);
        /// <summary>
        /// An index outside the outputs throws IndexOutOfRangeException.
        /// </summary>
        public void SetOutputColor(int index, int color) => _colors[index] = color;
        /// <summary>
        /// Returns the specification string unchanged and stores nothing; scale and the adjustment
        /// flag are ignored.
        /// </summary>
        public string ModifyOutputInfoScale(int index, int scale, string priceDisplaySpecificationJson, int hasAdjustedPriceScale) => priceDisplaySpecificationJson;
        public ICQGCollection Conditions => new FakeCollection(_conditions);
        public int AddCondition(ICQGConditionInstance condition) { _conditions.Add(condition); return 1; }
        /// <summary>
        /// Replaces all conditions, keeping the given order.
        /// </summary>
        public int SetConditions(object[] conditions) { _conditions.Clear(); _conditions.AddRange(conditions); return 1; }
        /// <summary>
        /// Every stored item must be an ICQGConditionInstance or the cast throws; all conditions
        /// with a matching GUID are removed.
        /// </summary>
        public void RemoveCondition(string conditionGuid) => _conditions.RemoveAll(c => ((ICQGConditionInstance)c).GUID == conditionGuid);
        public object GetStudy() => _study;
        /// <summary>The handler the curve reports its changes to.</summary>
        public ICQGObjectEvents EventsHandler { get; private set; }
        /// <summary>
        /// Only stores the handler; nothing in these fakes calls it.
        /// </summary>
        public void SetEventsHandler(ICQGObjectEvents handler) => EventsHandler = handler;
    }

    internal sealed class FakeStudy : ICQGStudy
    {
        /// <summary>
        /// Shared by every FakeStudy in the process and pre-incremented, so the first study created
        /// gets 101 and ids keep rising across tests.
        /// </summary>
        private static long _nextInstanceId = 100;
        private readonly FakeStudyDefinition _definition;
        /// <summary>
        /// Parameter values by name; an unset name reads as null.
        /// </summary>
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();
        public readonly List<FakeCurve> Curves = new List<FakeCurve>();

        public FakeStudy(FakeStudyDefinition definition, string abbreviation, FakeStudy baseStudy)
        {
            _definition = definition; Abbreviation = abbreviation; Name = abbreviation; BaseStudy = baseStudy;
            // Every construction, Clone included, takes a new id, so a clone never shares its
            // source's InstanceID.
            InstanceID = ++_nextInstanceId;
        }

        public FakeStudy BaseStudy { get; set; }
        /// <summary>
        /// Set when a manager adds the study; while null, output expression ids have an empty
        /// symbol part.
        /// </summary>
        public FakeStudyManager Manager { get; set; }
        public long InstanceID { get; }
        public string Name { get; }
        public string Abbreviation { get; }
        public int LabelNumber { get; private set; }
        /// <summary>
        /// Soft-delete flag: RemoveStudy sets 1 and UndeleteStudy sets 0; deleted studies stay in
        /// StudyList but are hidden from Studies and GetRootStudy.
        /// </summary>
        public int Deleted { get; set; }
        public int IsAttached => 1;
        public void SetLabelNumber(int labelNumber) => LabelNumber = labelNumber;
        public ICQGStudyDefinition GetStudyDefinition() => _definition;
        public ICQGStudy GetBaseStudy() => BaseStudy;
        public ICQGCollection GetCurves() => new FakeCollection(Curves);
        /// <summary>
        /// Exposes no parameter objects, though values stored with SetParameterValueAsString can be
        /// read back by name.
        /// </summary>
        public ICQGCollection GetParameters() => new FakeCollection(new object[0]);
        public string GetParameterValueAsString(string parameterName) => _parameters.TryGetValue(parameterName, out var v) ? v : null;
        public void SetParameterValueAsString(string parameterName, string value) => _parameters[parameterName] = value;
        public void GetDIOComponentGUIDs(ref string[] guids) => guids = new string[0];
        public void Update() { }
        /// <summary>
        /// Copies the definition, abbreviation and each curve's name and outputs. The base study,
        /// manager, parameters, label number, deleted flag, colours and conditions stay at their
        /// defaults.
        /// </summary>
        public object Clone()
        {
            var clone = new FakeStudy(_definition, Abbreviation, null);
            foreach (var curve in Curves)
                clone.Curves.Add(new FakeCurve(clone, curve.Name, curve.OutputName));
            return clone;
        }
    }

    internal sealed class FakeBarBuildSpec : ICQGBarBuildSpec, ICQGChartInfo
    {
        /// <summary>
        /// The time interval starts at 1; the recalculation values start at 0.
        /// </summary>
        private int _timeInterval = 1, _recalculationMode, _recalcCustom;
        public void GetTimeInterval(out int timeInterval, out int continuation, out int contFutSpread, out int distanceAdjust)
        { timeInterval = _timeInterval; continuation = 0; contFutSpread = 0; distanceAdjust = 0; }
        /// <summary>
        /// Only the interval is kept; the other three arguments are dropped and read back as 0.
        /// </summary>
        public void SetTimeInterval(int timeInterval, int continuation, int contFutSpread, int distanceAdjust) => _timeInterval = timeInterval;
        public void GetRecalculationMode(out int recalculationMode, out int recalcCustomInMinutes)
        { recalculationMode = _recalculationMode; recalcCustomInMinutes = _recalcCustom; }
        public void SetRecalculationMode(int recalculationMode, int recalcCustomInMinutes) { _recalculationMode = recalculationMode; _recalcCustom = recalcCustomInMinutes; }
        public string SessionRestriction { get; private set; } = string.Empty;
        public void SetSessionRestriction(string sessionRestriction) => SessionRestriction = sessionRestriction;
        public string CustomSessionName { get; private set; } = string.Empty;
        public string CustomSessionTypeId => string.Empty;
        public void SetCustomSessionName(string sessionName) => CustomSessionName = sessionName;
        public void ResetCustomSession() => CustomSessionName = string.Empty;
        public void SetDefaultSymbolSession(string symbol) { }
        public int TickTypesFilter { get; private set; }
        public void SetTickTypesFilter(int tickTypesFilter) => TickTypesFilter = tickTypesFilter;
        public int SalesCondition { get; private set; }
        public void SetSalesCondition(int salesCondition) => SalesCondition = salesCondition;
        public string ClosePriceMode { get; private set; } = string.Empty;
        public void SetClosePriceMode(string closePriceMode) => ClosePriceMode = closePriceMode;
        public DateTime OldestDate { get; private set; }
        public void SetOldestDate(DateTime oldestDate) => OldestDate = oldestDate;
        /// <summary>
        /// Compares only the time interval, and only against another FakeBarBuildSpec; anything
        /// else gives 0.
        /// </summary>
        public int IsEqual(ICQGBarBuildSpec other) => other is FakeBarBuildSpec o && o._timeInterval == _timeInterval ? 1 : 0;
        /// <summary>
        /// A shallow copy: every field is a value type or string, so the copy changes
        /// independently.
        /// </summary>
        public object Clone() => MemberwiseClone();
        /// <summary>
        /// Saves only the interval's low byte, e.g. 300 saves as 44.
        /// </summary>
        public void Save(ref byte[] data) => data = new[] { (byte)_timeInterval };
        /// <summary>
        /// Reads the first byte only; an empty array throws IndexOutOfRangeException.
        /// </summary>
        public void Load(byte[] data) => _timeInterval = data[0];
        /// <summary>
        /// Captions come from the root study alone; the spec argument and symbol flag are ignored.
        /// </summary>
        public string GetShortCaption(ICQGBarBuildSpec barBuildSpec, ICQGStudy rootStudy, short considerSymbol = 0) => rootStudy.Abbreviation;
        public string GetLongCaption(ICQGBarBuildSpec barBuildSpec, ICQGStudy rootStudy, short considerSymbol = 0) => rootStudy.Name;
    }

    internal sealed class FakeStudyManager : ICQGStudyManager
    {
        private readonly FakeHost _host;
        /// <summary>
        /// Every study ever added, soft-deleted ones included.
        /// </summary>
        public readonly List<FakeStudy> StudyList = new List<FakeStudy>();
        private ICQGBarBuildSpec _barBuildSpec = new FakeBarBuildSpec();
        private string _symbol;
        private int _needToCheck;

        public FakeStudyManager(FakeHost host) { _host = host; }

        /// <summary>
        /// Starts with its own FakeBarBuildSpec; SetBarBuildSpec stores the given reference without
        /// cloning.
        /// </summary>
        public object BarBuildSpec => _barBuildSpec;
        public void SetBarBuildSpec(ICQGBarBuildSpec barBuildSpec) => _barBuildSpec = barBuildSpec;
        public string Symbol => _symbol;
        /// <summary>
        /// A new FakeExpression over the symbol on each read, or null before SetBaseSymbol.
        /// </summary>
        public object BaseSymbol => _symbol == null ? null : new FakeExpression(_symbol);
        public int SetBaseSymbol(string symbol) { _symbol = symbol; return 1; }
        public object Studies => new FakeCollection(StudyList.Where(s => s.Deleted == 0));
        /// <summary>
        /// The first non-deleted study without a base, in insertion order; null if there is none.
        /// </summary>
        public object GetRootStudy() => StudyList.FirstOrDefault(s => s.BaseStudy == null && s.Deleted == 0);
        public object AddStudyClone(ICQGStudy study, ICQGStudy baseStudy)
        {
            var clone = (FakeStudy)study.Clone();
            // An explicit base wins. Otherwise the current root becomes the base, unless the list
            // is empty, in which case the clone becomes the root. Example: on an empty manager the
            // first clone gets a null base; a second clone with a null base is based on the first.
            // If every study is deleted, GetRootStudy gives null and the clone also becomes a
            // root.
            clone.BaseStudy = (FakeStudy)(baseStudy ?? (StudyList.Count == 0 ? null : (ICQGStudy)GetRootStudy()));
            clone.Manager = this;
            StudyList.Add(clone);
            return clone;
        }
        /// <summary>
        /// Parameters are not tuned; this does exactly what AddStudyClone does.
        /// </summary>
        public object AddStudyCloneAndTuneParameters(ICQGStudy study, ICQGStudy baseStudy) => AddStudyClone(study, baseStudy);
        /// <summary>
        /// Marks every study with the id deleted instead of removing it, so UndeleteStudy can
        /// restore it; an unknown id changes nothing.
        /// </summary>
        public void RemoveStudy(long instanceId) => StudyList.Where(s => s.InstanceID == instanceId).ToList().ForEach(s => s.Deleted = 1);
        public void UndeleteStudy(long instanceId) => StudyList.Where(s => s.InstanceID == instanceId).ToList().ForEach(s => s.Deleted = 0);
        /// <summary>
        /// Every study and base pair is reported compatible.
        /// </summary>
        public int CheckBaseStudyCompatibility(ICQGStudy study, ICQGStudy baseStudy) => 1;
        public int GetNeedToCheckBaseStudyCompatibility() => _needToCheck;
        public void SetNeedToCheckBaseStudyCompatibility(int needToCheck) => _needToCheck = needToCheck;
        /// <summary>
        /// Persisting the manager is not faked; both Save and Load throw.
        /// </summary>
        public void Save(ref byte[] data) => throw new NotSupportedException();
        public void Load(byte[] data) => throw new NotSupportedException();
    }

    /// <summary>The host's object factory, over the fakes above.</summary>
    internal sealed class FakeHost : IAoObjectsFactory
    {
        /// <summary>
        /// Shared by every manager this factory creates; CreateQuareviaStudy and
        /// GetQuareviaStudyDefenitionManager both use it.
        /// </summary>
        public readonly FakeStudyDefinitionManager DefinitionManager = new FakeStudyDefinitionManager();
        public readonly List<FakeStudyManager> StudyManagers = new List<FakeStudyManager>();

        /// <summary>Adds a study type whose one curve has the given outputs.</summary>
        public FakeStudyDefinition AddDefinition(Guid typeId, params string[] outputs)
        {
            // Registers the type for CreateQuareviaStudy and GetStudyDefinitionByGUID; adding the
            // same type id twice keeps both, and lookups return the first.
            var definition = new FakeStudyDefinition(typeId, outputs);
            DefinitionManager.Definitions.Add(definition);
            return definition;
        }

        /// <summary>A host study manager on the symbol holding a root study of the definition, named by abbreviation.</summary>
        public FakeStudyManager CreateStudyManager(string symbol, FakeStudyDefinition rootDefinition, string abbreviation)
        {
            // Built directly instead of through CreateQuareviaStudyManager, so it does not appear
            // in StudyManagers.
            var manager = new FakeStudyManager(this);
            manager.SetBaseSymbol(symbol);
            // The root is created here rather than cloned, so it keeps its creation InstanceID and
            // skips AddStudyClone's base rule.
            var root = CreateStudy(rootDefinition, abbreviation, null);
            root.Manager = manager;
            manager.StudyList.Add(root);
            return manager;
        }

        public FakeStudy CreateStudy(FakeStudyDefinition definition, string abbreviation, FakeStudy baseStudy)
        {
            var study = new FakeStudy(definition, abbreviation, baseStudy);
            var outputs = ((FakeCollection)definition.GetOutputDefinitions());
            // One curve named "Curve" whose outputs copy the definition's output names in order;
            // outputs "Value" and "Signal" become outputs 0 and 1.
            study.Curves.Add(new FakeCurve(study, "Curve", Enumerable.Range(0, outputs.Count).Select(i => ((ICQGOutputDefinition)outputs[i]).Name).ToArray()));
            return study;
        }

        public ICQGApplication GetQuareviaApplication() => new QUAREVIAApplicationClass();
        /// <summary>
        /// Factory members the tests do not use return null.
        /// </summary>
        public IQUAREVIAAlertManager GetQuareviaAlertManager() => null;
        public ICQGStudyDefinitionManager GetQuareviaStudyDefenitionManager() => DefinitionManager;
        public ICQGSymbolSessionAssociationManager GetSymbolSessionAssociationManager() => null;
        public ICQGStudyManager CreateQuareviaStudyManager()
        {
            var manager = new FakeStudyManager(this);
            // Recorded so tests can reach the managers the engine creates.
            StudyManagers.Add(manager);
            return manager;
        }
        public ICQGStudy CreateQuareviaStudy(Guid studyTypeId)
        {
            var definition = DefinitionManager.Definitions.FirstOrDefault(d => new Guid(d.GUID) == studyTypeId);
            // An unknown type gives null. A known type gets "S" plus the first four hex digits of
            // the lower-case "N" form of its id, so an id starting 1a2b gives "S1a2b".
            return definition == null ? null : CreateStudy(definition, "S" + studyTypeId.ToString("N").Substring(0, 4), null);
        }
        public ICQGBarBuildSpec CreateQuareviaBarBuildSpec() => new FakeBarBuildSpec();
        public ICQGSubscriptionManager CreateQuareviaSubscriptionManager() => null;
        public ICQGAddStudyDialog CreateQuareviaAddStudyDialog() => null;
        public ICQGRemoveStudyDialog CreateQuareviaRemoveStudyDialog() => null;
        public IQUAREVIAModifyStudyDialog CreateQuareviaModifyStudyDialog() => null;
        public IQUAREVIAChartModifyDialog CreateQuareviaChartModifyDialog() => null;
        public IQUAREVIAConditionDialog CreateQuareviaConditionDialog() => null;
        public IQUAREVIAFormulaDialog CreateQuareviaFormulaDialog() => null;
        public ICQGMarkItShapePicker CreateQuareviaMarkItShapePicker() => null;
        public ICQGMarkItShapeDrawer CreateQuareviaMarkItShapeDrawer() => null;
    }
}
