/*
 * Holds optional password rules, each a NullableInt32 where no value means the rule is off, and
 * turns them into user-facing text. GetExplanation lists every rule that has a value.
 * GetExplanationForRequirementsFailure checks a candidate password against the length, digit and
 * letter rules only and describes just the ones it breaks. Both join sentences with
 * Environment.NewLine and return an empty string when nothing applies.
 */
using System;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Service.ProvisioningContract;

namespace QUAREVIA.Metadata.Service.Provisioning.Login
{
    [Serializable]
    internal sealed class PasswordRequirementsImpl : PasswordRequirements
    {
        private NullableInt32 _expirationWithoutChangeDays;
        private NullableInt32 _maximumTimesUsable;
        private NullableInt32 _minimumNumberOfAlphaCharacters;
        private NullableInt32 _minimumNumberOfCharacters;
        private NullableInt32 _minimumNumberOfNumericCharacters;

        /// <summary>
        /// Leaves every rule without a value, so both explanation methods return an empty string
        /// until properties are set.
        /// </summary>
        public PasswordRequirementsImpl()
        {

        }

        /// <summary>
        /// Watch the parameter order: the total length minimum comes before the alphabetic and
        /// numeric minimums, unlike the order of the fields.
        /// </summary>
        public PasswordRequirementsImpl(NullableInt32 expirationWithoutChangeDays, NullableInt32 maximumTimesUsable, NullableInt32 minimumNumberOfCharacters, NullableInt32 minimumNumberOfAlphaCharacters, NullableInt32 minimumNumberOfNumericCharacters)
        {
            _expirationWithoutChangeDays = expirationWithoutChangeDays;
            _maximumTimesUsable = maximumTimesUsable;
            _minimumNumberOfCharacters = minimumNumberOfCharacters;
            _minimumNumberOfAlphaCharacters = minimumNumberOfAlphaCharacters;
            _minimumNumberOfNumericCharacters = minimumNumberOfNumericCharacters;
        }

        public override NullableInt32 ExpirationWithoutChangeDays
        {
            get { return _expirationWithoutChangeDays; }
            set { _expirationWithoutChangeDays = value; }
        }

        public override NullableInt32 MaximumTimesUsable
        {
            get { return _maximumTimesUsable; }
            set { _maximumTimesUsable = value; }
        }

        public override NullableInt32 MinimumNumberOfCharacters
        {
            get { return _minimumNumberOfCharacters; }
            set { _minimumNumberOfCharacters = value; }
        }

        public override NullableInt32 MinimumNumberOfAlphaCharacters
        {
            get { return _minimumNumberOfAlphaCharacters; }
            set { _minimumNumberOfAlphaCharacters = value; }
        }

        public override NullableInt32 MinimumNumberOfNumericCharacters
        {
            get { return _minimumNumberOfNumericCharacters; }
            set { _minimumNumberOfNumericCharacters = value; }
        }

        /// <summary>
        /// Sentences follow a fixed order: length, letters, digits, reuse limit, expiry. A newline
        /// goes in only when text already exists, so with MinimumNumberOfCharacters 8 and
        /// MinimumNumberOfNumericCharacters 1 the result is two lines with no leading or trailing
        /// newline.
        /// </summary>
        public override string GetExplanation()
        {
            StringBuilder sb = new StringBuilder();

            if (MinimumNumberOfCharacters.HasValue)
            {
                sb.AppendFormat("The minimum password length is {0}.", MinimumNumberOfCharacters.Value);
            }

            if (MinimumNumberOfAlphaCharacters.HasValue)
            {
                if( sb.Length > 0 )
                {
                    sb.Append(Environment.NewLine);
                }
                sb.AppendFormat("The password must contain at least {0} alphabetic character(s).", MinimumNumberOfAlphaCharacters.Value);
            }

            if (MinimumNumberOfNumericCharacters.HasValue)
            {
                if (sb.Length > 0)
                {
                    sb.Append(Environment.NewLine);
                }
                sb.AppendFormat("The password must contain at least {0} numeric character(s).", MinimumNumberOfNumericCharacters.Value);
            }

            if (MaximumTimesUsable.HasValue)
            {
                if (sb.Length > 0)
                {
                    sb.Append(Environment.NewLine);
                }
                sb.AppendFormat("A password may only be used {0} time(s) per user.", MaximumTimesUsable.Value);
            }

            if (ExpirationWithoutChangeDays.HasValue)
            {
                if (sb.Length > 0)
                {
                    sb.Append(Environment.NewLine);
                }
                sb.AppendFormat("Your password will expire after {0} day(s).", ExpirationWithoutChangeDays.Value);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Checks length, then digits, then letters, an order unlike GetExplanation, and never
        /// checks MaximumTimesUsable or ExpirationWithoutChangeDays; an empty result means none of
        /// the checked rules failed. Example: "abc1" with a minimum length of 8 and 2 digits gives
        /// the length sentence (only 4 characters) and the digit sentence (only 1) on two lines.
        /// password is read as soon as any of the three rules has a value, so it cannot be null
        /// then.
        /// </summary>
        public override string GetExplanationForRequirementsFailure(string password)
        {
            StringBuilder sb = new StringBuilder();

            if (MinimumNumberOfCharacters.HasValue)
            {
                // Length is checked first, so its sentence never needs a separating newline.
                if (password.Length < MinimumNumberOfCharacters.Value)
                {
                    sb.AppendFormat("The minimum password length is {0}. Your new password is only {1} character(s).",
                                    MinimumNumberOfCharacters.Value, password.Length);
                }
            }

            if (MinimumNumberOfNumericCharacters.HasValue)
            {
                int digitCount = 0;
                for (int i = 0; i < password.Length; i++)
                {
                    // Char.IsDigit counts any Unicode decimal digit, not only 0 to 9.
                    if (Char.IsDigit(password, i))
                        digitCount++;
                }

                if (digitCount < MinimumNumberOfNumericCharacters.Value)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(Environment.NewLine);
                    }
                    sb.AppendFormat("The password must contain at least {0} numeric character(s). Your new password contains only {1} numeric character(s).", MinimumNumberOfNumericCharacters.Value,
                       digitCount);
                }
            }

            if (MinimumNumberOfAlphaCharacters.HasValue)
            {
                int letterCount = 0;
                for (int i = 0; i < password.Length; i++)
                {
                    // Char.IsLetter counts any Unicode letter, so accented letters count toward
                    // the alphabetic minimum.
                    if (Char.IsLetter(password, i))
                        letterCount++;
                }

                if (letterCount < MinimumNumberOfAlphaCharacters.Value)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(Environment.NewLine);
                    }
                    sb.AppendFormat("The password must contain at least {0} alphabetic character(s). Your new password contains only {1} alphabetic character(s).", MinimumNumberOfAlphaCharacters.Value,
                       letterCount);
                }
            }
            return sb.ToString();
        }
    }
}
