/*
 * Declares a serializable user role enum and an availability status with explicit values 0 and 1.
 */
using System;

namespace QUAREVIA.IM.Domain.Data
{
    [Serializable]
    public enum UserRole
    {
        Unknown,
        Guest,
        Customer,
        CSP
    }

    public enum UserStatus
    {
        NotAvailable = 0,
        Available = 1,
    }


}
