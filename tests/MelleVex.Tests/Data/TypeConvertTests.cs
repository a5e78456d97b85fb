/*
 * Checks that TypeConvert turns each supported value into attribute text and parses that text back
 * into an equal value of the same type. Each row of Values pairs a value with the exact text
 * expected for it. The second test covers the leniencies and failures of parsing.
 */
using System;
using MelleVex.Data;
using SlimDX;
using Xunit;

namespace MelleVex.Tests.Data
{
    public class TypeConvertTests
    {
        /// <summary>
        /// Each row is value then text. DateTime uses the round-trip form with seven fraction
        /// digits and a Z for UTC, TimeSpan the hh:mm:ss.fffffff form, and Vector3 comma-separated
        /// parts with no spaces.
        /// </summary>
        public static readonly object[][] Values =
        {
            new object[] { "text", "text" },
            new object[] { true, "True" },
            new object[] { 42, "42" },
            new object[] { 0.1f, "0.1" },
            new object[] { 2.5d, "2.5" },
            new object[] { new DateTime(2009, 3, 4, 5, 6, 7, DateTimeKind.Utc), "2009-03-04T05:06:07.0000000Z" },
            new object[] { TimeSpan.FromMilliseconds(1500), "00:00:01.5000000" },
            new object[] { BoundingType.Sphere, "Sphere" },
            new object[] { new Vector3(1f, -2.5f, 3f), "1,-2.5,3" },
            new object[] { new RGB("#ff8000"), "#ff8000" },
        };

        [Theory]
        [MemberData(nameof(Values))]
        public void ValuesRoundTripThroughAttributeText(object value, string text)
        {
            Assert.Equal(text, TypeConvert.Parse(value));
            // value.GetType() picks the target type, so the parsed object must equal the original
            // in both value and type; a boxed int 42 would not equal a long.
            Assert.Equal(value, TypeConvert.Parse(text, value.GetType()));
        }

        [Fact]
        public void ReadingIsCaseInsensitiveForEnumsAndTrimsVectorParts()
        {
            Assert.Equal(BoundingType.ConvexHull, TypeConvert.Parse("convexhull", typeof(BoundingType)));
            // Spaces after the commas are trimmed before each part is parsed; a text with two
            // parts instead of three fails with FormatException.
            Assert.Equal(new Vector3(1f, 2f, 3f), TypeConvert.Parse("1, 2, 3", typeof(Vector3)));
            Assert.Throws<FormatException>(() => TypeConvert.Parse("1,2", typeof(Vector3)));
        }
    }
}
