/*
 * Stand-in for the host's native price formatting library FormatPriceWrapper_64.dll, which part
 * 015 (QUAREVIA.Framework.Service.PriceFormatting) calls through P/Invoke. Built as
 * libFormatPriceWrapper_64.so into bin/, where Mono finds it under the library name the code
 * gives. Own code, written from the calls of 015 and the fields of the 076 structures:
 *
 *  - PriceScale.Scale of zero or below formats decimals: -2 is two decimal places (a tick of
 *    0.01), 0 whole numbers. UserDefinedDecimalPlaces takes DecimalPlaces instead, and
 *    UseAuxDecimalPlaces AuxDecimalPlaces; NumberExtraResolution adds places.
 *  - A positive Scale formats fractions of 1/Scale: 32 gives "101'16" for 101 16/32, the
 *    numerator as wide as Scale - 1. Half a tick is written "+" when AllowPlusesForHalves is set
 *    ("101'16+"), else as ".5" ("101'16.5").
 *  - RoundDecimal rounds half away from zero, else the price is cut to the places shown.
 *    ForceSign writes "+" before positive prices, EliminateDec0 drops trailing zeros (and a zero
 *    fraction), DecimalSeparator is the separator character (0 means '.'), IsPadded pads with
 *    spaces on the left to NumberOfChars.
 *  - UnformatPriceEx reads what FormatPriceEx writes and returns INT_MIN for anything else.
 *  - FormatVolume writes VolumeScale.ExtraResolution decimal places, FormatVolumeHiPrecision a
 *    decimal VARIANT with ExtraResolutionForHighPrecision places.
 *  - ToJson/FromJson write and read the display specification as a JSON object whose keys are
 *    the field names.
 * Strings are returned as BSTRs: a 4-byte byte length before UTF-16 text, allocated with malloc,
 * as Mono frees them. Fields the stand-in does not use: InfoClassification, PriceScale.Fraction
 * and Base, PureText, LimitedFractions, DisplayMode, FractionDisplayMode.
 */
#include <ctype.h>
#include <limits.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t WCHAR;
typedef int16_t VARIANT_BOOL;

typedef struct
{
    int32_t Scale;
    int32_t Fraction;
    int32_t Base;
} PriceScale;

typedef struct
{
    int32_t ExtraResolution;
    int32_t ExtraResolutionForHighPrecision;
} VolumeScale;

typedef struct
{
    VARIANT_BOOL IsPadded;
    VARIANT_BOOL ForceSign;
    VARIANT_BOOL EliminateDec0;
    VARIANT_BOOL PureText;
    VARIANT_BOOL LimitedFractions;
    VARIANT_BOOL AllowPlusesForHalves;
    int32_t NumberOfChars;
    uint8_t DisplayMode;
    uint8_t FractionDisplayMode;
    VARIANT_BOOL RoundDecimal;
    uint8_t DecimalSeparator;
    int32_t NumberExtraResolution;
    int32_t DecimalPlaces;
    int32_t AuxDecimalPlaces;
    VARIANT_BOOL UseAuxDecimalPlaces;
    VARIANT_BOOL UserDefinedDecimalPlaces;
} PriceDisplaySpecification;

typedef struct
{
    int32_t InfoClassification;
    PriceScale PriceScale;
    VolumeScale VolumeScale;
    PriceDisplaySpecification PriceDisplaySpecification;
} FormatInfoParams;

/* A VARIANT as the caller passes it by value; a DECIMAL overlays its first 16 bytes. */
typedef struct
{
    uint16_t vt;
    uint16_t reserved1;
    uint16_t reserved2;
    uint16_t reserved3;
    union
    {
        int32_t lVal;
        int64_t llVal;
        double dblVal;
        WCHAR *bstrVal;
        void *record[2];
    } value;
} VARIANT;

enum { VT_I4 = 3, VT_R8 = 5, VT_BSTR = 8, VT_DECIMAL = 14, VT_I8 = 20 };

#define MAX_PLACES 15
#define BUFFER_SIZE 128

static WCHAR *toBstr(const char *text)
{
    size_t length = strlen(text);
    uint32_t *block = malloc(sizeof(uint32_t) + (length + 1) * sizeof(WCHAR));
    if (block == NULL)
        return NULL;
    block[0] = (uint32_t)(length * sizeof(WCHAR));
    WCHAR *chars = (WCHAR *)(block + 1);
    for (size_t i = 0; i < length; i++)
        chars[i] = (unsigned char)text[i];
    chars[length] = 0;
    return chars;
}

static int clampPlaces(int places)
{
    return places < 0 ? 0 : (places > MAX_PLACES ? MAX_PLACES : places);
}

static char separatorOf(const PriceDisplaySpecification *spec)
{
    return spec->DecimalSeparator != 0 ? (char)spec->DecimalSeparator : '.';
}

static int decimalPlacesOf(const FormatInfoParams *params)
{
    const PriceDisplaySpecification *spec = &params->PriceDisplaySpecification;
    int places = -params->PriceScale.Scale;
    if (spec->UserDefinedDecimalPlaces)
        places = spec->DecimalPlaces;
    if (spec->UseAuxDecimalPlaces)
        places = spec->AuxDecimalPlaces;
    return clampPlaces(places + spec->NumberExtraResolution);
}

/* Rounds half away from zero, or cuts, to a multiple of 1/steps. */
static double toSteps(double value, double steps, int round)
{
    double scaled = value * steps;
    /* Guards against 0.285 * 100 = 28.499999...: the representation error is not a half. */
    double nudged = scaled + (scaled >= 0 ? 1e-9 : -1e-9);
    return round ? (scaled >= 0 ? floor(nudged + 0.5) : ceil(nudged - 0.5)) : trunc(nudged);
}

static void stripTrailingZeros(char *text, char separator)
{
    char *dot = strchr(text, separator);
    if (dot == NULL)
        return;
    char *end = text + strlen(text) - 1;
    while (end > dot && *end == '0')
        *end-- = '\0';
    if (end == dot)
        *end = '\0';
}

/* Digits of an unsigned whole number of steps, split by places: 12345 with 2 places is 123.45. */
static void writeFixed(char *out, size_t size, unsigned long long steps, int places, char separator)
{
    if (places == 0)
    {
        snprintf(out, size, "%llu", steps);
        return;
    }
    unsigned long long unit = 1;
    for (int i = 0; i < places; i++)
        unit *= 10;
    snprintf(out, size, "%llu%c%0*llu", steps / unit, separator, places, steps % unit);
}

/* Puts the sign before the digits (none for a price shown as zero) and pads the text. */
static void finish(char *text, size_t size, int negative, int isZero, const PriceDisplaySpecification *spec)
{
    char body[BUFFER_SIZE];
    const char *sign = isZero ? "" : (negative ? "-" : (spec->ForceSign ? "+" : ""));
    snprintf(body, sizeof body, "%s%s", sign, text);
    int width = spec->IsPadded ? spec->NumberOfChars : 0;
    if (width >= BUFFER_SIZE)
        width = BUFFER_SIZE - 1;
    snprintf(text, size, "%*s", width, body);
}

static void formatDecimal(char *out, size_t size, double price, const FormatInfoParams *params)
{
    const PriceDisplaySpecification *spec = &params->PriceDisplaySpecification;
    int places = decimalPlacesOf(params);
    char separator = separatorOf(spec);
    double steps = toSteps(fabs(price), pow(10, places), spec->RoundDecimal);
    writeFixed(out, size, (unsigned long long)steps, places, separator);
    if (spec->EliminateDec0)
        stripTrailingZeros(out, separator);
    finish(out, size, price < 0, steps == 0, spec);
}

static void formatFraction(char *out, size_t size, double price, const FormatInfoParams *params)
{
    const PriceDisplaySpecification *spec = &params->PriceDisplaySpecification;
    long long denominator = params->PriceScale.Scale;
    double halves = toSteps(fabs(price), 2.0 * denominator, spec->RoundDecimal);
    unsigned long long totalHalves = (unsigned long long)halves;
    unsigned long long whole = totalHalves / (2 * denominator);
    unsigned long long numerator = (totalHalves % (2 * denominator)) / 2;
    int half = (int)(totalHalves % 2);
    char digits[24];
    int width = snprintf(digits, sizeof digits, "%lld", denominator - 1);

    if (spec->EliminateDec0 && numerator == 0 && !half)
        snprintf(out, size, "%llu", whole);
    else if (half)
        snprintf(out, size, "%llu'%0*llu%s", whole, width, numerator, spec->AllowPlusesForHalves ? "+" : ".5");
    else
        snprintf(out, size, "%llu'%0*llu", whole, width, numerator);
    finish(out, size, price < 0, totalHalves == 0, spec);
}

WCHAR *FormatPriceEx(double priceValue, FormatInfoParams *formatPriceParameters)
{
    char text[BUFFER_SIZE] = "";
    if (!isnan(priceValue) && !isinf(priceValue) && fabs(priceValue) < 1e15)
    {
        if (formatPriceParameters->PriceScale.Scale > 0)
            formatFraction(text, sizeof text, priceValue, formatPriceParameters);
        else
            formatDecimal(text, sizeof text, priceValue, formatPriceParameters);
    }
    return toBstr(text);
}

/* Reads digits into *value; returns the count read. */
static int readDigits(const char **cursor, unsigned long long *value)
{
    int count = 0;
    *value = 0;
    while (isdigit((unsigned char)**cursor) && count < 18)
    {
        *value = *value * 10 + (unsigned long long)(**cursor - '0');
        (*cursor)++;
        count++;
    }
    return count;
}

double UnformatPriceEx(const char *price, FormatInfoParams *formatPriceParameters)
{
    const double invalid = (double)INT_MIN;
    if (price == NULL)
        return invalid;

    const PriceDisplaySpecification *spec = &formatPriceParameters->PriceDisplaySpecification;
    const char *cursor = price;
    while (*cursor == ' ')
        cursor++;
    double sign = 1;
    if (*cursor == '-' || *cursor == '+')
        sign = *cursor++ == '-' ? -1 : 1;

    unsigned long long whole, part;
    if (readDigits(&cursor, &whole) == 0)
        return invalid;
    double value = (double)whole;

    int scale = formatPriceParameters->PriceScale.Scale;
    if (scale > 0)
    {
        if (*cursor == '\'')
        {
            cursor++;
            if (readDigits(&cursor, &part) == 0 || part >= (unsigned long long)scale)
                return invalid;
            double numerator = (double)part;
            if (*cursor == '+' || (cursor[0] == '.' && cursor[1] == '5'))
            {
                numerator += 0.5;
                cursor += *cursor == '+' ? 1 : 2;
            }
            value += numerator / scale;
        }
    }
    else if (*cursor == separatorOf(spec))
    {
        cursor++;
        int count = readDigits(&cursor, &part);
        if (count == 0)
            return invalid;
        value += (double)part / pow(10, count);
    }

    while (*cursor == ' ')
        cursor++;
    return *cursor == '\0' ? sign * value : invalid;
}

WCHAR *FormatVolume(double value, FormatInfoParams *parameters)
{
    char text[BUFFER_SIZE] = "";
    if (!isnan(value) && !isinf(value) && fabs(value) < 1e15)
    {
        int places = clampPlaces(parameters->VolumeScale.ExtraResolution);
        double steps = toSteps(fabs(value), pow(10, places), 1);
        char digits[64];
        writeFixed(digits, sizeof digits, (unsigned long long)steps, places, '.');
        snprintf(text, sizeof text, "%s%s", value < 0 && steps != 0 ? "-" : "", digits);
    }
    return toBstr(text);
}

/* A DECIMAL: 96-bit magnitude, a power of ten below it and a sign bit. */
static void formatDecimalVariant(char *out, size_t size, const VARIANT *value, int places)
{
    const unsigned char *bytes = (const unsigned char *)value;
    int scale = bytes[2];
    int negative = (bytes[3] & 0x80) != 0;
    uint32_t hi;
    uint64_t lo;
    memcpy(&hi, bytes + 4, sizeof hi);
    memcpy(&lo, bytes + 8, sizeof lo);
    unsigned __int128 magnitude = ((unsigned __int128)hi << 64) | lo;

    /* Brings the magnitude to the wanted places, rounding half away from zero. */
    for (; scale < places; scale++)
        magnitude *= 10;
    int dropped = 0;
    for (; scale > places; scale--)
    {
        dropped = (int)(magnitude % 10);
        magnitude /= 10;
    }
    if (dropped >= 5)
        magnitude++;

    char digits[64];
    int length = 0;
    do
    {
        digits[length++] = (char)('0' + (int)(magnitude % 10));
        magnitude /= 10;
    } while (magnitude != 0 || length <= places);

    size_t at = 0;
    if (negative && !(length == 1 && digits[0] == '0') && strspn(digits, "0") != (size_t)length)
        out[at++] = '-';
    for (int i = length - 1; i >= 0 && at + 2 < size; i--)
    {
        out[at++] = digits[i];
        if (i == places && places > 0)
            out[at++] = '.';
    }
    out[at] = '\0';
}

WCHAR *FormatVolumeHiPrecision(VARIANT value, FormatInfoParams *parameters)
{
    char text[BUFFER_SIZE] = "";
    int places = clampPlaces(parameters->VolumeScale.ExtraResolutionForHighPrecision);
    FormatInfoParams asVolume = *parameters;
    asVolume.VolumeScale.ExtraResolution = places;
    switch (value.vt)
    {
    case VT_DECIMAL:
        formatDecimalVariant(text, sizeof text, &value, places);
        return toBstr(text);
    case VT_R8:
        return FormatVolume(value.value.dblVal, &asVolume);
    case VT_I4:
        return FormatVolume(value.value.lVal, &asVolume);
    case VT_I8:
        return FormatVolume((double)value.value.llVal, &asVolume);
    default:
        /* Any other kind of value has no volume to format. */
        return toBstr(text);
    }
}

#define SPEC_BOOLEANS(X) \
    X(IsPadded) X(ForceSign) X(EliminateDec0) X(PureText) X(LimitedFractions) X(AllowPlusesForHalves) \
    X(RoundDecimal) X(UseAuxDecimalPlaces) X(UserDefinedDecimalPlaces)
#define SPEC_NUMBERS(X) \
    X(NumberOfChars) X(DisplayMode) X(FractionDisplayMode) X(DecimalSeparator) X(NumberExtraResolution) \
    X(DecimalPlaces) X(AuxDecimalPlaces)

WCHAR *ToJson(PriceDisplaySpecification *spec)
{
    char text[1024];
    size_t at = 0;
    at += snprintf(text + at, sizeof text - at, "{");
#define WRITE_BOOLEAN(name) at += snprintf(text + at, sizeof text - at, "\"" #name "\":%s,", spec->name ? "true" : "false");
#define WRITE_NUMBER(name) at += snprintf(text + at, sizeof text - at, "\"" #name "\":%d,", (int)spec->name);
    SPEC_BOOLEANS(WRITE_BOOLEAN)
    SPEC_NUMBERS(WRITE_NUMBER)
    text[at - 1] = '}';
    return toBstr(text);
}

/* Finds "name": in the object and returns the text after the colon, or NULL. */
static const char *findValue(const char *json, const char *name)
{
    size_t length = strlen(name);
    for (const char *at = strchr(json, '"'); at != NULL; at = strchr(at + 1, '"'))
    {
        if (strncmp(at + 1, name, length) == 0 && at[length + 1] == '"')
        {
            const char *value = at + length + 2;
            while (isspace((unsigned char)*value))
                value++;
            if (*value != ':')
                return NULL;
            value++;
            while (isspace((unsigned char)*value))
                value++;
            return value;
        }
    }
    return NULL;
}

void FromJson(const char *jsonValue, PriceDisplaySpecification *spec)
{
    memset(spec, 0, sizeof *spec);
    if (jsonValue == NULL || strchr(jsonValue, '{') == NULL)
        return;
    const char *value;
#define READ_BOOLEAN(name) \
    if ((value = findValue(jsonValue, #name)) != NULL) \
        spec->name = strncmp(value, "true", 4) == 0 ? -1 : 0;
#define READ_NUMBER(name) \
    if ((value = findValue(jsonValue, #name)) != NULL) \
        spec->name = (int)strtol(value, NULL, 10);
    SPEC_BOOLEANS(READ_BOOLEAN)
    SPEC_NUMBERS(READ_NUMBER)
}
