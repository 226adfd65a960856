using System.Collections.Generic;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Core.Services.Log;
using valreza.Learning.Domain.Entities.CI;
using Moq;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class PluginAndCiTests
    {
        public PluginAndCiTests()
        {
            // Bound as 028's ServiceModule binds them; plug-ins and CI conditions take the log service from the kernel.
            Kernel.Instance.Rebind<IProfileService>().To<ProfileService>();
            Kernel.Instance.Rebind<ILogService>().To<LogService>();
        }

        [Fact]
        public void AssemblyServiceCreatesAPluginByItsTypeName()
        {
            var service = new AssemblyService();

            var plugin = service.GetInterfaceObject<IPreExportFileProcessing>(typeof(valreza.Fibunet.XmlExport).AssemblyQualifiedName);
            Assert.IsType<valreza.Fibunet.XmlExport>(plugin);
            Assert.Throws<System.TypeLoadException>(() => service.GetInterfaceObject<IPreExportFileProcessing>("valreza.Fibunet.Missing, valreza.Fibunet"));
        }

        [Fact]
        public void ClassBuilderWritesTheCiRuleMethodFromTheParsedFormula()
        {
            // The generated CiRuleProcessor itself compiles only beside 028 (valreza.Learning.dll and its
            // valreza.Learning.CI/MainManagement namespaces), which is not in the build.
            // The rule types read the active profiles' field names, which are in SQL Server; no profile here.
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetAllActiveProfiles()).Returns(new List<Profile>());
            Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            Kernel.Instance.Rebind<ICustomSettingService>().ToConstant(new Mock<ICustomSettingService>().Object);

            var classes = new List<System.Type>();
            var method = new ClassBuilder(null, false).CreateMethod(new CiRule { Id = 7, Formula = "GLÄTTEN2(\"a b\")" }, classes);
            Assert.Contains("public void ProcessCi7(RecognitionDocument document, CiRule ciRule)", method);
            Assert.Contains("removeblanks.GLÄTTEN2(\"a b\");", method);
            Assert.Equal("RemoveBlanks", Assert.Single(classes).Name);
        }

        // Two field types of one recognition type, each with its own attached format; the formats are in SQL Server.
        [Fact]
        public void FieldTypesWithOtherAttachedFormatsDiffer()
        {
            var german = new Mock<valreza.Learning.Domain.ValueObjects.CI.IFormatProvider>();
            german.Setup(p => p.CompareTo(german.Object)).Returns(true);
            var english = new Mock<valreza.Learning.Domain.ValueObjects.CI.IFormatProvider>();
            english.Setup(p => p.CompareTo(english.Object)).Returns(true);
            var formats = new Mock<IFormatService>();
            var all = new List<Format> { new Format { FormatProvider = german.Object }, new Format { FormatProvider = english.Object } };
            formats.Setup(f => f.GetFormats()).Returns(all);
            formats.Setup(f => f.GetAttachedFormats(It.IsAny<valreza.Learning.Domain.ValueObjects.CI.CiDbContentContainer>(), It.IsAny<bool>(), It.IsAny<bool>()))
                .Returns((valreza.Learning.Domain.ValueObjects.CI.CiDbContentContainer container, bool exact, bool init) => new List<FormatAttached> { new FormatAttached(all[container.FieldTypeId - 1]) });
            Kernel.Instance.Rebind<IFormatService>().ToConstant(formats.Object);

            Assert.True(new valreza.Learning.Core.Services.CI.FormatDiffCheck().IsDifferentFormatType(new FormatFieldType { Id = 1 }, new FormatFieldType { Id = 2 }));
            Assert.False(new valreza.Learning.Core.Services.CI.FormatDiffCheck().IsDifferentFormatType(new FormatFieldType { Id = 1 }, new FormatFieldType { Id = 1 }));
        }

        [Fact]
        public void AFormulaEndingWithAnOperatorIsRefused()
        {
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetAllActiveProfiles()).Returns(new List<Profile>());
            Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            Kernel.Instance.Rebind<ICustomSettingService>().ToConstant(new Mock<ICustomSettingService>().Object);

            Assert.Throws<valreza.CaptureThis.Common.Exceptions.CiFormulaException>(() => new CiFormulaParser().ParseCompleteFormula("GLÄTTEN2(\"a b\")+"));
        }
    }
}
