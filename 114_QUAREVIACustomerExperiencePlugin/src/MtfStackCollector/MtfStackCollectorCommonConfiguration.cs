/*
 * A serializable common configuration with a single timeout that defaults to 15 minutes; equality
 * and text form are produced by ObjectUtil over the instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.MtfStackCollector
{
    [Serializable]
    public sealed class MtfStackCollectorCommonConfiguration : BaseComponentConfiguration
    {
        public MtfStackCollectorCommonConfiguration()
        {
            MtfStackParsingTimeout = TimeSpan.FromMinutes(15);
        }

        [DisplayName("Mtf Stack Parsing Timeout")]
        [Description("Time for mtf stack parsing operation. If an operation doesn't finish within this time, it will be aborted.")]
        public SerializableTimeSpan MtfStackParsingTimeout { get; set; }

        public override bool Equals(object obj)
        {
            return ObjectUtil.AreEqual(this, obj as MtfStackCollectorCommonConfiguration);
        }

        public override int GetHashCode()
        {
            // A constant hash is always consistent with Equals, whatever Equals compares, but
            // every instance falls into the same bucket in hashed collections.
            return 0;
        }

        public override string ToString()
        {
            return ObjectUtil.ToString(this);
        }
    }
}
