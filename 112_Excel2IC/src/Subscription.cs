/*
 * Base for one client subscription: keeps its id, callback channel, current worksheet and the
 * Excel application's separators, and turns an Excel number format into a ValueFormat of decimal
 * digits and a scale. Derived classes react to selection changes and cell updates. OnSheetChanged
 * must run before parseNumberFormat, because parsing compares characters against the separators it
 * stores.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using Excel2IC;

namespace Excel2IC
{
    abstract class Subscription
    {
        public readonly int Id;
        public readonly IBookServiceCallback Callback;
        protected Excel.Worksheet Sheet;
        protected char DecimalSeparator;
        protected char ThousandsSeparator;

        public abstract void OnSelectionChanged(CellRect rect);

        public abstract void OnCellsUpdated(CellRect rect);

        public Subscription(int id, IBookServiceCallback callback)
        {
            Id = id;
            Callback = callback;
        }

        /// <summary>
        /// With a null sheet the separators fall back to '.' and ','; otherwise only the first
        /// character of the application's separator is kept.
        /// </summary>
        public virtual void OnSheetChanged(Excel.Worksheet sheet)
        {
            Sheet = sheet;
            DecimalSeparator = sheet != null && !string.IsNullOrEmpty(sheet.Application.DecimalSeparator) 
                ? sheet.Application.DecimalSeparator[0] : '.';
            ThousandsSeparator = sheet != null && !string.IsNullOrEmpty(sheet.Application.ThousandsSeparator) 
                ? sheet.Application.ThousandsSeparator[0] : ',';
        }

        /// <summary>
        /// A new ValueFormat(2, 0) on each read; used for "General" and every format the parser
        /// does not handle.
        /// </summary>
        protected ValueFormat defaultValueFormat
        {
            get
            {
                return new ValueFormat(2, 0);
            }
        }

        /// <summary>
        /// Only the first section, the one for positive numbers, is read. Example with separators
        /// '.' and ',': "#,##0.00" gives (2, 0), since the ',' is followed by digit placeholders
        /// and only the two placeholders after '.' are counted.
        /// </summary>
        protected ValueFormat parseNumberFormat(string numberFormat)
        {
            var decimalDigits = 0;
            var percentExp = 0;
            var firstSection = numberFormat.Split(';')[0];
            if (firstSection == "General")
            {
                return defaultValueFormat;
            }
            var zeroFound = false;
            var decimalPointFound = false;
            var thousandsPlaces = 0;
            var valid = true;
            for (int i = 0; valid && i < firstSection.Length; ++i)
            {
                var c = firstSection[i];
                // A digit placeholder resets thousandsPlaces, so only separators after the last
                // placeholder scale the value: "#,##0," gives (0, 3) and "0.0%" gives (1, 2).
                if (c == '0' || c == '#' || c == '?')
                {
                    if (decimalPointFound)
                    {
                        decimalDigits++;
                    }
                    thousandsPlaces = 0;
                    zeroFound = true;
                }
                else if (c == DecimalSeparator)
                {
                    decimalPointFound = true;
                }
                else if (c == ThousandsSeparator)
                {
                    thousandsPlaces++;
                }
                else if (c == '%')
                {
                    percentExp = 2;
                }
                else if (c == '\"')
                {
                    // Quoted literal text is skipped whole; an unclosed quote makes the format
                    // fall back to the default.
                    var end = firstSection.IndexOf('\"', i + 1);
                    if (end < 0)
                        return defaultValueFormat;
                    i = end;
                }
                else if (c == '\\' || c == '_' || c == '*')
                {
                    // Escape, padding and fill codes take the next character as a literal, which
                    // is skipped.
                    i++;
                }
                else if (c == 'E' || c == '@' || c == '/' || c == '[')
                {
                    // Scientific, text, fraction and bracketed codes are not parsed and give the
                    // default format.
                    return defaultValueFormat;
                }
            }
            if (!zeroFound)
                return defaultValueFormat;
            return new ValueFormat(decimalDigits, percentExp + thousandsPlaces * 3);
        }
    }
}
