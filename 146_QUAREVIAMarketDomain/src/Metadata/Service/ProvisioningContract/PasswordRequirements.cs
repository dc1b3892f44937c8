using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// Password rules of provisioning. Every rule is optional; a rule without a value is not
    /// checked.
    /// </summary>
    [Serializable]
    public abstract class PasswordRequirements
    {
        /// <summary>Gets or sets the number of days after which an unchanged password expires.</summary>
        public abstract NullableInt32 ExpirationWithoutChangeDays { get; set; }

        /// <summary>Gets or sets how many times a password may be used.</summary>
        public abstract NullableInt32 MaximumTimesUsable { get; set; }

        /// <summary>Gets or sets the minimum password length.</summary>
        public abstract NullableInt32 MinimumNumberOfCharacters { get; set; }

        /// <summary>Gets or sets the minimum number of letters.</summary>
        public abstract NullableInt32 MinimumNumberOfAlphaCharacters { get; set; }

        /// <summary>Gets or sets the minimum number of digits.</summary>
        public abstract NullableInt32 MinimumNumberOfNumericCharacters { get; set; }

        /// <summary>Explains the rules, one line per rule with a value.</summary>
        public abstract string GetExplanation();

        /// <summary>Explains why <paramref name="password"/> fails the rules; empty when it passes.</summary>
        public abstract string GetExplanationForRequirementsFailure(string password);
    }
}
