using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;

using QUAREVIA.Market.Model.SpreadMatrixContract;


namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    /// <summary>
    ///     Contains data that determines a color of a nugget cell buttons.
    /// </summary>
    public sealed class ButtonColorKey : IEquatable<ButtonColorKey>
    {
        /// <summary>
        ///     Returns predefined <see cref="ButtonFaceColorScheme.Common">ButtonFaceColorScheme.Common</see> colors key.
        /// </summary>
        public static readonly ButtonColorKey Common =
            new ButtonColorKey(ButtonFaceColorScheme.Common, WorkingOrdersState.Any);

        /// <summary>
        ///     Creates new instance.
        /// </summary>
        /// <param name="colorScheme">Nugget's button color scheme.</param>
        /// <param name="workingOrdersState">Information about working orders presence in a button's contract.</param>
        public ButtonColorKey(ButtonFaceColorScheme colorScheme, WorkingOrdersState workingOrdersState)
        {
            // The Common scheme always stores Any, whatever state is passed. Every Common key
            // therefore equals ButtonColorKey.Common, and caches keyed by it hold one Common
            // entry.
            ColorScheme = colorScheme;
            if (colorScheme == ButtonFaceColorScheme.Common)
            {
                WorkingOrdersState = WorkingOrdersState.Any;
                return;
            }
            WorkingOrdersState = workingOrdersState;
        }

        /// <summary>
        ///     Returns all possible <see cref="ButtonColorKey"/> instances.
        /// </summary>
        public static IEnumerable<ButtonColorKey> GetAllKeys()
        {
            // Covers every scheme. Common contributes its single key, and each other scheme
            // contributes one key per working-order state except Both.
            foreach (ButtonFaceColorScheme colorSheme in Enum.GetValues(typeof(ButtonFaceColorScheme)))
            {
                foreach (ButtonColorKey key in GetAllKeys(colorSheme))
                {
                    yield return key;
                }
            }
        }

        /// <summary>
        ///     Returns all possible <see cref="ButtonColorKey">ButtonColorKey</see> instances 
        ///     for a specified <paramref name="colorSheme">color scheme</paramref>.
        /// </summary>
        public static IEnumerable<ButtonColorKey> GetAllKeys(ButtonFaceColorScheme colorSheme)
        {
            if (colorSheme == ButtonFaceColorScheme.Common)
            {
                yield return Common;
                yield break;
            }
            // Both is skipped, so this never yields a key with Both, although the constructor
            // accepts one. With N states, each non-Common scheme yields N - 1 keys.
            // Aliased members (None, Empty, ...) share a value with another member, so each value is taken once.
            foreach (WorkingOrdersState state in Enum.GetValues(typeof(WorkingOrdersState)).Cast<WorkingOrdersState>().Distinct())
            {
                if (state != WorkingOrdersState.Both)
                {
                    yield return new ButtonColorKey(colorSheme, state);
                }
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format("ButtonColorKey<{0},{1}>", ColorScheme, WorkingOrdersState);
        }

        /// <inheritdoc />
        public override bool Equals(Object obj)
        {
            return Equals(obj as ButtonColorKey);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Combines the same two fields as Equals, so equal keys hash equally.
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, ColorScheme), WorkingOrdersState);
        }

        /// <summary>
        ///     Return value indicating whether two instances are equal.
        /// </summary>
        /// <param name="first">Left instance.</param>
        /// <param name="second">Right instance.</param>
        /// <returns>
        ///     <b>true</b> if the <paramref name="first"/>
        ///     and <paramref name="second"/> instances are equal; 
        ///     otherwise, <b>false</b>.
        /// </returns>
        public static bool operator ==(ButtonColorKey first, ButtonColorKey second)
        {
            // With two arguments this resolves to static object.Equals, which handles null
            // operands before calling the override. Writing first == second here would call this
            // operator again.
            return Equals(first, second);
        }

        /// <summary>
        ///     Return value indicating whether two instances are not equal.
        /// </summary>
        /// <param name="first">Left instance.</param>
        /// <param name="second">Right instance.</param>
        /// <returns>
        ///     <b>true</b> if the <paramref name="first"/>
        ///     and <paramref name="second"/> instances are not equal; 
        ///     otherwise, <b>false</b>.
        /// </returns>
        public static bool operator !=(ButtonColorKey first, ButtonColorKey second)
        {
            return !Equals(first, second);
        }

        #region IEquatable<ButtonColorKey> Members

        /// <summary>
        ///     Returns value indicating whether the specified key
        ///     has the same contents as this key.
        /// </summary>
        /// <param name="other">Other key to investigate on content equality.</param>
        /// <returns>
        ///     <b>true</b> if the specified key has the same contents 
        ///     as this key; otherwise, <b>false</b>.
        /// </returns>
        public bool Equals(ButtonColorKey other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // other != null goes through the overloaded operator to object.Equals(other, null),
            // which returns false for a non-null other without reaching this method, so there is
            // no recursion.
            return (other != null &&
                ColorScheme == other.ColorScheme &&
                WorkingOrdersState == other.WorkingOrdersState);
        }

        #endregion

        /// <summary>
        ///     Nugget cells button face color scheme.
        /// </summary>
        public readonly ButtonFaceColorScheme ColorScheme;

        /// <summary>
        ///     Nugget cell working orders presence.
        /// </summary>
        public readonly WorkingOrdersState WorkingOrdersState;
    }
}
