/*
 * Configures which event logs are collected, with each entry in Items turned into a data element
 * name through PluginConfigurationBase.GetDataElementName. Name, Attributes and DataElements are
 * hidden from the property editor and return fixed or derived values, while Items is the editable
 * collection. Defaults add the System and Application logs after the base defaults, and equality
 * and text output are delegated to ObjectUtil.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
    [Serializable]
    public class FileManagerCollectEventLogDataRequestConfiguration : AgentPluginConfigurationBase
    {
        public FileManagerCollectEventLogDataRequestConfiguration()
        {
            // Items starts empty so SetDefaultDataRequestConfiguration can append to it without a
            // null check.
            Items = new List<StringEditableCollectionItem>();

        }

        [Browsable(false)]
        public override string Name
        {
            get
            {
                return null;
            }
        }

        [Browsable(false)]
        public override DataElementAttributes Attributes
        {
            get
            {
                return DataElementAttributes.None;
            }
        }

        [Browsable(false)]
        public override IEnumerable<String> DataElements
        {
            get
            {
                // The iterator runs anew on each enumeration, so it reflects Items as they stand
                // at that time.
                foreach (StringEditableCollectionItem item in Items)
                {
                    yield return PluginConfigurationBase.GetDataElementName(this, item.Value);
                }
            }
        }

        [DisplayName("Event Logs")]
        [Description("Collection of event log.")]
        [TypeConverter(typeof(EditableCollectionConverter))]
        [Category("Collected Data")]
        public List<StringEditableCollectionItem> Items { get; set; }

        public override void SetDefaultDataRequestConfiguration()
        {
            base.SetDefaultDataRequestConfiguration();

            // AddRange appends, so calling this twice lists System and Application twice.
            Items.AddRange(new List<StringEditableCollectionItem>
            {
                new StringEditableCollectionItem("System"),
                new StringEditableCollectionItem("Application")
            });
        }

        public override bool Equals(Object obj)
        {
            return ObjectUtil.AreEqual(this, obj as FileManagerCollectEventLogDataRequestConfiguration);
        }

        public override int GetHashCode()
        {
            // A constant hash keeps equal instances hashing alike whatever ObjectUtil.AreEqual
            // compares, at the cost of every instance sharing one bucket.
            return 0;
        }

        public override string ToString()
        {
            return ObjectUtil.ToString(this);
        }
    }
}
