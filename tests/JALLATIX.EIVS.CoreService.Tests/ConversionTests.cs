/*
 * Pins down Converter.ChangeType and the string time extensions. Strings are expected to parse
 * into each listed primitive, decimal and DateTime, while bool accepts 1, 0 and True, and bad
 * numbers throw FormatException. Other input is expected to round, fall back to defaults or null,
 * or map enum names and numbers. Input that is already of the target type passes through.
 */
using System;
using JALLATIX.EIVS.CoreService.Extensions;
using JALLATIX.EIVS.CoreService.Utils;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    public class ConversionTests
    {
        public enum Color { Red, Green }

        [Fact]
        public void ChangeTypeParsesStringsIntoEachListedType()
        {
            // Pairs of target type and sample text, read two at a time by the loop below.
            var samples = new object[]
            {
                typeof(char), "c", typeof(sbyte), "-1", typeof(byte), "1", typeof(short), "-2", typeof(ushort), "2",
                typeof(int), "-3", typeof(uint), "3", typeof(long), "-4", typeof(ulong), "4", typeof(float), "1",
                typeof(double), "2", typeof(decimal), "3", typeof(DateTime), "2020-01-02 03:04:05"
            };
            for (int i = 0; i < samples.Length; i += 2)
            {
                var type = (Type)samples[i];
                Assert.IsType(type, Converter.ChangeType(samples[i + 1], type));
            }
            Assert.Equal(-3, Converter.ChangeType("-3", typeof(int)));
            Assert.Equal(true, Converter.ChangeType("1", typeof(bool)));
            Assert.Equal(false, Converter.ChangeType("0", typeof(bool)));
            Assert.Equal(true, Converter.ChangeType("True", typeof(bool)));
            Assert.Throws<FormatException>(() => Converter.ChangeType("abc", typeof(int)));
        }

        [Fact]
        public void ChangeTypeFallsBackForOtherInput()
        {
            // 3.7 rounds to 4 rather than truncating, and 300 into byte is expected to give 0
            // instead of throwing.
            Assert.Equal(4, Converter.ChangeType(3.7, typeof(int)));
            Assert.Equal((byte)0, Converter.ChangeType(300, typeof(byte)));
            // Input that cannot become the target gives the default for DateTime but null for
            // Guid.
            Assert.Equal(DateTime.MinValue, Converter.ChangeType(new object(), typeof(DateTime)));
            Assert.Equal(Color.Green, Converter.ChangeType("Green", typeof(Color)));
            Assert.Equal(Color.Green, Converter.ChangeType(1, typeof(Color)));
            Assert.Throws<ArgumentException>(() => Converter.ChangeType("Blue", typeof(Color)));
            Assert.Equal("5", Converter.ChangeType(5, typeof(string)));
            Assert.Null(Converter.ChangeType(new object(), typeof(Guid)));
            Assert.Null(Converter.ChangeType(null, typeof(int)));
            var error = new ArgumentNullException();
            // An object already of the target type comes back as the same instance.
            Assert.Same(error, Converter.ChangeType(error, typeof(Exception)));
        }

        [Fact]
        public void StringTimesParse()
        {
            // The 17 digits read as yyyyMMddHHmmssfff in UTC, so 678 is the milliseconds.
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, 678, DateTimeKind.Utc).ToLocalTime(), "20200102030405678".UtcToLocalTime());
            var local = new DateTime(2020, 1, 2, 3, 4, 5);
            Assert.Equal(local.ToUniversalTime(), "2020-01-02 03:04:05".LocalTimeToUtcTime());
            Assert.Equal(local.ToUniversalTime().ToString("yyyyMMddHHmmssfff"), "2020-01-02 03:04:05".LocalTimeToUtcString());
            // The expected type is the base Exception, which Assert.Throws matches exactly.
            Assert.Throws<Exception>(() => "not a time".LocalTimeToUtcTime());
            Assert.Equal(local, "20200102030405".ToDateTime());

            DateTime start, end;
            "20200102T030405Z123-20200102T040506Z000".ToStartEndTime(out start, out end);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, 123), start);
            Assert.Equal(new DateTime(2020, 1, 2, 4, 5, 6), end);
            "20200102T030405Z123".ToStartEndTime(out start, out end);
            Assert.Equal(DateTime.MinValue, start);
            Assert.Equal(DateTime.MinValue, end);
        }
    }
}
