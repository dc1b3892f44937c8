using System;
using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>Attributes of data elements for data collection/aggregation.
    /// Defines the storage behaviour of collected data element in CE Center and other important runtime aspects.
    /// </summary>
    [ Flags ]
    public enum DataElementAttributes : int
    {
        /// <summary>Neither storing nor transfering (to external sinks or CE center). <see cref="IDataElement">IDataElement interface</see></summary>
        [Browsable(false)]        
        None = 0,

        /// <summary>Marks issued data element for saving to the storage. <see cref="IDataElement">IDataElement interface</see></summary>
        [ Description("Marks issued data element for saving to the storage.") ]
        [ QUAREVIA.Framework.Domain.Data.ComponentModel.EnumDisplayName("Store") ]
        Store = 0x00000001,


        /// <summary>Marks issued data element as a non-input,
        /// i.e. it cannot be an input of <see cref="ConditionAlert" />condition alerts or advanced area studies</summary>
        [ Description("Marks issued data element as a non-input, i.e. it cannot be an input of conditions/condition alerts/studies.") ]
        [ QUAREVIA.Framework.Domain.Data.ComponentModel.EnumDisplayName("Non-input") ]
        [Browsable(false)]
        NonInput = 0x00000002,

        /// <summary>Marks data element as multiple values, this means multiple values (not only the last collected value) can be reported to CE Center per data collection cycle (reporting interval).</summary>
        [ Description( "Marks data element as multiple values, this means multiple values (not only the last collected value) can be reported to CE Center per data collection cycle (reporting interval)." ) ]
        [QUAREVIA.Framework.Domain.Data.ComponentModel.EnumDisplayName("Multiple Values")]
        MultipleValues = 0x00000004,

        /// <summary>Marks data element to be transfered using standard Transfer mechanism only (remoting) and don't use a FTS.</summary>
        [ Description( "Marks data element to be transfered using standard Transfer mechanism only (remoting) and don't use a FTS." ) ]
        [QUAREVIA.Framework.Domain.Data.ComponentModel.EnumDisplayName("Standard Transfer Only")]
        StdTransferOnly = 0x00000008,
        
        /// <summary>Marks data element not to be backed up before transfering to CE center. In case of failure, the transfer attempt won't be repeated for this element.</summary>
        [ Description( "Marks data element not to be backed up before transfering to CE center. In case of failure, the transfer attempt won't be repeated for this element." ) ]
        [QUAREVIA.Framework.Domain.Data.ComponentModel.EnumDisplayName("No File Backing During Transfer")]
        DontUseFileBackingDuringTransfer = 0x00000010
    }
}
