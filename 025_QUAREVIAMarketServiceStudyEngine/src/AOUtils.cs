namespace QUAREVIA.Market.Service.StudyEngine
{
    using AutomationLib;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.Service.AoObjectsFactory;
    using QUAREVIA.Framework.Service.CdpClientContract.Scale;
    using QUAREVIA.Market.Service.StudyEngineContract;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Utility class to work with AO objects.
    /// </summary>
    internal static class AOUtils
    {
        /// <summary>
        /// Study's color signal parameter name.
        /// </summary>
        private const string COLOR_SIGNAL_PARAMETER_NAME = "ColorSignal";

        /// <summary>
        /// Base study's color signal parameter name.
        /// </summary>
        private const string BASE_COLOR_SIGNAL_PARAMETER_NAME = "BaseColorSignal";

        #region AO Parameter Type Constants

        /// <summary>
        /// AO parameter class: Input.
        /// </summary>
        internal const int INPUT_PARAMETER_CLASS = 3;

        /// <summary>
        /// AO parameter class: Color.
        /// </summary>
        internal const int COLOR_PARAMETER_CLASS = 4;

        /// <summary>
        /// Parameter type: operator parameter.
        /// </summary>
        internal const int OPERATOR_PARAMETER_TYPE = 0;

        /// <summary>
        /// Parameter type: display parameter.
        /// </summary>
        internal const int DISPLAY_PARAMETER_TYPE = 1;

        #endregion
        
        /// <summary>
        /// Performs "safe" COM object release.
        /// </summary>
        /// <remarks>
        /// IMPORTANT: this method will reset <paramref name="comObject"/> argument to <see langword="null"/>.
        /// </remarks>
        /// <typeparam name="T">COM object.</typeparam>
        /// <param name="comObject">COM object instance to release.</param>
        public static void ReleaseComObject<T>(ref T comObject) where T : class
        {
            // Null is a no-op, so a second call on the same variable does nothing.
            if (comObject == null)
            {
                return;
            }

            // Marshal.FinalReleaseComObject throws ArgumentException for objects that are not COM
            // objects, so managed implementations are only dropped.
            if (Marshal.IsComObject(comObject))
            {
                // This drops the runtime callable wrapper's count to zero, not by one. Any other
                // managed reference to the same wrapper becomes unusable afterwards.
                Marshal.FinalReleaseComObject(comObject);
            }

            // The variable is cleared through ref so the caller cannot reach the released wrapper.
            comObject = null;
        }
        
        /// <summary>
        /// Removes recalculation conditions from <paramref name="quareviaRootStudy"/>.
        /// </summary>
        /// <param name="quareviaRootStudy">Root study to remove recalculation conditions from.</param>
        public static void RemoveRootStudyConditions(ICQGStudy quareviaRootStudy)
        {
            // Only the first color signal parameter is cleared; any further ones keep their
            // values. A study without one is left untouched.
            string conditionParameterName = findFirstColorSignalParameter(quareviaRootStudy);
            if (conditionParameterName != null)
            {
                Log.Debug(
                    "[{0}.{1}] Clear parameter '{2}'.",
                    nameof(AOUtils), nameof(RemoveRootStudyConditions), conditionParameterName);
                // An empty string value is what clears the condition.
                quareviaRootStudy.SetParameterValueAsString(conditionParameterName, string.Empty);
            }
        }

        /// <summary>
        /// Clones study's recalculation conditions from <paramref name="sourceStudy"/> to <paramref name="destinationStudy"/>.
        /// </summary>
        /// <param name="sourceStudy">AO study to copy color conditions from.</param>
        /// <param name="destinationStudy">AO study to copy color conditions to.</param>
        /// <param name="isRootStudy">
        /// <see langword="true"/> if <paramref name="destinationStudy"/> is root study.
        /// </param>
        public static void CloneConditions(
            ICQGStudy sourceStudy, ICQGStudy destinationStudy, bool isRootStudy)
        {
            // All source values are read before the first write to the destination.
            ApplyConditions(destinationStudy, CollectColorSignalParameters(sourceStudy), isRootStudy);
        }

        /// <summary>
        /// Applies <paramref name="conditionParameters"/> to <paramref name="study"/>.
        /// </summary>
        /// <param name="study">AO study to be affected by <paramref name="conditionParameters"/>.</param>
        /// <param name="conditionParameters">Collection of parameter (name, value) pairs.</param>
        /// <param name="isRootStudy">
        /// <see langword="true"/> if <paramref name="study"/> is root study.
        /// </param>
        public static void ApplyConditions(
            ICQGStudy study, IList<TypedPair<string, string>> conditionParameters, bool isRootStudy)
        {
            // A root study takes only one condition: the value of the first pair goes into the
            // root's own first color signal parameter, whatever name the pair carried. Other
            // studies get every pair set by its own name.
            if (isRootStudy)
            {
                // With an empty list the root study is left unchanged. The list itself must not be
                // null.
                if (conditionParameters.Count > 0)
                {
                    applyRootStudyColorSignalParameter(study, conditionParameters[0].Second);
                }
            }
            else
            {
                applyColorSignalParameters(study, conditionParameters);
            }
        }

        /// <summary>
        /// Collects recalculation conditions set on <paramref name="study"/>.
        /// </summary>
        /// <param name="study">AO study instance to inspect.</param>
        /// <returns>
        /// Collection of (parameter : value) pairs for recalculation conditions.
        /// </returns>
        public static IList<TypedPair<string, string>> CollectColorSignalParameters(ICQGStudy study)
        {
            var colorSignalParameters = new List<TypedPair<string, string>>();
            var quareviaParameters = study.GetParameters();

            int count = quareviaParameters.Count;
            for (int i = 0; i < count; ++i)
            {
                var quareviaParameter = (ICQGParameter)quareviaParameters[i];
                if (IsColorSignalParameter(quareviaParameter))
                {
                    // The value is read back from the study by name. Pairs follow collection
                    // order, so index 0 is the same parameter that findFirstColorSignalParameter
                    // returns for that study.
                    colorSignalParameters.Add(
                        new TypedPair<string, string>(
                            quareviaParameter.Name, study.GetParameterValueAsString(quareviaParameter.Name)));
                }
            }
            return colorSignalParameters;
        }

        /// <summary>
        /// Establishes whether recalculation <paramref name="study"/> affects base study conditions.
        /// </summary>
        /// <param name="study">AO study instance to inspect.</param>
        /// <returns>
        /// <b>true</b> if <paramref name="study"/> affects base study conditions. <b>false</b> otherwise.
        /// </returns>
        public static bool AffectsBaseStudyConditions(ICQGStudy study)
        {
            var quareviaParameters = study.GetParameters();

            int count = quareviaParameters.Count;
            for (int i = 0; i < count; ++i)
            {
                // This is an exact, case-sensitive match, unlike the prefix match of
                // IsColorSignalParameter. 'BaseColorSignal' does not start with 'ColorSignal', so
                // it never counts as a color signal parameter.
                if (((ICQGParameter)quareviaParameters[i]).Name == BASE_COLOR_SIGNAL_PARAMETER_NAME)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether <paramref name="quareviaParameter"/> is recalculation parameter.
        /// </summary>
        /// <param name="quareviaParameter">AO parameter to be checked.</param>
        /// <returns>
        /// <b>true</b> if <paramref name="quareviaParameter"/> is recalculation parameter.
        /// </returns>
        public static bool IsColorSignalParameter(ICQGParameter quareviaParameter)
        {
            // This is a prefix match: 'ColorSignal' and any name starting with it, such as
            // 'ColorSignal2', qualify. StartsWith without a StringComparison is case-sensitive and
            // culture-aware.
            return quareviaParameter.Name.StartsWith(COLOR_SIGNAL_PARAMETER_NAME);
        }

        /// <summary>
        /// Returns <see cref="ParameterClass"/> of type <paramref name="quareviaParameter"/>.
        /// </summary>
        /// <param name="quareviaParameter">AO parameter to get type of.</param>
        /// <returns>
        /// <see cref="ParameterClass"/> of type <paramref name="quareviaParameter"/>.
        /// </returns>
        public static ParameterClass GetParameterClass(ICQGParameter quareviaParameter)
        {
            // The class lives in the low byte of Type. For Type 0x00010003 the low byte is 3,
            // giving Input.
            switch (quareviaParameter.Type & 0x000000ff)
            {
                case INPUT_PARAMETER_CLASS:
                    return ParameterClass.Input;
                case COLOR_PARAMETER_CLASS:
                    return ParameterClass.Color;
                default:
                    return ParameterClass.Other;
            }
        }

        /// <summary>
        /// Returns <see cref="ParameterType"/> of type <paramref name="quareviaParameter"/>.
        /// </summary>
        /// <param name="quareviaParameter">AO parameter to get type of.</param>
        /// <returns>
        /// <see cref="ParameterType"/> of type <paramref name="quareviaParameter"/>.
        /// </returns>
        public static ParameterType GetParameterType(ICQGParameter quareviaParameter)
        {
            // The type lives in bits 16 to 23. For 0x00010003 this gives 1, which is Display. A
            // value with those bits clear maps to Operator, not Other.
            switch ((quareviaParameter.Type & 0x00ff0000) >> 16)
            {
                case OPERATOR_PARAMETER_TYPE:
                    return ParameterType.Operator;
                case DISPLAY_PARAMETER_TYPE:
                    return ParameterType.Display;
                default:
                    return ParameterType.Other;
            }
        }

        /// <summary>
        /// Returns study's AO type ID.
        /// </summary>
        /// <param name="quareviaStudy">AO study to get type ID from.</param>
        /// <returns>
        /// Study's AO type ID.
        /// </returns>
        public static Guid GetStudyTypeId(ICQGStudy quareviaStudy)
        {
            return GetStudyTypeId(quareviaStudy.GetStudyDefinition());
        }

        /// <summary>
        /// Returns study's AO type ID.
        /// </summary>
        /// <param name="quareviaStudyDefinition">AO study definition to get type ID from.</param>
        /// <returns>
        /// Study's AO type ID.
        /// </returns>
        public static Guid GetStudyTypeId(ICQGStudyDefinition quareviaStudyDefinition)
        {
            // The GUID string must be in a format Guid accepts. Otherwise the constructor throws
            // FormatException, or ArgumentNullException for null.
            return new Guid(quareviaStudyDefinition.GUID);
        }

        /// <summary>
        /// Returns <see langword="true"/> if study is custom.
        /// </summary>
        /// <param name="quareviaStudyDefinition">AO study definition to get custom indicator from.</param>
        /// <returns>
        /// <see langword="true"/> if study is custom.
        /// </returns>
        public static bool IsCustom(ICQGStudyDefinition quareviaStudyDefinition)
        {
            // Convert.ToBoolean turns any nonzero numeric flag into true.
            return Convert.ToBoolean(quareviaStudyDefinition.Custom);
        }

        /// <summary>
        /// Returns <see langword="true"/> if study is trading system.
        /// </summary>
        /// <param name="quareviaStudyDefinition">AO study definition to get trading system indicator from.</param>
        /// <returns>
        /// <see langword="true"/> if study is trading system.
        /// </returns>
        public static bool IsTradingSystem(ICQGStudyDefinition quareviaStudyDefinition)
        {
            return Convert.ToBoolean(quareviaStudyDefinition.TradingSystem);
        }

        /// <summary>
        /// Checks whether instrument traded on <paramref name="scaleData"/> has adjusted price scale.
        /// </summary>
        /// <param name="scaleData">Scale data to check.</param>
        /// <returns>
        /// 1 if instrument has adjusted price scale, 0 otherwise.
        /// </returns>
        public static int HasAdjustedPriceScale(ScaleData scaleData)
        {
            return Convert.ToInt32(scaleData.HasAdjustedPriceScale);
        }

        /// <summary>
        /// Serializes bar build specification to a binary archive.
        /// </summary>
        /// <param name="archive">Archive to serialize to.</param>
        /// <param name="quareviaBarBuildSpec">Bar build specification to serialize.</param>
        public static void SerializeQuareviaBarBuildSpec(IBitWriter archive, ICQGBarBuildSpec quareviaBarBuildSpec)
        {
            // This starts as an empty, non-null array. Save writes its data back through the ref
            // argument.
            byte[] serializedData = new byte[] { };

            try
            {
                quareviaBarBuildSpec.Save(ref serializedData);
                // The data is written with a count so that ReadCountedByteArray in the deserialize
                // methods gets back exactly this block. Reads must follow the same order as
                // writes.
                archive.WriteCountedByteArray(serializedData);
            }
            catch (COMException quareviaComEx)
            {
                const string errorMsg = "Failed to serialize QUAREVIA bar build specification to a binary archive.";
                Log.Error(quareviaComEx, "[{0}.{1}] : {2}", nameof(AOUtils), nameof(SerializeQuareviaBarBuildSpec), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaComEx);
            }
        }

        /// <summary>
        /// Serializes study manager to a binary archive.
        /// </summary>
        /// <param name="archive">Archive to serialize to.</param>
        /// <param name="quareviaStudyManager">Study manager to serialize.</param>
        public static void SerializeQuareviaStudyManager(IBitWriter archive, ICQGStudyManager quareviaStudyManager)
        {
            byte[] serializedData = new byte[] { };

            try
            {
                quareviaStudyManager.Save(ref serializedData);
                archive.WriteCountedByteArray(serializedData);
            }
            catch (COMException quareviaComEx)
            {
                const string errorMsg = "Failed to serialize QUAREVIA study manager to a binary archive.";
                Log.Error(quareviaComEx, "[{0}.{1}] : {2}", nameof(AOUtils), nameof(SerializeQuareviaStudyManager), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaComEx);
            }
        }

        /// <summary>
        /// Deserializes study manager from binary archive.
        /// </summary>
        /// <param name="archive">Study binary archive.</param>
        /// <param name="aoObjectsFactory">AO object factory instance.</param>
        /// <returns>
        /// Deserialized study manager instance.
        /// </returns>
        public static ICQGStudyManager DeserializeQuareviaStudyManager(
            IBitReader archive, IAoObjectsFactory aoObjectsFactory)
        {
            // The read is outside the try, so archive errors pass through unwrapped. The archive
            // has already moved past this block even if Load fails below.
            byte[] serializedData = archive.ReadCountedByteArray();
            try
            {
                ICQGStudyManager quareviaManager = aoObjectsFactory.CreateQuareviaStudyManager();

                quareviaManager.Load(serializedData);
                return quareviaManager;
            }
            catch (COMException quareviaComEx)
            {
                const string errorMsg = "Failed to deserialize QUAREVIA study manager from a binary archive.";
                Log.Error(quareviaComEx, "[{0}.{1}] : {2}", nameof(AOUtils), nameof(DeserializeQuareviaStudyManager), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaComEx);
            }
        }

        /// <summary>
        /// Deserializes bar build specification from binary archive.
        /// </summary>
        /// <param name="archive">Bar build specification binary archive.</param>
        /// <param name="aoObjectsFactory">AO object factory instance.</param>
        /// <returns>
        /// Deserialized bar build specification instance.
        /// </returns>
        public static ICQGBarBuildSpec DeserializeQuareviaBarBuildSpec(
            IBitReader archive, IAoObjectsFactory aoObjectsFactory)
        {
            byte[] serializedData = archive.ReadCountedByteArray();
            try
            {
                ICQGBarBuildSpec quareviaBarBuildSpec = aoObjectsFactory
                    .CreateQuareviaBarBuildSpec();
                quareviaBarBuildSpec.Load(serializedData);

                return quareviaBarBuildSpec;
            }
            catch (COMException quareviaComEx)
            {
                const string errorMsg = "Failed to deserialize QUAREVIA bar build specification from a binary archive.";
                Log.Error(quareviaComEx, "[{0}.{1}] : {2}", nameof(AOUtils), nameof(DeserializeQuareviaBarBuildSpec), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaComEx);
            }
        }

        /// <summary>
        /// Replaces base symbol on study manager.
        /// </summary>
        /// <param name="quareviaStudyManager">Study manager instance.</param>
        /// <param name="newSymbol">New symbol.</param>
        public static void ReplaceStudyManagerSymbol(ICQGStudyManager quareviaStudyManager, string newSymbol)
        {
            // A false result raises an exception with no inner exception. A COMException from the
            // call itself is not caught here.
            if (!Convert.ToBoolean(quareviaStudyManager.SetBaseSymbol(newSymbol)))
            {
                throw new StudyEngineException(
                    string.Format("Failed to replace the base symbol on '{0}'.", newSymbol));
            }
        }

        /// <summary>
        /// Creates an instance of AO study manager and initializes it with input <paramref name="quareviaRootStudy"/> and <paramref name="quareviaBarBuildSpec"/>.
        /// </summary>
        /// <param name="quareviaRootStudy">Host object to clone from.</param>
        /// <param name="quareviaBarBuildSpec">Bar build specification instance.</param>
        /// <param name="aoObjectsFactory">AO object factory instance.</param>
        /// <returns>
        /// An instance of AO study manager.
        /// </returns>
        public static ICQGStudyManager CreateQuareviaStudyManager(
            ICQGStudy quareviaRootStudy, ICQGBarBuildSpec quareviaBarBuildSpec, IAoObjectsFactory aoObjectsFactory)
        {
            // A COM failure in any of the three steps below is reported as StudyEngineException.
            try
            {
                var quareviaStudyManager = aoObjectsFactory.CreateQuareviaStudyManager();
                quareviaStudyManager.AddStudyCloneAndTuneParameters(quareviaRootStudy, null);
                quareviaStudyManager.SetBarBuildSpec(quareviaBarBuildSpec);
                return quareviaStudyManager;
            }
            catch (COMException quareviaComEx)
            {
                const string errorMsg = "Failed to create an AO study manager instance.";
                Log.Error(quareviaComEx, "[{0}.{1}] : {2}", nameof(AOUtils), nameof(CreateQuareviaStudyManager), errorMsg);
                throw new StudyEngineException(errorMsg, quareviaComEx);
            }
        }

        /// <summary>
        /// Finds first color signal parameter in <paramref name="quareviaStudy"/>.
        /// </summary>
        /// <param name="quareviaStudy">Study to search in.</param>
        /// <returns>
        /// Parameter name if color signal parameter was found.
        /// <b>null</b> otherwise.
        /// </returns>
        private static string findFirstColorSignalParameter(ICQGStudy quareviaStudy)
        {
            // This scans in collection order and stops at the first match. Null means the study
            // has no color signal parameter.
            var quareviaParameters = quareviaStudy.GetParameters();

            int count = quareviaParameters.Count;
            for (int i = 0; i < count; ++i)
            {
                var quareviaParameter = (ICQGParameter)quareviaParameters[i];
                if (IsColorSignalParameter(quareviaParameter))
                {
                    return quareviaParameter.Name;
                }
            }
            return null;
        }

        #region Color Condition Processing Methods

        /// <summary>
        /// Applies color signal parameter to <paramref name="rootStudy"/>.
        /// </summary>
        /// <param name="rootStudy">Target study.</param>
        /// <param name="conditionParameterValue">Color signal parameter value.</param>
        private static void applyRootStudyColorSignalParameter(
            ICQGStudy rootStudy, string conditionParameterValue)
        {
            // If the root study has no color signal parameter, the value is dropped without
            // notice.
            string conditionParameterName = findFirstColorSignalParameter(rootStudy);
            if (conditionParameterName != null)
            {
                Log.Debug(
                    "[{0}.{1}] Apply '{2}' color signal parameter to '{3}' value.",
                    nameof(AOUtils), nameof(applyRootStudyColorSignalParameter),
                    conditionParameterName, conditionParameterValue);
                rootStudy.SetParameterValueAsString(conditionParameterName, conditionParameterValue);
            }
        }

        /// <summary>
        /// Applies color signal parameters to <paramref name="studyToApply"/>.
        /// </summary>
        /// <param name="studyToApply">Target study to apply parameters to.</param>
        /// <param name="colorSignalParameters">
        /// Enumeration of color signal parameters (name : value).
        /// </param>
        private static void applyColorSignalParameters(
            ICQGStudy studyToApply, IEnumerable<TypedPair<string, string>> colorSignalParameters)
        {
            // Pairs are written in list order, so if a name repeats, the last value wins.
            foreach (var colorSignalParameter in colorSignalParameters)
            {
                string parameterName  = colorSignalParameter.First;
                string parameterValue = colorSignalParameter.Second;
                Log.Debug(
                    "[{0}.{1}] Apply '{2}' color signal parameter to value '{3}.",
                    nameof(AOUtils), nameof(applyColorSignalParameters), parameterName, parameterValue);

                studyToApply.SetParameterValueAsString(parameterName, parameterValue);
            }
        }

        #endregion
    }
}
