/*
 * Checks the game's own BigInteger: arithmetic and comparisons with a plain int on either side
 * (ints convert to it implicitly, as the assignments show), the shortened text from CustomString,
 * and the two float divisions.
 */
using Xunit;

namespace LorleVan.Tests
{
    public class BigIntegerTests
    {
        [Fact]
        public void ArithmeticTakesIntOnEitherSide()
        {
            BigInteger a = 1500;
            Assert.Equal(new BigInteger(1505), a + 5);
            Assert.Equal(new BigInteger(500), 2000 - a);
            Assert.Equal(new BigInteger(3000), 2 * a);
            // Division keeps the whole part only: 1500 / 7 = 214.28… gives 214.
            Assert.Equal(new BigInteger(214), a / 7);
            Assert.Equal(new BigInteger(1), 3001 % a);
            // -7 / 2 gives -3, so division rounds toward zero rather than down to -4.
            Assert.Equal(new BigInteger(-3), new BigInteger(-7) / 2);
            var big = new BigInteger("123456789012345678901234567890");
            // The 30-digit value squared has about 60 digits; dividing it back must return the
            // original digits unchanged.
            Assert.Equal("123456789012345678901234567890", (big * big / big).ToString());
        }

        [Fact]
        public void ComparesWithIntOnEitherSide()
        {
            BigInteger a = 1500;
            Assert.True(a > 1000 && 2000 > a && a >= 1500 && 1500 <= a && a < 1501 && 1499 < a);
            Assert.True(a == 1500 && 1 != a && default(BigInteger) == 0);
        }

        /// <summary>
        /// Below 1000 the digits show as they are. From 1000 on, the value is cut (not rounded) to
        /// one decimal and a trailing .0 is dropped: 1599 gives 1.5K, 999999 gives 999.9K, and 1000
        /// gives 1K. After T, each further thousand takes two letters, aa and then ab.
        /// </summary>
        [Theory]
        [InlineData("999", "999")]
        [InlineData("1000", "1K")]
        [InlineData("1599", "1.5K")]
        [InlineData("999999", "999.9K")]
        [InlineData("2300000", "2.3M")]
        [InlineData("1000000000", "1B")]
        [InlineData("1000000000000", "1T")]
        [InlineData("1000000000000000", "1aa")]
        [InlineData("1000000000000000000", "1ab")]
        [InlineData("-1500", "-1.5K")]
        public void CustomStringShortensFromOneThousand(string value, string expected)
        {
            Assert.Equal(expected, new BigInteger(value).CustomString());
        }

        [Fact]
        public void DivideFloatLessOneStaysBelowOne()
        {
            // DivideFloatLessOne caps its result at 0.99, so 10 / 10 and 999999999 / 1000000000
            // both give 0.99 rather than 1. DivideFloat has no such cap: 120 / 50 = 2.4.
            Assert.Equal(0.5f, new BigInteger(5).DivideFloatLessOne(10));
            Assert.Equal(0.99f, new BigInteger(10).DivideFloatLessOne(10));
            Assert.Equal(0.99f, new BigInteger(999999999).DivideFloatLessOne(1000000000));
            Assert.Equal(2.4f, new BigInteger(120).DivideFloat(50));
        }
    }
}
