/*
 * Serializable record of a checkin's identifying strings, exposed through plain get/set properties
 * with no validation. Only ToString adds logic, and it renders nothing unless an ID is set.
 */
using System;
using System.Diagnostics;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.DataContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Xml;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    [Serializable]
    public class CheckinData
    {
        private string _id;
        private string _tag;
        private string _version;
        private string _moduleName;
        private string _dsiNumber;

        /// <summary></summary>
        public CheckinData()
        {
        }

        /// <summary>
        /// There is no check on set, so any string, including null, is stored as is, and this value
        /// decides whether ToString produces output.
        /// </summary>
        public string ID
        {
            [DebuggerStepThrough]
            get { return _id; }
            [DebuggerStepThrough]
            set { _id = value; }
        }

        /// <summary>
        /// Identifies build.
        /// </summary>
        public string Tag
        {
            [DebuggerStepThrough]
            get { return _tag; }
            [DebuggerStepThrough]
            set { _tag = value; }
        }

        public string Version
        {
            [DebuggerStepThrough]
            get { return _version; }
            [DebuggerStepThrough]
            set { _version = value; }
        }
        
        public string ModuleName
        {
            [DebuggerStepThrough]
            get { return _moduleName; }
            [DebuggerStepThrough]
            set { _moduleName = value; }
        }

        public string DsiNumber
        {
            [DebuggerStepThrough]
            get { return _dsiNumber; }
            [DebuggerStepThrough]
            set { _dsiNumber = value; }
        }
        public override string ToString()
        {
            // A null or empty ID yields an empty string even when Tag is set. For example, ID "7"
            // with Tag "b1" gives "Checkin[ID:7, Tag:b1]", and Version, ModuleName and DsiNumber
            // never appear in the text.
            if (!string.IsNullOrEmpty(ID))
            {
                return string.Format("Checkin[ID:{0}, Tag:{1}]", ID, Tag);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
