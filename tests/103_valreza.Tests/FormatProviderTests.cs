/*
 * Checks Parse and ToString for each kind of format provider. Parse returns the internal value, or
 * null when the input does not fit, and ToString renders a value back. Several tests feed ToString
 * output into Parse to prove round trips. Each provider is set up only through public properties
 * and is given its culture explicitly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using valreza.CaptureIntelligence.Services.FormatProvider;
using Xunit;

namespace valreza.CaptureIntelligence.Services.FormatProvider.Tests
{
    public class FormatProviderTests
    {
        /// <summary>
        /// Builds an amount provider for culture 1031 with thousands separators and a leading
        /// minus. The decimals parameter lets the CompareTo test build two providers that differ
        /// only in DecimalDigits.
        /// </summary>
        private static AmountFormatProviderBase GermanAmount(int decimals = 2)
        {
            return new AmountFormatProviderBase
            {
                Lcid = 1031, CultureInfo = new CultureInfo(1031), HasThousands = true, DecimalDigits = decimals,
                NegativeSign = "-", StartWithNegativeSign = true
            };
        }

        [Fact]
        public void Amount_parses_and_displays_german_amounts_with_thousands()
        {
            var provider = GermanAmount();

            Assert.Equal(1234.56m, provider.Parse("1.234,56"));
            Assert.Null(provider.Parse("abc"));
            // -1100m renders with a point for thousands, two decimals and the minus first.
            Assert.Equal("-1.100,00", provider.ToString(-1100m));
            // An int argument (5, not 5m) renders as the empty string, so callers must pass a
            // decimal.
            Assert.Equal("", provider.ToString(5));
        }

        [Fact]
        public void Amount_with_a_custom_format_or_a_percent_symbol_reads_its_own_output_back()
        {
            var custom = new AmountFormatProviderBase { Lcid = 1031, CultureInfo = new CultureInfo(1031), UseCustomDefinedFormat = true, CustomDefinedFormat = "00000" };
            Assert.Equal("01100", custom.ToString(1100m));
            // The format "00000" pads 1100 to five digits, and Parse reads the padded text back to
            // 1100.
            Assert.Equal(1100m, custom.Parse("01100"));

            var percent = GermanAmount();
            percent.PercentSymbol = "%";
            percent.AllowPercent = true;
            percent.EndsWithPercentSymbol = true;
            // The percent symbol is appended directly after the two decimals, with no space.
            Assert.Equal("19,00%", percent.ToString(19m));
            Assert.Equal(19m, percent.Parse("19,00%"));
        }

        [Fact]
        public void Date_parses_and_displays_with_its_format_string()
        {
            var provider = new DateTimeFormatProviderBase { Lcid = 1031, CultureInfo = new CultureInfo(1031), FormatString = "dd.MM.yyyy" };

            Assert.Equal(new DateTime(2010, 12, 24), provider.Parse("24.12.2010"));
            // A trailing character makes the input fail the exact format, so Parse returns null.
            Assert.Null(provider.Parse("2010-12-24x"));
            Assert.Equal("24.12.2010", provider.ToString(new DateTime(2010, 12, 24)));

            // Month names come from the provider's culture, not from the thread's.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The thread culture is switched to en-US and restored in finally so later tests keep
            // the old one; the German month name parses only if the provider uses its own culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                provider.FormatString = "d. MMMM yyyy";
                Assert.Equal(new DateTime(2010, 12, 24), provider.Parse("24. Dezember 2010"));
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void Vehicle_numbers_accept_only_their_patterns()
        {
            var vin = new VinFormatProviderBase();
            Assert.Equal("WDB1240221A123456", vin.Parse("WDB1240221A123456"));
            // This input differs from the accepted one only in its last character, a letter O
            // where a digit stood.
            Assert.Null(vin.Parse("WDB1240221A12345O"));

            // Both providers read the same seven characters: Hsn takes the first four and Tsn the
            // last three, while Tsn rejects the lowercase "ab1".
            Assert.Equal("0603", new HsnFormatProviderBase().Parse("0603ABC"));
            Assert.Equal("ABC", new TsnFormatProviderBase().Parse("0603ABC"));
            Assert.Null(new TsnFormatProviderBase().Parse("ab1"));
        }

        [Fact]
        public void Mileage_needs_the_unit_and_stays_below_the_maximum()
        {
            var provider = new MileageFormatProviderBase { MaxValue = 999999, AllowUnit = true, ThousandPointStyle = ".", CultureInfo = new CultureInfo(1031) };

            // The unit matches regardless of case and is stored as lowercase "km", and the
            // thousand point is dropped, giving 100000.
            Assert.Equal(new MileageInternalFormatBase(100000, "km"), provider.Parse("100.000 KM"));
            Assert.Null(provider.Parse("100.000"));
            // 1000000 exceeds MaxValue 999999, so Parse returns null even though the unit is
            // present.
            Assert.Null(provider.Parse("1.000.000 KM"));
            // Round trip: the rendered text must parse back to an equal value.
            Assert.Equal(new MileageInternalFormatBase(100000, "km"), provider.Parse(provider.ToString(new MileageInternalFormatBase(100000, "km"))));
        }

        [Fact]
        public void DatECode_splits_fifteen_digits_into_its_blocks()
        {
            var provider = new DatECodeFormatProviderBase();

            // The compact and the spaced form, in blocks of 2+3+3+3+4 = 15 digits, must give equal
            // values, while all zeros are rejected.
            var code = (valreza.CaptureThis.FormatProvider.DatECodeInternalFormatBase)provider.Parse("011230450670001");
            Assert.NotNull(code);
            Assert.Equal(code, provider.Parse("01 123 045 067 0001"));
            Assert.Null(provider.Parse("000000000000000"));
        }

        [Fact]
        public void CarManufacturer_accepts_only_the_allowed_names()
        {
            var provider = new CarManufacturerFormatProviderBase { AllowedValues = new List<string> { "AUDI", "BMW" } };

            // Matching ignores case and returns the allowed spelling, so "bmw" becomes "BMW".
            Assert.Equal("BMW", provider.Parse("bmw"));
            Assert.Null(provider.Parse("Opel"));
        }

        [Fact]
        public void LicensePlate_parses_district_and_identification()
        {
            var provider = new LicensePlateNoFormatProviderBase { Lcid = 1031, CultureInfo = new CultureInfo(1031) };

            var plate = provider.Parse("ME-CS 218");
            Assert.NotNull(plate);
            Assert.Equal(plate, provider.Parse("ME-CS 218"));
            Assert.Null(provider.Parse("1234567890"));
        }

        [Fact]
        public void LicensePlate_tells_agency_plates_from_ordinary_ones()
        {
            var provider = new LicensePlateNoFormatProviderBase { Lcid = 1031, CultureInfo = new CultureInfo(1031) };

            Assert.NotNull(provider.Parse("BWL-4 123"));
            Assert.NotNull(provider.Parse("B-AB 123"));
            // A digit right after the hyphen is accepted after BWL but not after BN, so that form
            // depends on the district.
            Assert.Null(provider.Parse("BN-4 123"));
        }

        [Fact]
        public void CompareTo_matches_providers_of_one_type_and_setting()
        {
            // The cast selects the CompareTo overload taking IFormatProviderBase. Providers
            // differing only in DecimalDigits, or in type, compare false.
            Assert.True(GermanAmount().CompareTo((valreza.CaptureThis.FormatProvider.IFormatProviderBase)GermanAmount()));
            Assert.False(GermanAmount().CompareTo((valreza.CaptureThis.FormatProvider.IFormatProviderBase)GermanAmount(3)));
            Assert.False(GermanAmount().CompareTo(new DateTimeFormatProviderBase()));

            var date = new DateTimeFormatProviderBase { Lcid = 1031, CultureInfo = new CultureInfo(1031), FormatString = "dd.MM.yyyy" };
            var sameDate = new DateTimeFormatProviderBase { Lcid = 1031, CultureInfo = new CultureInfo(1031), FormatString = "dd.MM.yyyy" };
            // Differs from date only in FormatString, which is enough for CompareTo to return
            // false.
            var otherDate = new DateTimeFormatProviderBase { Lcid = 1031, CultureInfo = new CultureInfo(1031), FormatString = "dd.MM.yy" };
            Assert.True(date.CompareTo((valreza.CaptureThis.FormatProvider.IFormatProviderBase)sameDate));
            Assert.False(date.CompareTo((valreza.CaptureThis.FormatProvider.IFormatProviderBase)otherDate));
        }
    }
}
