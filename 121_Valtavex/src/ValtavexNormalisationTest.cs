/*
 * NUnit cases for ValtavexNormalisation.Normalize. Each case gives the raw input, the expected
 * result and an optional date string.
 */
using NUnit.Framework;
using System;

namespace Valtavex
{
    [TestFixture]
    public class ValtavexNormalisationTest
    {
        /// <summary>
        /// The last two inputs (10 and 4 characters) match no rule and must come back unchanged.
        /// </summary>
        [Test]
        [TestCase("2015-2334567", "2015-2334567", "")]
        [TestCase("2017-23345678", "2017-23345678", "")]
        [TestCase("1236542015-2334567", "2015-2334567", "")]
        [TestCase("20152334567", "2015-2334567", "")]
        [TestCase("2334567", "2015-2334567", "2015-01-01")]
        [TestCase("2334567", "2014-2334567", "2014-01-01")]
        [TestCase("23345678", "2017-23345678", "2017-01-01")]
        [TestCase("201723701234", "2017-23701234", "2017-03-10")]
        [TestCase("201723700747", "2017-23700747", "2017-01-31")]
        [TestCase("2016-2366465", "2016-2366465", "2016-09-16")]
        [TestCase("2017-23700223", "2017-23700223", "2017-01-10")]
        [TestCase("2019107119", "2019107119", "2019-08-20")]
        [TestCase("1234", "1234", "2019-08-20")]        
        public void TestSampleFiles(string belegnummerDokument, string belegnummerNorm, string dateTime = null)
        {            
            ValtavexNormalisation norm = new ValtavexNormalisation();
            // An empty date string becomes DateTime.MinValue, which Normalize treats as no date
            // and replaces with the current year. Every case with an empty date hits a rule that
            // keeps or rebuilds the year from the input, so none of them depend on the clock.
            string actual = norm.Normalize(belegnummerDokument, string.IsNullOrWhiteSpace(dateTime) ? DateTime.MinValue : DateTime.Parse(dateTime));
            Assert.AreEqual(belegnummerNorm, actual);
        }
    }
}
