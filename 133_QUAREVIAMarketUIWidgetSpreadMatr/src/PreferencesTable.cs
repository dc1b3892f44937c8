/*
 * Stores a spread-matrix widget's preferences in two ways: a dictionary of generic values seeded
 * from the attribute on each PreferencesKey enum field, and dedicated fields for four special
 * settings (button colors keyed by color scheme and working-orders state, net-change colors, a
 * fixed six-slot array of predefined order sizes, and a default order size). Every update path
 * compares the incoming value with the current one and fires the cumulative Changed event only
 * when something differs. Callers can suspend that event and resume it later. Import copies
 * another table's values and fires one event listing every changed key. The table writes itself to
 * a bit archive as a version-7 record and reads versions 0 to 7; each version's reader calls the
 * previous one and then reads the fields that version appended, so the write order must match that
 * chain exactly.
 */
namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.UI.Controls.Thermometer;
    using QUAREVIA.Framework.UI.Controls.Types;
    using QUAREVIA.Market.Model.SpreadMatrixContract;
    using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
    using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

    /// <summary>
    ///     Holds the user's preferences for the widget.
    /// </summary>
    public class PreferencesTable : IArchiveNode
    {
        /// <summary>
        /// Written first by SerializeToArchive and the highest version deserializeVersion accepts.
        /// A new archived field needs this bumped, its write appended at the end of
        /// SerializeToArchive, and a new deserializeVersionN that calls the previous reader and
        /// then reads the field.
        /// </summary>
        public const ushort PREFERENCES_TABLE_VERSION = 7;

        /// <summary>
        /// Holds a boxed current value for every PreferencesKey, including the four special keys,
        /// because the constructor adds one entry per enum value. Indexing by any key therefore
        /// never misses, and Import can walk this dictionary to visit every key.
        /// </summary>
        readonly IDictionary<PreferencesKey, object> _values = new Dictionary<PreferencesKey, object>();
        /// <summary>
        /// Declared type of each key, taken from its PreferenceValueAttribute. Checks compare this
        /// with Type equality, so a derived type or a different numeric type (int instead of long,
        /// for example) fails the check.
        /// </summary>
        readonly IDictionary<PreferencesKey, Type> _preferencesTypes = new Dictionary<PreferencesKey, Type>();
        /// <summary>
        /// Shared by every path that reports changes. It fires either a single key or a list of
        /// keys, and it is suspended and resumed through SuspendChanged and ResumeChanged.
        /// </summary>
        readonly CumulativeEvent<PreferencesKey> _changedEvent = new CumulativeEvent<PreferencesKey>();

        /// <summary>
        /// Defaults hold 18 entries, one for each of six color schemes in each of three
        /// working-orders states. GetButtonColor reads a missing entry as Color.Empty.
        /// </summary>
        readonly Dictionary<ButtonColorKey, Color> _buttonColors = createDefaultButtonColors();
        /// <summary>
        /// Defaults cover Unchanged, Increase and Decrease only. UpdateNetChangeColors skips
        /// NoChange, so that type is never stored here.
        /// </summary>
        readonly Dictionary<NetChangeType, BasicColors> _netChangeColors = createDefaultNetChangeColors();

        /// <summary>
        /// Length is fixed at six. The private setter copies elements into this same array instead
        /// of replacing it, which is why UpdatePredefinedOrderSizes rejects input of any other
        /// length.
        /// </summary>
        readonly decimal[] _predefinedOrderSizes = new decimal[]
            {
                Convert.ToDecimal(1), Convert.ToDecimal(5), Convert.ToDecimal(10),
                Convert.ToDecimal(20), Convert.ToDecimal(50), Convert.ToDecimal(100)
            };

        /// <summary>
        /// Changed only through UpdateDefaultOrderSize. StorePreference and GetPreference refuse
        /// the matching key.
        /// </summary>
        public decimal DefaultOrderSize { get; private set; } = Convert.ToDecimal(1);

        public PreferencesTable()
        {
            // Enum.GetValues yields a value twice if two enum names share it, and Add would then
            // throw on the duplicate key. getPreferencesAttribute fails its Verify for any field
            // without exactly one attribute.
            foreach (PreferencesKey key in Enum.GetValues(typeof(PreferencesKey)))
            {
                var attribute = getPreferencesAttribute(key);
                _preferencesTypes.Add(key, attribute.Type);
                _values.Add(key, attribute.DefaultValue);
            }
        }

        /// <summary>
        /// Returns the live dictionary typed as a sequence. Import passes another table's instance
        /// of it straight into UpdateButtonColors.
        /// </summary>
        public IEnumerable<KeyValuePair<ButtonColorKey, Color>> ButtonColors
        {
            get { return _buttonColors; }
        }

        public IEnumerable<KeyValuePair<NetChangeType, BasicColors>> NetChangeColors
        {
            get { return _netChangeColors; }
        }

        public decimal[] PredefinedOrderSizes
        {
            get { return _predefinedOrderSizes; }
            // CopyTo writes from index 0, so it needs value.Length of at most six.
            // UpdatePredefinedOrderSizes guarantees exactly six before assigning.
            private set { value.CopyTo(_predefinedOrderSizes, 0); }
        }

        /// <summary>
        /// Never returns null. A type with no entry, such as NoChange, yields a fresh default
        /// BasicColors.
        /// </summary>
        public BasicColors GetNetChangeColors(NetChangeType netChangeType)
        {
            BasicColors basicColors;
            if (!_netChangeColors.TryGetValue(netChangeType, out basicColors))
            {
                basicColors = new BasicColors();
            }
            return basicColors;
        }

        public Color GetButtonColor(ButtonFaceColorScheme colorScheme,
                                    WorkingOrdersState workingOrdersState)
        {
            // A new key is built on every call, so the lookup succeeds only through
            // ButtonColorKey's value equality and hashing, not through reference identity.
            var some = new ButtonColorKey(colorScheme, workingOrdersState);

            Color foundColor;
            if (!_buttonColors.TryGetValue(some, out foundColor))
                foundColor = Color.Empty;

            return foundColor;
        }

        /// <summary>
        /// Applies a batch of net-change colors and returns true if at least one entry changed.
        /// toNotifyChanged false lets Import collect the key and fire once for everything.
        /// </summary>
        public bool UpdateNetChangeColors(IEnumerable<KeyValuePair<NetChangeType, BasicColors>> colors,
                                          bool toNotifyChanged)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(colors, "colors");

            var anyUpdated = false;
            foreach (var color in colors)
            {
                // NoChange entries are ignored, so they never enter the dictionary.
                if (color.Key == NetChangeType.NoChange)
                    continue;

                BasicColors existingBackgroundColor;
                // An absent type is compared against a default BasicColors. An incoming value
                // equal to that default is therefore not stored for an absent type.
                if (!_netChangeColors.TryGetValue(color.Key, out existingBackgroundColor))
                    existingBackgroundColor = new BasicColors();

                if (!Equals(existingBackgroundColor, color.Value))
                {
                    _netChangeColors[color.Key] = color.Value;
                    anyUpdated = true;
                }
            }

            // One NetChangeColors notification covers the whole batch, however many entries
            // changed.
            if (anyUpdated && toNotifyChanged)
                _changedEvent.FireEvent(PreferencesKey.NetChangeColors);

            return anyUpdated;
        }

        /// <summary>
        /// Convenience overload that always notifies when something changed.
        /// </summary>
        public bool UpdateNetChangeColors(IEnumerable<KeyValuePair<NetChangeType, BasicColors>> colors)
        {
            return UpdateNetChangeColors(colors, true);
        }

        /// <summary>
        /// Notifies on change and discards whether anything was updated.
        /// </summary>
        public void UpdateButtonColors(IEnumerable<KeyValuePair<ButtonColorKey, Color>> colors)
        {
            UpdateButtonColors(colors, true);
        }

        public bool UpdateButtonColors(IEnumerable<KeyValuePair<ButtonColorKey, Color>> colors, bool toNotifyChanged)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(colors, "colors");

            var anyUpdated = false;
            foreach (var color in colors)
            {
                // Null keys are skipped so they cannot be inserted into the dictionary.
                if (color.Key == null)
                    continue; // Should never happen

                Color existingButtonColor;
                // For an absent key the comparison is against Color.Empty, so an incoming
                // Color.Empty for that key is not stored.
                if (!_buttonColors.TryGetValue(color.Key, out existingButtonColor))
                    existingButtonColor = Color.Empty;

                if (existingButtonColor != color.Value)
                {
                    _buttonColors[color.Key] = color.Value;
                    anyUpdated = true;
                }
            }

            if (anyUpdated && toNotifyChanged)
                _changedEvent.FireEvent(PreferencesKey.ButtonColors);

            return anyUpdated;
        }

        /// <summary>
        /// Returns false without touching anything for null input, input of the wrong length, or
        /// identical contents. For example, with current sizes {1,5,10,20,50,100}, the input
        /// {1,5,10,20,50,200} is copied in and notifies, while a five-element input returns false.
        /// </summary>
        public bool UpdatePredefinedOrderSizes(decimal[] predefinedOrderSizes, bool toNotifyChanged = true)
        {
            if (predefinedOrderSizes == null || 
                (PredefinedOrderSizes.Length != predefinedOrderSizes.Length) ||
                PredefinedOrderSizes.SequenceEqual(predefinedOrderSizes))
                return false;

            PredefinedOrderSizes = predefinedOrderSizes;
            if (toNotifyChanged)
            {
                _changedEvent.FireEvent(PreferencesKey.PredefinedOrderSizes);
            }

            return true;
        }

        public bool UpdateDefaultOrderSize(decimal defaultOrderSize, bool toNotifyChanged = true)
        {
            // Decimal equality ignores scale, so passing 1.0 when the current size is 1 counts as
            // no change and keeps the old value.
            if (DefaultOrderSize == defaultOrderSize)
                return false;

            DefaultOrderSize = defaultOrderSize;
            if (toNotifyChanged)
                _changedEvent.FireEvent(PreferencesKey.DefaultOrderSize);

            return true;
        }

        /// <summary>
        /// Lists every key in the order Enum.GetValues returns them, which is sorted by underlying
        /// value. Callers can use it to report every key as changed.
        /// </summary>
        public static IList<PreferencesKey> BuildFullListOfKeys()
        {
            Array keysValues = Enum.GetValues(typeof(PreferencesKey));
            var listOfKeys = new List<PreferencesKey>(keysValues.Length);
            for (int i = 0; i < keysValues.Length; i++)
                listOfKeys.Add((PreferencesKey)keysValues.GetValue(i));
            return listOfKeys;
        }

        /// <summary>
        /// Validates new value and saves it
        /// </summary>
        /// <param name="key"></param>
        /// <param name="newValue"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns>true if the value matched the declared type and was changed</returns>
        protected bool StorePreference<T>(PreferencesKey key, T newValue)
        {
            // The four special keys live in dedicated fields, and writing them through the generic
            // path would only change _values. They are logged and refused here instead.
            if (key == PreferencesKey.ButtonColors ||
                key == PreferencesKey.NetChangeColors ||
                key == PreferencesKey.PredefinedOrderSizes ||
                key == PreferencesKey.DefaultOrderSize)
            {
                Log.Error("[PreferenceTable] ButtonColors, NetChangeColors, " +
                          "PredefinedOrderSizes and DefaultOrderSize shall use special methods instead of the generic method StorePreference.");
                return false;
            }

            // A type mismatch or an unchanged value returns false. A null newValue skips the type
            // check and is stored whenever the current value is not null.
            if (shouldSetValue(key, newValue))
            {
                _values[key] = newValue;
                return true;
            }

            return false;
        }

        public void SetPreference<T>(PreferencesKey key, T newValue)
        {
            // Fires a notification for this one key, and only when the value was actually stored.
            if (StorePreference(key, newValue))
                _changedEvent.FireEvent(key);
        }

        public T GetPreference<T>(PreferencesKey key)
        {
            // Same refusal as in StorePreference. The special keys have their own getters and
            // properties.
            if (key == PreferencesKey.ButtonColors ||
                key == PreferencesKey.NetChangeColors ||
                key == PreferencesKey.PredefinedOrderSizes ||
                key == PreferencesKey.DefaultOrderSize)
            {
                Log.Error("[PreferenceTable] ButtonColors, NetChangeColors, " +
                          "PredefinedOrderSizes and DefaultOrderSize shall use special methods instead of the generic method GetPreference.");
                return default(T);
            }

            // An exact type match is required, so GetPreference<object> or GetPreference<int> on a
            // bool key logs an error and returns default(T) instead of throwing.
            if (!verifyDeclaredPreferenceType(key, typeof(T)))
            {
                Log.Error("[PreferenceTable] GetPreference: wrong generic type {0} for key {1}.", typeof(T), key);
                return default(T);
            }
            // Values enter _values only as attribute defaults or after passing the declared-type
            // check, so this unboxing cast uses the type the key declares.
            return (T)_values[key];
        }

        /// <summary>
        /// Does no type check, so unboxing throws InvalidCastException when T differs from the
        /// attribute default's type. GetDefaultValue adds the check in front of this call.
        /// </summary>
        public static T GetDefaultValueOfPreferencesKey<T>(PreferencesKey key)
        {
            return (T)getPreferencesAttribute(key).DefaultValue;
        }

        public T GetDefaultValue<T>(PreferencesKey key)
        {
            if (!verifyDeclaredPreferenceType(key, typeof(T)))
            {
                Log.Error("[PreferenceTable] GetDefaultValue: wrong generic type {0} for key {1}.", typeof(T), key);
                return default(T);
            }
            return GetDefaultValueOfPreferencesKey<T>(key);
        }

        /// <summary>
        /// Applies the special keys through their update methods with notification off, and copies
        /// generic keys through shouldSetValue. All changed keys are then reported in one event.
        /// </summary>
        public void Import(PreferencesTable table)
        {
            IList<PreferencesKey> updatedKeys = new List<PreferencesKey>();
            foreach (KeyValuePair<PreferencesKey, object> i in table._values)
            {
                // && binds tighter than ||, so each special key runs only its own update. If that
                // update reports no change, control falls into the else branch, which compares the
                // two tables' _values entries for that key.
                if (i.Key == PreferencesKey.ButtonColors &&
                    UpdateButtonColors(table.ButtonColors, false)
                    ||
                    i.Key == PreferencesKey.NetChangeColors &&
                    UpdateNetChangeColors(table.NetChangeColors, false)
                    ||
                    i.Key == PreferencesKey.PredefinedOrderSizes &&
                    UpdatePredefinedOrderSizes(table.PredefinedOrderSizes, false)
                    ||
                    i.Key == PreferencesKey.DefaultOrderSize &&
                    UpdateDefaultOrderSize(table.DefaultOrderSize, false))
                {
                    updatedKeys.Add(i.Key);
                }
                else
                {
                    if (shouldSetValue(i.Key, i.Value))
                    {
                        _values[i.Key] = i.Value;
                        updatedKeys.Add(i.Key);
                    }
                }
            }
            // Fires a single cumulative event with every changed key, and nothing when no key
            // changed.
            if (updatedKeys.Count != 0)
            {
                _changedEvent.FireEvent(new CumulativeEventArgs<PreferencesKey>(updatedKeys));
            }
        }

        /// <summary>
        /// Subscriptions go straight to the shared cumulative event. They receive single-key and
        /// multi-key notifications alike.
        /// </summary>
        public event EventHandler<CumulativeEventArgs<PreferencesKey>> Changed
        {
            add
            {
                _changedEvent.Event += value;
            }
            remove
            {
                _changedEvent.Event -= value;
            }
        }

        /// <summary>
        /// Pair each call with ResumeChanged. Its flag is passed to the event and decides whether
        /// pending requests fire on resume.
        /// </summary>
        public void SuspendChanged()
        {
            _changedEvent.SuspendFiring();
        }

        public void ResumeChanged(bool isFirePendingRequests)
        {
            _changedEvent.ResumeFiring(isFirePendingRequests);
        }

        bool verifyDeclaredPreferenceType(PreferencesKey key, Type declaredType)
        {
            // Uses the dictionary indexer. Every key is present from the constructor, so no lookup
            // misses.
            return Equals(_preferencesTypes[key], declaredType);
        }

        /// <summary>
        /// Returns true only when the value both has the key's declared type and differs from the
        /// stored value.
        /// </summary>
        bool shouldSetValue<T>(PreferencesKey key, T newValue)
        {
            if (newValue != null && !verifyDeclaredPreferenceType(key, newValue.GetType()))
                return false;

            // Arrays are compared element by element through ArrayUtil. Other values use Equals,
            // so a boxed true compared with true counts as unchanged.
            if (newValue is Array newArray)
            {
                if (!ArrayUtil.ArrayEquals(_values[key] as Array, newArray))
                    return true;
            }
            else
                if (!Equals(_values[key], newValue))
                    return true;
            return false;
        }

        internal static PreferenceValueAttribute getPreferencesAttribute(PreferencesKey key)
        {
            // Finds the enum member by its name and reads its attribute directly, without
            // inheritance. key.ToString() gives one name when several names share a value.
            object[] attributes = typeof (PreferencesKey).GetField (key.ToString())
                                                         .GetCustomAttributes(typeof (PreferenceValueAttribute), false);
            QUAREVIAUtils.Verify(attributes.Length == 1,
                            "Each PreferencesKey field should have an single PreferenceValueAttribute defined!");

            return (PreferenceValueAttribute)attributes[0];
        }

        void IArchiveNode.SerializeToArchive(IBitWriter archive)
        {
            // The version goes first so the reader can choose its chain. The writes that follow
            // must keep exactly the order that deserializeVersion0 through deserializeVersion7
            // read.
            SerializationUtils.SerializeUInt16(archive, PREFERENCES_TABLE_VERSION);

            archive.WriteBool(GetPreference<bool>(PreferencesKey.ShowHorizontalOutrights));
            archive.WriteBool(GetPreference<bool>(PreferencesKey.ShowVerticalOutrights));
            archive.WriteBool(GetPreference<bool>(PreferencesKey.ShowThermometer));
            archive.WriteBool(GetPreference<bool>(PreferencesKey.ShowStrategyColumnsLabel));
            archive.WriteBool(GetPreference<bool>(PreferencesKey.ShowLimitButtons));
            // Enum values are written as one byte each. An unchecked cast keeps only the low 8
            // bits, so members above 255 would not read back correctly.
            archive.WriteByte((byte)GetPreference<EColorTheme>(PreferencesKey.ColorTheme));
            archive.WriteByte((byte)GetPreference<EFontSize>(PreferencesKey.FontSize));
            archive.WriteByte((byte)GetPreference<EPriceDisplay>(PreferencesKey.PriceDisplay));
            archive.WriteByte((byte)GetPreference<Orientation>(PreferencesKey.LayoutOrientation));
            archive.WriteBool(GetPreference<bool>(PreferencesKey.IsSwapped));
            archive.WriteByte((byte)GetPreference<EDataColorings>(PreferencesKey.NativeDataColoring));
            // Button colors are written as 32-bit ARGB. An absent entry is written as Color.Empty,
            // whose ToArgb is 0.
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeBuy, WorkingOrdersState.NoOrders);
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeSell, WorkingOrdersState.NoOrders);
            archive.WriteByte((byte)GetPreference<EDataColorings>(PreferencesKey.SyntheticDataColoring));
            serializeButtonColor(archive, ButtonFaceColorScheme.SyntheticBuy, WorkingOrdersState.NoOrders);
            serializeButtonColor(archive, ButtonFaceColorScheme.SyntheticSell, WorkingOrdersState.NoOrders);
            archive.WriteBool(GetPreference<bool>(PreferencesKey.ShowMarketButtons));
            archive.WriteByte((byte)GetPreference<ETradedVolumeDisplaySettings>(PreferencesKey.NativeTradedVolumeDisplay));
            // This block matches the version-4 additions and must keep the same scheme/state order
            // as deserializeVersion4.
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeBuy, WorkingOrdersState.SomeOfAnother);
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeBuy, WorkingOrdersState.SomeOfTheSelected);
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeSell, WorkingOrdersState.SomeOfAnother);
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeSell, WorkingOrdersState.SomeOfTheSelected);
            serializeButtonColor(archive, ButtonFaceColorScheme.SyntheticBuy, WorkingOrdersState.SomeOfAnother);
            serializeButtonColor(archive, ButtonFaceColorScheme.SyntheticBuy, WorkingOrdersState.SomeOfTheSelected);
            serializeButtonColor(archive, ButtonFaceColorScheme.SyntheticSell, WorkingOrdersState.SomeOfAnother);
            serializeButtonColor(archive, ButtonFaceColorScheme.SyntheticSell, WorkingOrdersState.SomeOfTheSelected);
            archive.WriteBool(GetPreference<bool>(PreferencesKey.DisplayInNetChange));
            // This block matches the version-6 additions, the implied schemes in three states
            // each.
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeImpliedBuy, WorkingOrdersState.NoOrders);
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeImpliedBuy, WorkingOrdersState.SomeOfAnother);
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeImpliedBuy, WorkingOrdersState.SomeOfTheSelected);
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeImpliedSell, WorkingOrdersState.NoOrders);
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeImpliedSell, WorkingOrdersState.SomeOfAnother);
            serializeButtonColor(archive, ButtonFaceColorScheme.NativeImpliedSell, WorkingOrdersState.SomeOfTheSelected);
            // Last field, added in version 7.
            archive.WriteBool(GetPreference<bool>(PreferencesKey.CancelOrdersByRightClick));
        }

        void IArchiveNode.DeserializeFromArchive(IBitReader archive)
        {
            var version = SerializationUtils.DeserializeUInt16(archive);
            // Restored values are stored without notifying. Everything that changed is then
            // reported once below.
            var changedList = deserializeVersion(version, archive);

            if (changedList.Count != 0)
                _changedEvent.FireEvent(new CumulativeEventArgs<PreferencesKey>(changedList));
        }

        IArchiveNode IArchiveNode.SubNode
        {
            // The table has no nested archive node.
            get { return null; }
        }

        List<PreferencesKey> deserializeVersion(ushort version, IBitReader archive)
        {
            switch (version)
            {
                case 0:
                    return deserializeVersion0(archive);
                case 1:
                    return deserializeVersion1(archive);
                case 2:
                    return deserializeVersion2(archive);
                case 3:
                    return deserializeVersion3(archive);
                case 4:
                    return deserializeVersion4(archive);
                case 5:
                    return deserializeVersion5(archive);
                case 6:
                    return deserializeVersion6(archive);
                case 7:
                    return deserializeVersion7(archive);
            }

            // Reached for any version above 7. If Verify returns, an empty list comes back and no
            // preference changes.
            QUAREVIAUtils.Verify(false, 
                            "Version {0} is not supported by {1}!",
                            version,
                            GetType());
            return new List<PreferencesKey>();
        }

        List<PreferencesKey> deserializeVersion0(IBitReader archive)
        {
            var listOfKeys = new List<PreferencesKey>();
            // Reads consume the archive in sequence, so the order here is the version-0 layout
            // itself.
            restoreSetting(PreferencesKey.ShowHorizontalOutrights, listOfKeys, archive.ReadBool());
            restoreSetting(PreferencesKey.ShowVerticalOutrights, listOfKeys, archive.ReadBool());
            restoreSetting(PreferencesKey.ShowThermometer, listOfKeys, archive.ReadBool());
            restoreSetting(PreferencesKey.ShowStrategyColumnsLabel, listOfKeys, archive.ReadBool());
            restoreSetting(PreferencesKey.ShowLimitButtons, listOfKeys, archive.ReadBool());
            restoreSetting(PreferencesKey.ColorTheme, listOfKeys, (EColorTheme)archive.ReadByte());
            restoreSetting(PreferencesKey.FontSize, listOfKeys, (EFontSize)archive.ReadByte());
            return listOfKeys;
        }

        List<PreferencesKey> deserializeVersion1(IBitReader archive)
        {
            // Version 1 adds price display and layout orientation after the version-0 fields.
            var listOfKeys = deserializeVersion0(archive);
            restoreSetting(PreferencesKey.PriceDisplay, listOfKeys, (EPriceDisplay)archive.ReadByte());
            restoreSetting(PreferencesKey.LayoutOrientation, listOfKeys, (Orientation)archive.ReadByte());
            return listOfKeys;
        }

        List<PreferencesKey> deserializeVersion2(IBitReader archive)
        {
            // Version 2 adds swap state, data colorings and the NoOrders colors of the native and
            // synthetic schemes.
            var listOfKeys = deserializeVersion1(archive);
            restoreSetting(PreferencesKey.IsSwapped, listOfKeys, archive.ReadBool());
            restoreSetting(PreferencesKey.NativeDataColoring, listOfKeys, (EDataColorings)archive.ReadByte());
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeBuy, WorkingOrdersState.NoOrders);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeSell, WorkingOrdersState.NoOrders);
            restoreSetting(PreferencesKey.SyntheticDataColoring, listOfKeys, (EDataColorings)archive.ReadByte());
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.SyntheticBuy, WorkingOrdersState.NoOrders);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.SyntheticSell, WorkingOrdersState.NoOrders);
            return listOfKeys;
        }

        List<PreferencesKey> deserializeVersion3(IBitReader archive)
        {
            // Version 3 adds market-button visibility and the traded-volume display setting.
            var listOfKeys = deserializeVersion2(archive);
            restoreSetting(PreferencesKey.ShowMarketButtons, listOfKeys, archive.ReadBool());
            restoreSetting(PreferencesKey.NativeTradedVolumeDisplay, listOfKeys, (ETradedVolumeDisplaySettings)archive.ReadByte());
            return listOfKeys;
        }

        List<PreferencesKey> deserializeVersion4(IBitReader archive)
        {
            // Version 4 adds the two non-empty working-order states for the native and synthetic
            // schemes.
            var listOfKeys = deserializeVersion3(archive);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeBuy, WorkingOrdersState.SomeOfAnother);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeBuy, WorkingOrdersState.SomeOfTheSelected);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeSell, WorkingOrdersState.SomeOfAnother);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeSell, WorkingOrdersState.SomeOfTheSelected);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.SyntheticBuy, WorkingOrdersState.SomeOfAnother);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.SyntheticBuy, WorkingOrdersState.SomeOfTheSelected);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.SyntheticSell, WorkingOrdersState.SomeOfAnother);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.SyntheticSell, WorkingOrdersState.SomeOfTheSelected);
            return listOfKeys;
        }

        List<PreferencesKey> deserializeVersion5(IBitReader archive)
        {
            // Version 5 adds the net-change display flag.
            var listOfKeys = deserializeVersion4(archive);
            restoreSetting(PreferencesKey.DisplayInNetChange, listOfKeys, archive.ReadBool());
            return listOfKeys;
        }

        List<PreferencesKey> deserializeVersion6(IBitReader archive)
        {
            // Version 6 adds all three states for the implied buy and sell schemes.
            var listOfKeys = deserializeVersion5(archive);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeImpliedBuy, WorkingOrdersState.NoOrders);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeImpliedBuy, WorkingOrdersState.SomeOfAnother);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeImpliedBuy, WorkingOrdersState.SomeOfTheSelected);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeImpliedSell, WorkingOrdersState.NoOrders);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeImpliedSell, WorkingOrdersState.SomeOfAnother);
            restoreButtonColor(archive, listOfKeys, ButtonFaceColorScheme.NativeImpliedSell, WorkingOrdersState.SomeOfTheSelected);
            return listOfKeys;
        }

        List<PreferencesKey> deserializeVersion7(IBitReader archive)
        {
            // Version 7 adds cancel-by-right-click, the current layout.
            var listOfKeys = deserializeVersion6(archive);
            restoreSetting(PreferencesKey.CancelOrdersByRightClick, listOfKeys, archive.ReadBool());
            return listOfKeys;
        }

        void restoreSetting<T>(PreferencesKey key, List<PreferencesKey> listOfKeys, T value)
        {
            // Uses StorePreference, which never notifies, and records the key only when the value
            // really changed. The casts at the call sites give each value its declared type, so
            // the type check passes.
            if (StorePreference(key, value))
                listOfKeys.Add(key);
        }

        static Dictionary<ButtonColorKey, Color> createDefaultButtonColors()
        {
            // The SomeOfAnother and SomeOfTheSelected defaults for the implied schemes repeat the
            // native buy and sell colors.
            var colors = new Dictionary<ButtonColorKey, Color>
                             {
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeBuy, WorkingOrdersState.NoOrders), Color.FromArgb(69,159,191) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeSell, WorkingOrdersState.NoOrders), Color.FromArgb(191,81,61) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeImpliedBuy, WorkingOrdersState.NoOrders), Color.FromArgb(222, 248, 183) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeImpliedSell, WorkingOrdersState.NoOrders), Color.FromArgb(255, 220, 220) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.SyntheticBuy, WorkingOrdersState.NoOrders), Color.FromArgb(0,127,191) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.SyntheticSell, WorkingOrdersState.NoOrders), Color.FromArgb(204,0,0) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeBuy, WorkingOrdersState.SomeOfAnother), Color.FromArgb(92,212,255) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeSell, WorkingOrdersState.SomeOfAnother), Color.FromArgb(255,108,82) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeImpliedBuy, WorkingOrdersState.SomeOfAnother), Color.FromArgb(92,212,255) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeImpliedSell, WorkingOrdersState.SomeOfAnother), Color.FromArgb(255,108,82) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.SyntheticBuy, WorkingOrdersState.SomeOfAnother), Color.FromArgb(0,170,255) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.SyntheticSell, WorkingOrdersState.SomeOfAnother), Color.FromArgb(255,0,0) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeBuy, WorkingOrdersState.SomeOfTheSelected), Color.FromArgb(153,255,255) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeSell, WorkingOrdersState.SomeOfTheSelected), Color.FromArgb(253,153,0) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeImpliedBuy, WorkingOrdersState.SomeOfTheSelected), Color.FromArgb(153,255,255) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.NativeImpliedSell, WorkingOrdersState.SomeOfTheSelected), Color.FromArgb(253,153,0) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.SyntheticBuy, WorkingOrdersState.SomeOfTheSelected), Color.FromArgb(102,255,255) },
                                  { new ButtonColorKey(ButtonFaceColorScheme.SyntheticSell, WorkingOrdersState.SomeOfTheSelected), Color.FromArgb(255,204,0) }
                             };
            return colors;
        }

        static Dictionary<NetChangeType, BasicColors> createDefaultNetChangeColors()
        {
            // Each BasicColors takes two colors. All three defaults share the first color and
            // differ in the second.
            var colors = new Dictionary<NetChangeType, BasicColors>
                             {
                                 { NetChangeType.Unchanged, new BasicColors(Color.FromArgb(255, 255, 255), Color.FromArgb(0, 0, 0)) },
                                 { NetChangeType.Increase, new BasicColors(Color.FromArgb(255, 255, 255), Color.FromArgb(0, 128, 0)) },
                                 { NetChangeType.Decrease, new BasicColors(Color.FromArgb(255, 255, 255), Color.FromArgb(255, 0, 0)) }
                             };
            return colors;
        }

        private void serializeButtonColor(IBitWriter archive,
                                          ButtonFaceColorScheme colorScheme,
                                          WorkingOrdersState workingOrdersState)
        {
            Color color = GetButtonColor(colorScheme, workingOrdersState);
            // The int-to-uint cast keeps all 32 bits, so restoreButtonColor's cast back recovers
            // the same ARGB value.
            archive.WriteUInt((uint)color.ToArgb(), 32);
        }

        private void restoreButtonColor(IBitReader archive,
                                        ICollection<PreferencesKey> listOfKeys,
                                        ButtonFaceColorScheme colorScheme,
                                        WorkingOrdersState workingOrdersState)
        {
            // Color equality in System.Drawing also compares how a color was made. A value of 0
            // read for an entry that is currently Color.Empty is therefore unequal and gets
            // stored.
            Color color = Color.FromArgb((int)archive.ReadUInt(32));
            Color buttonColor = GetButtonColor(colorScheme, workingOrdersState);
            if (color == buttonColor)
                return;

            //have to perform direct assignment here to exclude extra firing of the notification 'Changed'
            _buttonColors[new ButtonColorKey(colorScheme, workingOrdersState)] = color;
            // The ButtonColors key is added only once, however many colors this archive changes.
            if (!listOfKeys.Contains(PreferencesKey.ButtonColors))
                listOfKeys.Add(PreferencesKey.ButtonColors);
        }
    }
}
