// Stand-in for AutomationLib, the host application's automation type library (studies, charts, views;
// a COM type library of the native host). Studies, their curves, conditions and parameters. The library's
// booleans are ints (non-zero is true); objects typed object are cast by the caller.
namespace AutomationLib
{
    /// <summary>Read-only collection of the library's objects.</summary>
    public interface ICQGCollection
    {
        int Count { get; }
        object this[int index] { get; }
    }

    /// <summary>Expression of a symbol, curve output or condition.</summary>
    public interface ICQGExpression
    {
        string ID { get; }
        string GetDisplayString();
    }

    /// <summary>Parameter of a study or condition.</summary>
    public interface ICQGParameter
    {
        string Name { get; }
        /// <summary>Packed: class in the low byte, type in the third byte.</summary>
        int Type { get; }
        string ValueAsString { get; }
    }

    /// <summary>Condition attached to a curve.</summary>
    public interface ICQGConditionInstance
    {
        string GUID { get; }
        string Name { get; }
        string Title { get; }
        int Color { get; }
        int DisplaySymbol { get; }
        /// <summary>The condition's <see cref="ICQGExpression"/>.</summary>
        object Expression { get; }
        ICQGCollection GetParameters();
        void SetColor(int color);
        void SetDisplaySymbol(int displaySymbol);
    }

    /// <summary>Output definition of a study definition.</summary>
    public interface ICQGOutputDefinition
    {
        string Name { get; }
        int Visible { get; }
    }

    /// <summary>Definition (type) of a study.</summary>
    public interface ICQGStudyDefinition
    {
        string GUID { get; }
        int Hidden { get; }
        int Custom { get; }
        int TradingSystem { get; }
        /// <summary>An <see cref="ICQGCollection"/> of <see cref="ICQGOutputDefinition"/>.</summary>
        object GetOutputDefinitions();
    }

    /// <summary>Study definitions by id.</summary>
    public interface ICQGStudyDefinitionManager
    {
        /// <summary>The <see cref="ICQGStudyDefinition"/> with the given id.</summary>
        object GetStudyDefinitionByGUID(string guid);
    }

    /// <summary>Curve of a study: its outputs (indexed by output number) and conditions.</summary>
    public interface ICQGCurve
    {
        string Name { get; }
        int Color { get; }
        int Offset { get; }
        int Hidden { get; }
        int SwitchedOff { get; }
        int HasColors { get; }
        int IsAttached { get; }
        int CanAddCondition { get; }
        int CanBeBaseForStudy { get; }
        int OutputCount { get; }
        string[] OutputName { get; }
        string[] OutputTitle { get; }
        string[] OutputGUID { get; }
        int[] OutputColor { get; }
        int[] OutputVisible { get; }
        ICQGExpression[] OutputExpressionWithOffset { get; }
        string get_OutputName(int index);
        int get_OutputVisible(int index);
        ICQGExpression get_OutputExpressionWithOffset(int index);
        void SetOutputColor(int index, int color);
        /// <summary>Applies the price scale to an output's display specification (JSON in, JSON out).</summary>
        string ModifyOutputInfoScale(int index, int scale, string priceDisplaySpecificationJson, int hasAdjustedPriceScale);
        ICQGCollection Conditions { get; }
        int AddCondition(ICQGConditionInstance condition);
        int SetConditions(object[] conditions);
        void RemoveCondition(string conditionGuid);
        /// <summary>The <see cref="ICQGStudy"/> the curve belongs to.</summary>
        object GetStudy();
        /// <summary>Sets or (with null) clears the handler of the curve's events.</summary>
        void SetEventsHandler(ICQGObjectEvents handler);
    }

    /// <summary>Study instance.</summary>
    public interface ICQGStudy
    {
        long InstanceID { get; }
        string Name { get; }
        string Abbreviation { get; }
        int LabelNumber { get; }
        int Deleted { get; }
        int IsAttached { get; }
        void SetLabelNumber(int labelNumber);
        ICQGStudyDefinition GetStudyDefinition();
        /// <summary>The study this one is based on, or null.</summary>
        ICQGStudy GetBaseStudy();
        ICQGCollection GetCurves();
        ICQGCollection GetParameters();
        string GetParameterValueAsString(string parameterName);
        void SetParameterValueAsString(string parameterName, string value);
        void GetDIOComponentGUIDs(ref string[] guids);
        void Update();
        /// <summary>A detached copy (an <see cref="ICQGStudy"/>).</summary>
        object Clone();
    }

    /// <summary>Studies of a chart on one symbol and bar build specification.</summary>
    public interface ICQGStudyManager
    {
        /// <summary>The <see cref="ICQGBarBuildSpec"/>.</summary>
        object BarBuildSpec { get; }
        void SetBarBuildSpec(ICQGBarBuildSpec barBuildSpec);
        /// <summary>The base symbol's <see cref="ICQGExpression"/>.</summary>
        object BaseSymbol { get; }
        /// <returns>Non-zero when the symbol was set.</returns>
        int SetBaseSymbol(string symbol);
        /// <summary>An <see cref="ICQGCollection"/> of <see cref="ICQGStudy"/>.</summary>
        object Studies { get; }
        /// <summary>The root <see cref="ICQGStudy"/>.</summary>
        object GetRootStudy();
        /// <summary>Adds a copy of a study on top of a base study (null: the root); returns the added <see cref="ICQGStudy"/>.</summary>
        object AddStudyClone(ICQGStudy study, ICQGStudy baseStudy);
        /// <summary>Like <see cref="AddStudyClone"/>, with the parameters tuned to the base study.</summary>
        object AddStudyCloneAndTuneParameters(ICQGStudy study, ICQGStudy baseStudy);
        void RemoveStudy(long instanceId);
        void UndeleteStudy(long instanceId);
        int CheckBaseStudyCompatibility(ICQGStudy study, ICQGStudy baseStudy);
        int GetNeedToCheckBaseStudyCompatibility();
        void SetNeedToCheckBaseStudyCompatibility(int needToCheck);
        void Save(ref byte[] data);
        void Load(byte[] data);
    }

    /// <summary>Bar and session specification of a chart.</summary>
    public interface ICQGBarBuildSpec
    {
        void GetTimeInterval(out int timeInterval, out int continuation, out int contFutSpread, out int distanceAdjust);
        void SetTimeInterval(int timeInterval, int continuation, int contFutSpread, int distanceAdjust);
        void GetRecalculationMode(out int recalculationMode, out int recalcCustomInMinutes);
        void SetRecalculationMode(int recalculationMode, int recalcCustomInMinutes);
        string SessionRestriction { get; }
        void SetSessionRestriction(string sessionRestriction);
        string CustomSessionName { get; }
        string CustomSessionTypeId { get; }
        void SetCustomSessionName(string sessionName);
        void ResetCustomSession();
        void SetDefaultSymbolSession(string symbol);
        int TickTypesFilter { get; }
        void SetTickTypesFilter(int tickTypesFilter);
        int SalesCondition { get; }
        void SetSalesCondition(int salesCondition);
        string ClosePriceMode { get; }
        void SetClosePriceMode(string closePriceMode);
        System.DateTime OldestDate { get; }
        void SetOldestDate(System.DateTime oldestDate);
        int IsEqual(ICQGBarBuildSpec other);
        /// <summary>A copy (an <see cref="ICQGBarBuildSpec"/>).</summary>
        object Clone();
        void Save(ref byte[] data);
        void Load(byte[] data);
    }

    /// <summary>Captions of a chart (the host's bar build specification object also serves this).</summary>
    public interface ICQGChartInfo
    {
        string GetShortCaption(ICQGBarBuildSpec barBuildSpec, ICQGStudy rootStudy, short considerSymbol = 0);
        string GetLongCaption(ICQGBarBuildSpec barBuildSpec, ICQGStudy rootStudy, short considerSymbol = 0);
    }

    /// <summary>Handler of a library object's events; implemented by the client.</summary>
    public interface ICQGObjectEvents
    {
        void OnEvent(int i_event, string i_info);
        void OnDestroy(int i_status);
    }

    /// <summary>Subscription to changes of custom objects of one kind, by object id.</summary>
    public interface ICQGCustomObjectSubscription
    {
        void Add(string objectId, ICQGObjectEvents handler);
        void Remove(string objectId, ICQGObjectEvents handler);
        void AddForCreated(ICQGObjectEvents handler);
        void RemoveAll(ICQGObjectEvents handler);
    }

    /// <summary>Subscriptions to the kinds of custom objects.</summary>
    public interface ICQGSubscriptionManager
    {
        ICQGCustomObjectSubscription GetConditionSubscription();
        ICQGCustomObjectSubscription GetQFormulaSubscription();
        ICQGCustomObjectSubscription GetSessionSubscription();
        ICQGCustomObjectSubscription GetStudyDefinitionSubscription();
        ICQGCustomObjectSubscription GetSymbolSessionAssociationSubscription();
        ICQGCustomObjectSubscription GetTradingSystemDefinitionSubscription();
    }

    /// <summary>Session to use for a symbol (or for all symbols).</summary>
    public interface ICQGSymbolSessionAssociation
    {
        string GUID { get; }
        int ForAll { get; }
        string Symbol { get; }
        string SessionName { get; }
    }

    /// <summary>Symbol/session associations.</summary>
    public interface ICQGSymbolSessionAssociationManager
    {
        /// <summary>The <see cref="ICQGSymbolSessionAssociation"/> with the given id, or null.</summary>
        object GetByGUID(string guid);
        /// <summary>The <see cref="ICQGSymbolSessionAssociation"/> of the symbol, or null.</summary>
        object GetBySymbol(string symbol);
    }
}
