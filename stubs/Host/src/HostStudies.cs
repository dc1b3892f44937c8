// Stand-in for the native host application (not part of this code and not rebuilt): the host's study
// objects (AutomationLib) its AO objects factory hands the study engine (025): study managers holding a
// chart's studies on a symbol and bar build specification, studies of the definitions of
// Config/Studies.csv with their curves and parameters, and the bar build specification, which also
// gives the chart's captions. The stand-in calculates no study; it holds what the client sets, and a
// study manager or bar build specification saves itself to bytes and loads itself back.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

using AutomationLib;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// A read-only list of the host's objects.
    /// </summary>
    public sealed class HostCollection : ICQGCollection
    {
        private readonly IList<object> _items;

        public HostCollection(IEnumerable<object> items)
        {
            _items = items.ToList();
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public object this[int index]
        {
            get { return _items[index]; }
        }
    }

    /// <summary>
    /// An expression: a symbol, or an output of a study on a symbol ("MA.MA(EPZ26)").
    /// </summary>
    public sealed class HostExpression : ICQGExpression
    {
        public HostExpression(string id)
        {
            ID = id;
        }

        public string ID { get; private set; }

        public string GetDisplayString()
        {
            return ID;
        }
    }

    /// <summary>
    /// A parameter of a study: its name, packed class and type (class in the low byte, type in the
    /// third byte) and value.
    /// </summary>
    public sealed class HostParameter : ICQGParameter
    {
        public HostParameter(string name, int type, string valueAsString)
        {
            Name = name;
            Type = type;
            ValueAsString = valueAsString;
        }

        public string Name { get; private set; }

        public int Type { get; private set; }

        public string ValueAsString { get; private set; }
    }

    /// <summary>
    /// An output of a study definition.
    /// </summary>
    public sealed class HostOutputDefinition : ICQGOutputDefinition
    {
        public HostOutputDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public int Visible
        {
            get { return 1; }
        }
    }

    /// <summary>
    /// A study definition of Config/Studies.csv: its type id, names, outputs and parameters with
    /// their defaults.
    /// </summary>
    public sealed class HostStudyDefinition : ICQGStudyDefinition
    {
        public HostStudyDefinition(Guid typeId, string name, string abbreviation, string[] outputs, IList<HostParameter> parameters)
        {
            TypeId = typeId;
            Name = name;
            Abbreviation = abbreviation;
            Outputs = outputs;
            Parameters = parameters;
        }

        public Guid TypeId { get; private set; }

        public string Name { get; private set; }

        public string Abbreviation { get; private set; }

        public string[] Outputs { get; private set; }

        /// <summary>The parameters, with their default values.</summary>
        public IList<HostParameter> Parameters { get; private set; }

        public string GUID
        {
            get { return TypeId.ToString("B").ToUpperInvariant(); }
        }

        public int Hidden
        {
            get { return 0; }
        }

        public int Custom
        {
            get { return 0; }
        }

        public int TradingSystem
        {
            get { return 0; }
        }

        public object GetOutputDefinitions()
        {
            return new HostCollection(Outputs.Select(output => (object)new HostOutputDefinition(output)));
        }
    }

    /// <summary>
    /// The curve of a study: one output per output of its definition, with its colour, and the
    /// conditions the client attaches.
    /// </summary>
    public sealed class HostCurve : ICQGCurve
    {
        private static readonly int[] Palette = { 0x0000FF, 0x00FF00, 0xFF0000, 0x00FFFF };

        private readonly HostStudy _study;
        private readonly int[] _colors;
        private readonly List<object> _conditions = new List<object>();

        internal HostCurve(HostStudy study)
        {
            _study = study;
            _colors = study.Definition.Outputs.Select((output, index) => Palette[index % Palette.Length]).ToArray();
        }

        public string Name
        {
            get { return _study.Abbreviation; }
        }

        public int Color
        {
            get { return _colors.Length == 0 ? 0 : _colors[0]; }
        }

        public int Offset
        {
            get { return 0; }
        }

        public int Hidden
        {
            get { return 0; }
        }

        public int SwitchedOff
        {
            get { return 0; }
        }

        public int HasColors
        {
            get { return 1; }
        }

        public int IsAttached
        {
            get { return _study.IsAttached; }
        }

        public int CanAddCondition
        {
            get { return 1; }
        }

        public int CanBeBaseForStudy
        {
            get { return 1; }
        }

        public int OutputCount
        {
            get { return _study.Definition.Outputs.Length; }
        }

        public string[] OutputName
        {
            get { return _study.Definition.Outputs.ToArray(); }
        }

        public string[] OutputTitle
        {
            get { return _study.Definition.Outputs.ToArray(); }
        }

        public string[] OutputGUID
        {
            get { return _study.Definition.Outputs.Select(output => _study.Definition.GUID).ToArray(); }
        }

        public int[] OutputColor
        {
            get { return _colors.ToArray(); }
        }

        public int[] OutputVisible
        {
            get { return _study.Definition.Outputs.Select(output => 1).ToArray(); }
        }

        public ICQGExpression[] OutputExpressionWithOffset
        {
            get { return Enumerable.Range(0, OutputCount).Select(get_OutputExpressionWithOffset).ToArray(); }
        }

        /// <summary>The conditions attached, in order.</summary>
        internal IList<object> ConditionList
        {
            get { return _conditions; }
        }

        public string get_OutputName(int index)
        {
            return _study.Definition.Outputs[index];
        }

        public int get_OutputVisible(int index)
        {
            return 1;
        }

        /// <summary>The output as an expression of the study on its manager's symbol.</summary>
        public ICQGExpression get_OutputExpressionWithOffset(int index)
        {
            return new HostExpression(string.Format(CultureInfo.InvariantCulture, "{0}.{1}({2})",
                _study.Abbreviation, _study.Definition.Outputs[index], _study.Symbol));
        }

        public void SetOutputColor(int index, int color)
        {
            _colors[index] = color;
        }

        /// <summary>The stand-in scales no output: the display specification stays as it is.</summary>
        public string ModifyOutputInfoScale(int index, int scale, string priceDisplaySpecificationJson, int hasAdjustedPriceScale)
        {
            return priceDisplaySpecificationJson;
        }

        public ICQGCollection Conditions
        {
            get { return new HostCollection(_conditions); }
        }

        public int AddCondition(ICQGConditionInstance condition)
        {
            _conditions.Add(condition);
            return 1;
        }

        public int SetConditions(object[] conditions)
        {
            _conditions.Clear();
            _conditions.AddRange(conditions ?? new object[0]);
            return 1;
        }

        public void RemoveCondition(string conditionGuid)
        {
            _conditions.RemoveAll(condition => ((ICQGConditionInstance)condition).GUID == conditionGuid);
        }

        public object GetStudy()
        {
            return _study;
        }

        /// <summary>The stand-in calculates no study, so its curves have no events to report.</summary>
        public void SetEventsHandler(ICQGObjectEvents handler)
        {
        }

        internal void SetColors(int[] colors)
        {
            Array.Copy(colors, _colors, Math.Min(colors.Length, _colors.Length));
        }
    }

    /// <summary>
    /// A study of a definition: its parameter values, curve and label number, and, once a study
    /// manager holds it, its base study and manager.
    /// </summary>
    public sealed class HostStudy : ICQGStudy
    {
        private static long _lastInstanceId;

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private readonly HostCurve _curve;
        private string _copiedSymbol;

        internal HostStudy(HostStudyDefinition definition, long instanceId)
        {
            Definition = definition;
            InstanceID = instanceId;
            NoteInstanceId(instanceId);
            foreach (HostParameter parameter in definition.Parameters)
            {
                _values[parameter.Name] = parameter.ValueAsString;
            }
            _curve = new HostCurve(this);
        }

        internal HostStudy(HostStudyDefinition definition)
            : this(definition, Interlocked.Increment(ref _lastInstanceId))
        {
        }

        internal HostStudyDefinition Definition { get; private set; }

        internal HostStudyManager Manager { get; set; }

        internal HostStudy BaseStudy { get; set; }

        internal HostCurve Curve
        {
            get { return _curve; }
        }

        /// <summary>
        /// The base symbol of the manager that holds the study; a detached copy keeps the symbol of
        /// the study it was copied from.
        /// </summary>
        internal string Symbol
        {
            get { return Manager == null ? _copiedSymbol : Manager.Symbol; }
        }

        public long InstanceID { get; private set; }

        public string Name
        {
            get { return Definition.Name; }
        }

        public string Abbreviation
        {
            get { return Definition.Abbreviation; }
        }

        public int LabelNumber { get; private set; }

        public int Deleted { get; internal set; }

        public int IsAttached
        {
            get { return Manager != null ? 1 : 0; }
        }

        public void SetLabelNumber(int labelNumber)
        {
            LabelNumber = labelNumber;
        }

        public ICQGStudyDefinition GetStudyDefinition()
        {
            return Definition;
        }

        public ICQGStudy GetBaseStudy()
        {
            return BaseStudy;
        }

        public ICQGCollection GetCurves()
        {
            return new HostCollection(new object[] { _curve });
        }

        public ICQGCollection GetParameters()
        {
            return new HostCollection(Definition.Parameters.Select(p => (object)new HostParameter(p.Name, p.Type, _values[p.Name])));
        }

        public string GetParameterValueAsString(string parameterName)
        {
            string value;
            return _values.TryGetValue(parameterName, out value) ? value : null;
        }

        public void SetParameterValueAsString(string parameterName, string value)
        {
            QUAREVIAUtils.VerifyArgument(_values.ContainsKey(parameterName), "The study {0} has no parameter {1}.", Abbreviation, parameterName);
            _values[parameterName] = value ?? string.Empty;
        }

        /// <summary>The stand-in's studies use no DIO components.</summary>
        public void GetDIOComponentGUIDs(ref string[] guids)
        {
            guids = new string[0];
        }

        /// <summary>The stand-in calculates no study; its values are the ones set.</summary>
        public void Update()
        {
        }

        /// <summary>A detached copy: the same definition, parameter values, label number, colours and conditions.</summary>
        public object Clone()
        {
            var clone = new HostStudy(Definition);
            clone.CopyFrom(this);
            return clone;
        }

        internal void CopyFrom(HostStudy study)
        {
            foreach (KeyValuePair<string, string> value in study._values)
            {
                _values[value.Key] = value.Value;
            }
            LabelNumber = study.LabelNumber;
            _copiedSymbol = study.Symbol;
            _curve.SetColors(study._curve.OutputColor);
            _curve.SetConditions(study._curve.ConditionList.ToArray());
        }

        internal void Save(BinaryWriter writer)
        {
            writer.Write(InstanceID);
            writer.Write(Definition.TypeId.ToString());
            writer.Write(BaseStudy == null ? 0L : BaseStudy.InstanceID);
            writer.Write(Deleted);
            writer.Write(LabelNumber);
            writer.Write(_values.Count);
            foreach (KeyValuePair<string, string> value in _values)
            {
                writer.Write(value.Key);
                writer.Write(value.Value);
            }
            int[] colors = _curve.OutputColor;
            writer.Write(colors.Length);
            foreach (int color in colors)
            {
                writer.Write(color);
            }
        }

        /// <summary>Reads a study <see cref="Save"/> wrote; the base study's instance id is returned.</summary>
        internal static HostStudy Load(BinaryReader reader, HostStudyDefinitions definitions, out long baseInstanceId)
        {
            long instanceId = reader.ReadInt64();
            var study = new HostStudy(definitions.Get(new Guid(reader.ReadString())), instanceId);
            baseInstanceId = reader.ReadInt64();
            study.Deleted = reader.ReadInt32();
            study.LabelNumber = reader.ReadInt32();
            int valueCount = reader.ReadInt32();
            for (int i = 0; i < valueCount; i++)
            {
                study._values[reader.ReadString()] = reader.ReadString();
            }
            var colors = new int[reader.ReadInt32()];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = reader.ReadInt32();
            }
            study._curve.SetColors(colors);
            return study;
        }

        /// <summary>New instance ids follow the highest one in use, loaded ones too.</summary>
        private static void NoteInstanceId(long instanceId)
        {
            long last;
            do
            {
                last = Interlocked.Read(ref _lastInstanceId);
            }
            while (instanceId > last && Interlocked.CompareExchange(ref _lastInstanceId, instanceId, last) != last);
        }
    }

    /// <summary>
    /// A chart's studies: the root study (the chart type) and the studies added on it, on a base
    /// symbol and bar build specification.
    /// </summary>
    public sealed class HostStudyManager : ICQGStudyManager
    {
        private const int SAVE_VERSION = 1;

        private readonly HostStudyDefinitions _definitions;
        private readonly List<HostStudy> _studies = new List<HostStudy>();
        private HostBarBuildSpec _barBuildSpec = new HostBarBuildSpec();
        private int _needToCheckBaseStudyCompatibility;

        public HostStudyManager(HostStudyDefinitions definitions)
        {
            _definitions = QUAREVIAUtils.EnsureArgumentNotNull(definitions, "definitions");
        }

        /// <summary>The base symbol, or null before one is set.</summary>
        public string Symbol { get; private set; }

        public object BarBuildSpec
        {
            get { return _barBuildSpec; }
        }

        public void SetBarBuildSpec(ICQGBarBuildSpec barBuildSpec)
        {
            _barBuildSpec = (HostBarBuildSpec)QUAREVIAUtils.EnsureArgumentNotNull(barBuildSpec, "barBuildSpec");
        }

        public object BaseSymbol
        {
            get { return Symbol == null ? null : new HostExpression(Symbol); }
        }

        public int SetBaseSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return 0;
            }
            Symbol = symbol;
            return 1;
        }

        public object Studies
        {
            get { return new HostCollection(_studies.Where(s => s.Deleted == 0)); }
        }

        public object GetRootStudy()
        {
            return _studies.FirstOrDefault(s => s.BaseStudy == null && s.Deleted == 0);
        }

        /// <summary>
        /// Adds a copy of the study on the base study; with no base, on the root study, or as the
        /// root when the manager has none.
        /// </summary>
        public object AddStudyClone(ICQGStudy study, ICQGStudy baseStudy)
        {
            var clone = (HostStudy)QUAREVIAUtils.EnsureArgumentNotNull(study, "study").Clone();
            clone.BaseStudy = (HostStudy)(baseStudy ?? GetRootStudy());
            clone.Manager = this;
            _studies.Add(clone);
            return clone;
        }

        /// <summary>As <see cref="AddStudyClone"/>: the stand-in's studies have no parameters to tune to their base.</summary>
        public object AddStudyCloneAndTuneParameters(ICQGStudy study, ICQGStudy baseStudy)
        {
            return AddStudyClone(study, baseStudy);
        }

        public void RemoveStudy(long instanceId)
        {
            _studies.Where(s => s.InstanceID == instanceId).ToList().ForEach(s => s.Deleted = 1);
        }

        public void UndeleteStudy(long instanceId)
        {
            _studies.Where(s => s.InstanceID == instanceId).ToList().ForEach(s => s.Deleted = 0);
        }

        /// <summary>Any study can be based on a study whose curve can be a base (all of the stand-in's).</summary>
        public int CheckBaseStudyCompatibility(ICQGStudy study, ICQGStudy baseStudy)
        {
            return baseStudy == null || ((HostStudy)baseStudy).Curve.CanBeBaseForStudy != 0 ? 1 : 0;
        }

        public int GetNeedToCheckBaseStudyCompatibility()
        {
            return _needToCheckBaseStudyCompatibility;
        }

        public void SetNeedToCheckBaseStudyCompatibility(int needToCheck)
        {
            _needToCheckBaseStudyCompatibility = needToCheck;
        }

        /// <summary>Writes the symbol, the bar build specification and the studies (deleted ones too).</summary>
        public void Save(ref byte[] data)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(SAVE_VERSION);
                writer.Write(Symbol ?? string.Empty);
                writer.Write(_needToCheckBaseStudyCompatibility);
                byte[] barBuildSpec = null;
                _barBuildSpec.Save(ref barBuildSpec);
                writer.Write(barBuildSpec.Length);
                writer.Write(barBuildSpec);
                writer.Write(_studies.Count);
                foreach (HostStudy study in _studies)
                {
                    study.Save(writer);
                }
                writer.Flush();
                data = stream.ToArray();
            }
        }

        /// <summary>Replaces the manager's content by what <see cref="Save"/> wrote.</summary>
        public void Load(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(QUAREVIAUtils.EnsureArgumentNotNull(data, "data"))))
            {
                int version = reader.ReadInt32();
                QUAREVIAUtils.Verify(version == SAVE_VERSION, "Not supported study manager data version {0}.", version);
                string symbol = reader.ReadString();
                Symbol = symbol.Length == 0 ? null : symbol;
                _needToCheckBaseStudyCompatibility = reader.ReadInt32();
                var barBuildSpec = new HostBarBuildSpec();
                barBuildSpec.Load(reader.ReadBytes(reader.ReadInt32()));
                _barBuildSpec = barBuildSpec;

                _studies.Clear();
                var baseIds = new List<long>();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    long baseId;
                    HostStudy study = HostStudy.Load(reader, _definitions, out baseId);
                    study.Manager = this;
                    _studies.Add(study);
                    baseIds.Add(baseId);
                }
                for (int i = 0; i < count; i++)
                {
                    _studies[i].BaseStudy = _studies.FirstOrDefault(s => s.InstanceID == baseIds[i]);
                }
            }
        }
    }

    /// <summary>
    /// A chart's bar build specification (interval in minutes, continuation, recalculation, session,
    /// tick filter, sales condition, close price mode, oldest date); it also gives the chart's
    /// captions from its root study.
    /// </summary>
    public sealed class HostBarBuildSpec : ICQGBarBuildSpec, ICQGChartInfo
    {
        private const int SAVE_VERSION = 1;

        private int _timeInterval = 5;
        private int _continuation;
        private int _contFutSpread;
        private int _distanceAdjust;
        private int _recalculationMode;
        private int _recalcCustomInMinutes;
        private string _sessionRestriction = string.Empty;
        private string _customSessionName = string.Empty;
        private string _defaultSymbolSession = string.Empty;
        private int _tickTypesFilter;
        private int _salesCondition;
        private string _closePriceMode = string.Empty;
        private DateTime _oldestDate = DateTime.MinValue;

        public void GetTimeInterval(out int timeInterval, out int continuation, out int contFutSpread, out int distanceAdjust)
        {
            timeInterval = _timeInterval;
            continuation = _continuation;
            contFutSpread = _contFutSpread;
            distanceAdjust = _distanceAdjust;
        }

        public void SetTimeInterval(int timeInterval, int continuation, int contFutSpread, int distanceAdjust)
        {
            _timeInterval = timeInterval;
            _continuation = continuation;
            _contFutSpread = contFutSpread;
            _distanceAdjust = distanceAdjust;
        }

        public void GetRecalculationMode(out int recalculationMode, out int recalcCustomInMinutes)
        {
            recalculationMode = _recalculationMode;
            recalcCustomInMinutes = _recalcCustomInMinutes;
        }

        public void SetRecalculationMode(int recalculationMode, int recalcCustomInMinutes)
        {
            _recalculationMode = recalculationMode;
            _recalcCustomInMinutes = recalcCustomInMinutes;
        }

        public string SessionRestriction
        {
            get { return _sessionRestriction; }
        }

        public void SetSessionRestriction(string sessionRestriction)
        {
            _sessionRestriction = sessionRestriction ?? string.Empty;
        }

        public string CustomSessionName
        {
            get { return _customSessionName; }
        }

        /// <summary>A custom session is named by the user; its type id is its name's.</summary>
        public string CustomSessionTypeId
        {
            get { return _customSessionName; }
        }

        public void SetCustomSessionName(string sessionName)
        {
            _customSessionName = sessionName ?? string.Empty;
        }

        public void ResetCustomSession()
        {
            _customSessionName = string.Empty;
        }

        public void SetDefaultSymbolSession(string symbol)
        {
            _defaultSymbolSession = symbol ?? string.Empty;
        }

        public int TickTypesFilter
        {
            get { return _tickTypesFilter; }
        }

        public void SetTickTypesFilter(int tickTypesFilter)
        {
            _tickTypesFilter = tickTypesFilter;
        }

        public int SalesCondition
        {
            get { return _salesCondition; }
        }

        public void SetSalesCondition(int salesCondition)
        {
            _salesCondition = salesCondition;
        }

        public string ClosePriceMode
        {
            get { return _closePriceMode; }
        }

        public void SetClosePriceMode(string closePriceMode)
        {
            _closePriceMode = closePriceMode ?? string.Empty;
        }

        public DateTime OldestDate
        {
            get { return _oldestDate; }
        }

        public void SetOldestDate(DateTime oldestDate)
        {
            _oldestDate = oldestDate;
        }

        /// <summary>1 when the other specification saves to the same bytes.</summary>
        public int IsEqual(ICQGBarBuildSpec other)
        {
            if (other == null)
            {
                return 0;
            }
            byte[] mine = null;
            byte[] theirs = null;
            Save(ref mine);
            other.Save(ref theirs);
            return mine.SequenceEqual(theirs) ? 1 : 0;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public void Save(ref byte[] data)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(SAVE_VERSION);
                writer.Write(_timeInterval);
                writer.Write(_continuation);
                writer.Write(_contFutSpread);
                writer.Write(_distanceAdjust);
                writer.Write(_recalculationMode);
                writer.Write(_recalcCustomInMinutes);
                writer.Write(_sessionRestriction);
                writer.Write(_customSessionName);
                writer.Write(_defaultSymbolSession);
                writer.Write(_tickTypesFilter);
                writer.Write(_salesCondition);
                writer.Write(_closePriceMode);
                writer.Write(_oldestDate.Ticks);
                writer.Flush();
                data = stream.ToArray();
            }
        }

        public void Load(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(QUAREVIAUtils.EnsureArgumentNotNull(data, "data"))))
            {
                int version = reader.ReadInt32();
                QUAREVIAUtils.Verify(version == SAVE_VERSION, "Not supported bar build specification data version {0}.", version);
                _timeInterval = reader.ReadInt32();
                _continuation = reader.ReadInt32();
                _contFutSpread = reader.ReadInt32();
                _distanceAdjust = reader.ReadInt32();
                _recalculationMode = reader.ReadInt32();
                _recalcCustomInMinutes = reader.ReadInt32();
                _sessionRestriction = reader.ReadString();
                _customSessionName = reader.ReadString();
                _defaultSymbolSession = reader.ReadString();
                _tickTypesFilter = reader.ReadInt32();
                _salesCondition = reader.ReadInt32();
                _closePriceMode = reader.ReadString();
                _oldestDate = new DateTime(reader.ReadInt64());
            }
        }

        /// <summary>"5 min Bar", or with the symbol "EPZ26 5 min Bar".</summary>
        public string GetShortCaption(ICQGBarBuildSpec barBuildSpec, ICQGStudy rootStudy, short considerSymbol = 0)
        {
            return caption((HostBarBuildSpec)barBuildSpec, (HostStudy)rootStudy, considerSymbol, rootStudy.Abbreviation);
        }

        /// <summary>"5 min Bar", or with the symbol "EPZ26 5 min Bar", with the root study's full name.</summary>
        public string GetLongCaption(ICQGBarBuildSpec barBuildSpec, ICQGStudy rootStudy, short considerSymbol = 0)
        {
            return caption((HostBarBuildSpec)barBuildSpec, (HostStudy)rootStudy, considerSymbol, rootStudy.Name);
        }

        private static string caption(HostBarBuildSpec barBuildSpec, HostStudy rootStudy, short considerSymbol, string studyName)
        {
            string text = string.Format(CultureInfo.InvariantCulture, "{0} min {1}", barBuildSpec._timeInterval, studyName);
            return considerSymbol != 0 && rootStudy.Symbol != null ? rootStudy.Symbol + " " + text : text;
        }
    }

    /// <summary>
    /// A symbol's session association of Config/SymbolSessions.csv.
    /// </summary>
    public sealed class HostSymbolSessionAssociation : ICQGSymbolSessionAssociation
    {
        public HostSymbolSessionAssociation(string guid, int forAll, string symbol, string sessionName)
        {
            GUID = guid;
            ForAll = forAll;
            Symbol = symbol;
            SessionName = sessionName;
        }

        public string GUID { get; private set; }

        public int ForAll { get; private set; }

        public string Symbol { get; private set; }

        public string SessionName { get; private set; }
    }

    /// <summary>
    /// The symbol/session associations the user chose (Config/SymbolSessions.csv): by id, and by
    /// symbol (an association for all symbols answers any symbol with none of its own).
    /// </summary>
    public sealed class HostSymbolSessionAssociations : ICQGSymbolSessionAssociationManager
    {
        private readonly List<HostSymbolSessionAssociation> _associations = new List<HostSymbolSessionAssociation>();

        /// <summary>
        /// Reads the associations of the file (lines starting with ';' are comments).
        /// </summary>
        public HostSymbolSessionAssociations(string fileName)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith(";", StringComparison.Ordinal))
                {
                    continue;
                }
                string[] f = line.Split(',');
                _associations.Add(new HostSymbolSessionAssociation(f[0].Trim(), int.Parse(f[1], CultureInfo.InvariantCulture), f[2].Trim(), f[3].Trim()));
            }
        }

        public object GetByGUID(string guid)
        {
            Guid id = new Guid(guid);
            return _associations.FirstOrDefault(a => new Guid(a.GUID) == id);
        }

        public object GetBySymbol(string symbol)
        {
            return _associations.FirstOrDefault(a => a.ForAll == 0 && string.Equals(a.Symbol, symbol, StringComparison.OrdinalIgnoreCase))
                ?? _associations.FirstOrDefault(a => a.ForAll != 0);
        }
    }
}
