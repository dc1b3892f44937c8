/*
 * Numbers the remote action components; values start at 3 with no zero member, so
 * default(ActionComponentID) matches no named action.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>Remote actions supported by collecting timer system.</summary>
    [ SuppressMessage( "Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue" ) ]
    public enum ActionComponentID
    {
        StorageAction = 3,

        NotificationAction = 4,
    }
}
