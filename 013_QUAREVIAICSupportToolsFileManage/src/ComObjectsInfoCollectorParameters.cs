using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.FileManager
{
    // The ComObjectsInfoCollectorParameters class contains the parameters for
    // an operation to collect the COM objects information.
    public class ComObjectsInfoCollectorParameters
    {
        /// <summary>
        /// The path of the text file the COM file list is written to; it must be non-empty.
        /// </summary>
        public readonly string TargetFullFileName;

        public ComObjectsInfoCollectorParameters(string targetFullFileName)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(targetFullFileName, nameof(targetFullFileName));

            TargetFullFileName = targetFullFileName;
        }

        public override string ToString()
        {
            return String.Format("TargetFullFileName:{0}", TargetFullFileName);
        }
    }
}
