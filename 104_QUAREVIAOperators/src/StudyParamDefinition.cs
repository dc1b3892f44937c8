/*
 * Parameter types a study exposes, each keeping its current setting as a string in Value. Typed
 * subclasses convert their default through a static ToValue, and some provide FromValue to read
 * the string back; the number, date and time ToValue methods use the invariant culture, so their
 * output does not depend on the machine's locale. Dependencies hold condition, action and value
 * triples added through AddDependency.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Operators.Primitives;

namespace QUAREVIA.Operators
{
    public abstract class StudyParamDefinition
    {
        public readonly string  Name;

        public bool             AffectsDisplayOnly;
        public string           Value;
        public string           Column;
        public string           Row;
        public int              Level;
        public readonly List<Dependency> Dependencies = new List<Dependency>();
        
        /// <summary>
        /// Column starts equal to the name, so a parameter placed without Layout still has a
        /// column; Row stays null and Level stays 0.
        /// </summary>
        protected StudyParamDefinition(string name)
        {
            Name    = name;
            Column  = name;
        }

        public void AddDependency(string condition, DependencyAction action, string value = "")
        {
            Dependencies.Add(new Dependency(condition, action, value));
        }
    }

    public sealed class StudyValueParamDef: StudyParamDefinition
    {
        public bool         Integer;
        public double       Min;
        public double       Max;

        public StudyValueParamDef(string name, double defaultValue): base(name)
        {
            Value = ToValue(defaultValue);
        }

        /// <summary>
        /// The invariant culture keeps a dot as the decimal separator: 0.7 becomes "0.7" even on a
        /// machine that writes 0,7.
        /// </summary>
        public static string ToValue(double numericValue)
        {
            return numericValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public sealed class StudyChoiceParamDef: StudyParamDefinition
    {
        public bool TextEditable;
        /// <summary>
        /// Strings convert implicitly to Choice, so Choices.Add accepts a plain name.
        /// </summary>
        public readonly List<Choice> Choices = new List<Choice>(); 
 
        public StudyChoiceParamDef(string name): base(name)
        {}
    }

    public struct Choice
    {
        public string Name;
        public string Subst;

        /// <summary>
        /// A string converted this way has a null Subst.
        /// </summary>
        public static implicit operator Choice(string name)
        {
            return new Choice {Name = name};
        }
    }

    public sealed class StudyColorParamDef : StudyParamDefinition
    {
        public StudyColorParamDef(string name, Color defaultValue) 
            : base(name)
        {
            Value = ToValue(defaultValue);
        }

        /// <summary>
        /// Writes 0x, then inverted alpha, blue, green and red as two hex digits each; opaque
        /// Color.FromArgb(255, 10, 20, 30) gives 0x001E140A.
        /// </summary>
        public static string ToValue(Color color)
        {
            return string.Format("0x{0:X2}{1:X2}{2:X2}{3:X2}",
                                 255 - color.A, color.B, color.G, color.R);
        }

        public static Color FromValue(string value)
        {
            // Standard encoding method is used. We can safely assume uint
            var v   = (uint)new System.ComponentModel.UInt32Converter().ConvertFromString(value);

            // Reverses ToValue: for 0x001E140A, alpha is 255 - 0 = 255, the variable r gets 0x1E =
            // 30 and b gets 0x0A = 10, and passing them in b, g, r order restores red 10 and blue
            // 30.
            var a   = 255 - ((v & 0xFF000000) >> 24);
            var r   = (v & 0x00FF0000) >> 16;
            var g   = (v & 0x0000FF00) >> 8;
            var b   = (v & 0x000000FF);

            return Color.FromArgb((int)a, (int)b, (int)g, (int)r);
        }
    }

    public sealed class StudyInputParamDef : StudyParamDefinition
    {
        public StudyInputParamDef(string name) 
            : base(name)
        {}
    }

    public sealed class StudyMoreParamDef: StudyParamDefinition
    {
        public string   BackColor;
        /// <summary>
        /// Layout.findFreeMoreLevel replaces this default of 1 for the entries it creates, and
        /// parameters grouped under the entry copy it into their Level.
        /// </summary>
        public int      MoreLevel   = 1;
 
        public StudyMoreParamDef(string name) 
            : base(name)
        {}

        public void TakeBackColorFrom(StudyColorParamDef colorParam)
        {
            // The color parameter's name becomes the dependency condition, with SetMoreParmColor
            // as the action and an empty value.
            AddDependency(colorParam.Name, DependencyAction.SetMoreParmColor, string.Empty);
        }
    }

    public sealed class StudyColorSignalParamDef : StudyParamDefinition
    {
        public StudyColorSignalParamDef(string name)
            : base(name)
        {
        }
    }

    public sealed class StudyPriceStringParamDef : StudyParamDefinition
    {
        public StudyPriceStringParamDef(string name, double defaultValue)
            : base(name)
        {
            // Uses the same invariant-culture text as StudyValueParamDef.ToValue, so 1.25 stays
            // "1.25".
            Value = defaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public sealed class StudyStringParamDef : StudyParamDefinition
    {
        public StudyStringParamDef(string name, string defaultValue)
            : base(name)
        {
            Value = defaultValue;
        }
    }

    public sealed class StudyCheckParamDef : StudyParamDefinition
    {
        public StudyCheckParamDef(string name, bool defaultValue)
            : base(name)
        {
            // A check stores "1" when set and "0" when clear.
            Value = (defaultValue ? "1" : "0");
        }
    }

    public sealed class StudySymbolParamDef : StudyParamDefinition
    {
        public StudySymbolParamDef(string name, SymbolType defaultValue)
            : base(name)
        {
            Value = ToValue(defaultValue);
        }

        public static string ToValue(SymbolType symbol)
        {
            // Stores the enum number rather than its name, so SymbolType.BigSquare becomes "19".
            return Convert.ToInt32(symbol).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static SymbolType FromValue(string value)
        {
            return (SymbolType)Int32.Parse(value);
        }
    }

    public sealed class StudyDateParamDef : StudyParamDefinition
    {
        public StudyDateParamDef(string name, DateTime defaultValue)
            : base(name)
        {
            Value = ToValue(defaultValue);
        }

        public static string ToValue(DateTime date)
        {
            // Month comes first, with two digits for month and day and four for the year; any time
            // of day is dropped.
            return date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static DateTime FromValue(string value)
        {
            // Accepts only that exact pattern; any other text throws FormatException.
            return DateTime.ParseExact(value, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public sealed class StudyTimeParamDef : StudyParamDefinition
    {
        public StudyTimeParamDef(string name, DateTime defaultValue)
            : base(name)
        {
            Value = ToValue(defaultValue);
        }

        public static string ToValue(DateTime time)
        {
            // Keeps a 24-hour time to the millisecond, for example 09:05:03.250, and drops the
            // date.
            return time.ToString("HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
        }
        public static DateTime FromValue(string value)
        {
            // The result's date part is the current date, because the format contains no date.
            return DateTime.ParseExact(value, "HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public sealed class StudyConditionParamDef : StudyParamDefinition
    {
        public StudyConditionParamDef(string name)
            : base(name)
        {
        }
    }

    public sealed class StudyFileSelectParamDef : StudyParamDefinition
    {
        public StudyFileSelectParamDef(string name)
            : base(name)
        {
        }
    }

    public sealed class StudyBrowseButtonParamDef : StudyParamDefinition
    {
        public string RefersTo;

        public StudyBrowseButtonParamDef(string name, StudyFileSelectParamDef refersTo)
            : base(name)
        {
            // Stores only the referenced parameter's name, not the object itself.
            RefersTo = refersTo.Name;
        }
    }

    public sealed class StudyInstanceIdParamDef : StudyParamDefinition
    {
        public StudyInstanceIdParamDef(string name)
            : base(name)
        {
        }
    }

    public struct Dependency
    {
        public string Condition;
        public DependencyAction Action;
        public string Value;

        public Dependency(string condition, DependencyAction action, string value = "")
        {
            Condition   = condition;
            Action      = action;
            Value       = value;
        }
    }
}
