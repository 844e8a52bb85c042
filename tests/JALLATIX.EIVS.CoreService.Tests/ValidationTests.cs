/*
 * Tests the validation attributes through IValidationRule.Validate: range, IP range, number and
 * regex rules. The cases cover CanBeNull deciding empty input, length bounds written as "min,max",
 * a byte limit and Chinese-character weighting. The last test runs each RegexUtils pattern on one
 * matching or non-matching sample.
 */
using System;
using JALLATIX.EIVS.CoreService.Utils;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    public class ValidationTests
    {
        public ValidationTests()
        {
            Logging.Take();
        }

        /// <summary>
        /// Keeps only the flag; the message is checked separately where it matters.
        /// </summary>
        static bool Valid(IValidationRule rule, object value)
        {
            bool valid;
            string message;
            rule.Validate(value, out valid, out message);
            return valid;
        }

        [Fact]
        public void RangeIsInclusiveAndNeedsANumber()
        {
            // Bounds are inclusive: "1" and 100 pass, while "0" and "100.5" fall outside. Text
            // that is not a number fails even when CanBeNull lets null and "" pass.
            var range = new RangeValidationAttribute(1, 100);
            Assert.True(Valid(range, "1"));
            Assert.True(Valid(range, 100));
            Assert.False(Valid(range, "0"));
            Assert.False(Valid(range, "100.5"));
            Assert.False(Valid(range, "abc"));
            Assert.False(Valid(range, null));
            Assert.False(Valid(range, ""));
            range.CanBeNull = true;
            Assert.True(Valid(range, null));
            Assert.True(Valid(range, ""));
            Assert.False(Valid(range, "abc"));

            bool valid;
            string message;
            range.Validate("0", out valid, out message);
            // A value out of range reports this message key.
            Assert.Equal("NUMBERIC_RANGE_SIZE", message);
        }

        [Fact]
        public void IPRangeComparesDottedAddresses()
        {
            var range = new IPRangeValidationAttribute("10.0.1.10", "10.0.2.20");
            Assert.True(Valid(range, "10.0.1.10"));
            Assert.True(Valid(range, "10.0.1.255"));
            Assert.True(Valid(range, "10.0.2.20"));
            Assert.False(Valid(range, "10.0.2.21"));
            Assert.False(Valid(range, "10.0.1.9"));
            Assert.False(Valid(range, "not an address"));
            Assert.False(Valid(range, "::1"));
            Assert.False(Valid(range, null));
            // The third argument lets the empty string pass.
            Assert.True(Valid(new IPRangeValidationAttribute("10.0.1.10", "10.0.2.20", true), ""));
        }

        [Fact]
        public void NumberNeedsADouble()
        {
            var number = new NumberValidationAttribute();
            Assert.True(Valid(number, "3.5"));
            Assert.True(Valid(number, 7));
            Assert.False(Valid(number, "x"));
            Assert.False(Valid(number, null));
        }

        [Fact]
        public void RegexpAppliesPatternLengthsAndBytes()
        {
            // "2,5" bounds the length: "ab_1" has 4 characters and passes, "a" and "abcdef" fall
            // outside, and "ab!" fails the pattern.
            var name = new RegexpValidationAttribute(RegexUtils.VALIDATE_DIGIT_LETTER, "DESC", "2,5");
            Assert.True(Valid(name, "ab_1"));
            Assert.False(Valid(name, "a"));
            Assert.False(Valid(name, "abcdef"));
            Assert.False(Valid(name, "ab!"));
            Assert.False(Valid(name, null));

            var optional = new RegexpValidationAttribute(RegexUtils.VALIDATE_DIGIT_LETTER, "DESC", "0,5");
            // A lower bound of 0 sets CanBeNull, so "" passes.
            Assert.True(optional.CanBeNull);
            Assert.True(Valid(optional, ""));
            Assert.False(Valid(optional, "abcdef"));

            // The limit 3 counts bytes: "中" fits within it while "中a" does not, and the empty
            // string also fails.
            var bytes = new RegexpValidationAttribute("^.*$", "DESC", "", false, 3);
            Assert.True(Valid(bytes, "中"));
            Assert.False(Valid(bytes, "中a"));
            Assert.False(Valid(bytes, ""));

            var chinese = new RegexpValidationAttribute(RegexUtils.VALIDATE_COMMON_NAME, "DESC", "2,3");
            Assert.True(Valid(chinese, "中文"));
            // With StatisticChineseChar set, each Chinese character counts as two. "中文" becomes 4,
            // over the limit of 3, while "中a" counts 3.
            chinese.StatisticChineseChar = true;
            Assert.False(Valid(chinese, "中文"));
            Assert.True(Valid(chinese, "中a"));
        }

        [Fact]
        public void RegexUtilsPatternsMatchWhatTheyName()
        {
            var cases = new[]
            {
                Tuple.Create(RegexUtils.MATCH_CHINESE_CHARACTER_STRING, "中", true),
                Tuple.Create(RegexUtils.MATCH_CHINESE_CHARACTER_STRING, "a", false),
                Tuple.Create(RegexUtils.MATCH_EMAIL_ADDRESS, "ann.lee@mail.example.com", true),
                Tuple.Create(RegexUtils.MATCH_IP_ADDRESS, "192.168.1.20", true),
                Tuple.Create(RegexUtils.MATCH_UINIT_EXCEPT_ZERO, "42", true),
                Tuple.Create(RegexUtils.MATCH_UINIT_EXCEPT_ZERO, "4d", false),
                Tuple.Create(RegexUtils.MATCH_INT, "-42", true),
                Tuple.Create(RegexUtils.MATCH_INT, "0", true),
                Tuple.Create(RegexUtils.MATCH_UNINT, "a0", false),
                Tuple.Create(RegexUtils.MATCH_NEGATIVE_NO_INCLUDE_ZERO, "a0", false),
                Tuple.Create(RegexUtils.MATCH_POSITIVE_FLOAT_NO, "0.25", true),
                Tuple.Create(RegexUtils.MATCH_POSITIVE_FLOAT_NO, "a0x1", false),
                Tuple.Create(RegexUtils.MATCH_ENGLISH_NO_AND_UNDERLINE_STRING, "user_1", true),
                Tuple.Create(RegexUtils.MATCH_PASSWORD_LEGAL, "abc123", true),
                Tuple.Create(RegexUtils.VALIDATE_COMMON_USER_PASSWORD, "secret 1", true),
                Tuple.Create(RegexUtils.VALIDATE_WINDOWS_REGION_PASSWORD, "Secret1", true),
                Tuple.Create(RegexUtils.VALIDATE_RANGE_30_3600, "1600", true),
            };
            // Each case pairs a pattern with a sample and the expected outcome, and the failure
            // message names both.
            foreach (var c in cases)
                Assert.True(c.Item3 == Valid(new RegexpValidationAttribute(c.Item1, "DESC"), c.Item2), c.Item1 + " on " + c.Item2);
        }
    }
}
