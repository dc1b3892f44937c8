/*
 * Gives tests a fixed set of application parameters: system id, ROM, system type, serialization
 * version, the input-version-for-output flag and string configuration arguments. Values come in
 * one of two ways. They can be passed directly, through the first constructor or a CreateInstance
 * overload. Or they are read once from an instance configuration, with 0 or false wherever an
 * argument is absent. All fields are readonly, so every getter returns what was captured at
 * construction; the interface members are explicit, so callers reach them through
 * IApplicationParameters.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.ComponentsContract;

namespace QUAREVIA.Framework.Test.Mocks
{
    [ExcludeFromCodeCoverage]
    public class ApplicationParametersMockImpl : IApplicationParameters
    {
        /// <summary>
        /// Argument names the configuration constructor looks up; they must match the
        /// configuration's keys exactly as spelled here.
        /// </summary>
        private const string ARG_NAME_SERAILIZATION_VERSION = "SerializationVersion";
        private const string ARG_NAME_SYSTEM_ID = "SystemId";
        private const string ARG_NAME_SYSTEM_ROM = "SystemRom";
        private const string ARG_NAME_SYSTEM_TYPE_CODE = "SystemTypeCode";

        private readonly byte _serializationVersion;
        private readonly int _systemId;
        private readonly int _systemRom;
        private readonly SystemTypeCode _systemTypeCode;
        /// <summary>
        /// Backs the string indexer; it is empty for directly built instances and is the
        /// configuration's argument dictionary otherwise.
        /// </summary>
        private readonly IDictionary<string, string> _configurationArguments;

        private const string USE_INPUT_SERIALIZATION_VERSION_FOR_OUTPUT_ATTR = "UseInputSerializationVersionForOutput";
        /// <summary>
        /// Also what every CreateInstance overload passes, so factory-built instances always have
        /// the flag off.
        /// </summary>
        private const bool USE_INPUT_SERIALIZATION_VERSION_FOR_OUTPUT_DEFAULT = false;
        private readonly bool _useInputSerializationVersionForOutput;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serializationVersion">serialization version</param>
        /// <param name="systemId">system identifier</param>
        /// <param name="systemRom">rom</param>
        /// <param name="type">System type</param>
        /// <param name="useInputSerializationVersionForOutput">whether to use input serialization version for output</param>
        public ApplicationParametersMockImpl(byte serializationVersion, int systemId, int systemRom, SystemTypeCode type, bool useInputSerializationVersionForOutput)
        {
            _serializationVersion = serializationVersion;
            _systemId = systemId;
            _systemRom = systemRom;
            _systemTypeCode = type;
            _useInputSerializationVersionForOutput = useInputSerializationVersionForOutput;
            // Starts empty, so the indexer on a directly built instance returns null for every
            // key.
            _configurationArguments = new Dictionary<string, string>();
        }

        public ApplicationParametersMockImpl(IInstanceConfiguration instanceConfiguration)
        {
            // Each missing argument falls back to 0; for example, a configuration holding only
            // SystemId=7 yields id 7, ROM 0, version 0 and type code 0.
            _serializationVersion = instanceConfiguration.GetOptionalArgument<byte>(ARG_NAME_SERAILIZATION_VERSION, 0);
            _systemId = instanceConfiguration.GetOptionalArgument<int>(ARG_NAME_SYSTEM_ID, 0);
            _systemRom = instanceConfiguration.GetOptionalArgument<int>(ARG_NAME_SYSTEM_ROM, 0);
            _systemTypeCode = instanceConfiguration.GetOptionalArgument<SystemTypeCode>(ARG_NAME_SYSTEM_TYPE_CODE, 0);
            // The indexer reads this dictionary itself, so any extra key the configuration holds,
            // beyond the named ones, is also reachable by key.
            _configurationArguments = instanceConfiguration.Arguments;
            _useInputSerializationVersionForOutput = instanceConfiguration.GetOptionalArgument<bool>(USE_INPUT_SERIALIZATION_VERSION_FOR_OUTPUT_ATTR, USE_INPUT_SERIALIZATION_VERSION_FOR_OUTPUT_DEFAULT);
        }

        public static ApplicationParametersMockImpl CreateInstance()
        {
            // All-zero parameters with the output-version flag off.
            return new ApplicationParametersMockImpl(0, 0, 0, 0, USE_INPUT_SERIALIZATION_VERSION_FOR_OUTPUT_DEFAULT);
        }

        public static ApplicationParametersMockImpl CreateInstance(byte serializationVersion, int systemId, SystemTypeCode systemTypeCode)
        {
            // Passes systemId as both the id and the ROM, so CreateInstance(1, 42, type) reports
            // SystemRom 42.
            return new ApplicationParametersMockImpl(serializationVersion, systemId, systemId, systemTypeCode, USE_INPUT_SERIALIZATION_VERSION_FOR_OUTPUT_DEFAULT);
        }

        public static ApplicationParametersMockImpl CreateInstance(byte serializationVersion, int systemId, int systemRom, SystemTypeCode systemTypeCode)
        {
            // Same as the overload above, but with the ROM given separately from the id.
            return new ApplicationParametersMockImpl(serializationVersion, systemId, systemRom, systemTypeCode, USE_INPUT_SERIALIZATION_VERSION_FOR_OUTPUT_DEFAULT);
        }

        #region IApplicationParameters members

        /// <summary>
        /// Protocol serialization version
        /// </summary>
        byte QUAREVIA.Framework.Core.ComponentsContract.IApplicationParameters.SerializationVersion
        {
            get { return _serializationVersion; }
        }

        /// <summary>
        /// Property that returns system identifier from startup settings
        /// </summary>
        /// <value>number, unique within application domain.</value>
        int  QUAREVIA.Framework.Core.ComponentsContract.IApplicationParameters.SystemId
        {
            get { return _systemId; }
        }

        /// <summary>
        /// Property that returns system rom from startup settings
        /// </summary>
        /// <value>return system ROM</value>
         int QUAREVIA.Framework.Core.ComponentsContract.IApplicationParameters.SystemRom
        {
            get { return _systemRom; }
        }

        /// <summary>
        /// Type of your system (like Server, Feed's, etc.)
        /// </summary>
         SystemTypeCode QUAREVIA.Framework.Core.ComponentsContract.IApplicationParameters.SystemType
        {
            get { return _systemTypeCode; }
        }

        /// <summary>
        /// Flag indicating whether to use serialization version
        /// taken from input message in output message. By default – false.
        /// </summary>
        bool QUAREVIA.Framework.Core.ComponentsContract.IApplicationParameters.UseInputSerializationVersionForOutput
        {
            get { return _useInputSerializationVersionForOutput; }
        }

        /// <summary>
        /// Indexer for getting configuration parameter value by key.
        /// </summary>
        /// <param name="index">key</param>
        /// <returns>value</returns>
        string QUAREVIA.Framework.Core.ComponentsContract.IApplicationParameters.this[string index]
        {
            get
            {
                string value;
                // TryGetValue leaves value null when the key is absent, so an unknown key returns
                // null instead of throwing.
                _configurationArguments.TryGetValue(index, out value);
                return value;
            }
        }

        /// <summary>
        /// Base URL for the message "further information" page.
        /// </summary>
        public string BaseHelpURL
        {
            // Constant; it depends on no constructor argument or configuration entry.
            get { return "http://wiki.example/bin/view"; }
        }

        #endregion IApplicationParameters members
    }
}
