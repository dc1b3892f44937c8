/*
 * Reads one key from one INI file named by a PCPropertyIniValueConfiguration and reports it as the
 * property's single value. The configured path is expanded with the customer-experience macro
 * interpreter and may contain a mask, but it must resolve to exactly one file. Any failure,
 * including a missing configuration, is logged at debug level and reported as "(null)".
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Plugins.PCProperties
{
    /// <summary>INI file value property.</summary>
    [Serializable]
    public class PCPropertyIniValue : PCPropertyBase
    {
        /// <summary>
        /// Set only by the configuration constructor; the parameterless constructor leaves it null,
        /// and GetValues then reports "(null)".
        /// </summary>
        private readonly PCPropertyIniValueConfiguration _configuration;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PCPropertyIniValue()
        {
        }

        /// <summary>
        /// Constructor sets the name and instantiate inner <see cref="PCPropertyIniValueConfiguration"/> object.
        /// </summary>
        /// <param name="configuration">Confiugration object.</param>
        public PCPropertyIniValue(PCPropertyIniValueConfiguration configuration) :
            base(QUAREVIAUtils.EnsureArgumentNotNull(configuration).Name)
        {
            _configuration = configuration;
        }

        /// <see cref="PCPropertyBase.GetValues"/>.
        public override IEnumerable<object> GetValues(PCPropertiesConfiguration configuration)
        {
            string value = "(null)";
            try
            {
                string[] filenames =
                    PathUtil.GetFilesByPathsWithMask(_configuration.File, new CustExpMacroInterpreter());
                // Zero matches and several matches both fail this check, so a mask that hits two
                // files reports "(null)" rather than picking one.
                QUAREVIAUtils.Verify(filenames.Length == 1, "Only one ini file is supported.");

                var ini = new IniFile(filenames[0]);
                value = ini.ReadValue(_configuration.Section, _configuration.Key);
            }
            catch (System.Exception ex)
            {
                // The null-conditional keeps the log call itself from throwing when no
                // configuration was supplied.
                Log.Debug(ex, "Failed get information about {0} ini value.", _configuration?.Name);
            }
            yield return value;
        }
    }
}
