/*
 * Serializable byte enum choosing Direct or Balance; Direct, zero, is the default.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable()]
    public enum BalancingPreference : byte
    {
        Direct = 0,
        Balance = 1,
    }
}
