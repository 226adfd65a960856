/*
 * NUnit tests that run the converter over sample and local directories. Neither test asserts a
 * result, so each passes unless an exception escapes Run, which logs the exceptions raised inside
 * its try.
 */
using System.IO;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using valreza.Nornetix.Export;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.ValueMapping;
using NUnit.Framework;

namespace PrinoZo
{
    [TestFixture]
    public class NetixToNScaleConverterTest
    {
        [Test]
        [TestCase(@"Testdata", "dms")]
        public void TestSampleFiles(string sourceDirectory, string sourceExtension)
        {
            NetixToNScaleConverter converter = new NetixToNScaleConverter();

            // A null profile is passed, and Run returns at once if Testdata does not exist
            // relative to the working directory.
            converter.Run(null, sourceDirectory, sourceExtension);

        }


        [Test]
        public void TestNetixDirectory()
        {
            string sourceDirectory = @"C:\VALREZA\EXPORT\Intelligix\ExportToNscale";
            // If this fixed local directory is missing, the test is marked ignored instead of
            // failed.
            if (Directory.Exists(sourceDirectory))
            {
                NetixToNScaleConverter.ResetOldErrorFiles(null, sourceDirectory, true);

                NetixToNScaleConverter converter = new NetixToNScaleConverter();

                converter.Run(null, sourceDirectory, "dms");
            }
            else
            {
                Assert.Ignore("Testpfad existiert nicht!");
            }
        }
    }
}
