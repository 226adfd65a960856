using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace Drasanor.Tests
{
    public class NornetixIndexMergeTests
    {
        [Fact]
        public void BatchInputGivesEachDocumentOnlyItsOwnProperties()
        {
            var import = DrasanorTests.NewFolder();
            var batch = DrasanorTests.NewFolder();
            File.WriteAllBytes(Path.Combine(import, "scan1.pdf"), new byte[] { 1 });
            File.WriteAllBytes(Path.Combine(import, "scan2.pdf"), new byte[] { 2 });
            File.WriteAllText(Path.Combine(import, "export.xml"),
                "<export><document><property name=\"Barcode\" value=\"B-1\"/><primarycontent><file contentfile=\"scan1.pdf\"/></primarycontent></document>" +
                "<document><property name=\"Barcode\" value=\"B-2\"/><primarycontent><file contentfile=\"scan2.pdf\"/></primarycontent></document></export>");
            var profile = new Profile();
            profile.SetCustomSettingValue("DrasanorImportPath", import);
            profile.SetCustomSettingValue("DrasanorBackupPath", "");

            DrasanorTests.Create<IPreInputBatchProcessing>("PreInputBatchProcessing").Process(batch, profile);

            Assert.Equal(new[] { "B-1" }, XElement.Load(Path.Combine(batch, "scan1.xml")).Descendants("property").Select(p => p.Attribute("value").Value));
            Assert.Equal(new[] { "B-2" }, XElement.Load(Path.Combine(batch, "scan2.xml")).Descendants("property").Select(p => p.Attribute("value").Value));
        }
    }
}
