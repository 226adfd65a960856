using System.Collections.Generic;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories.KnowledgeLookup;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class KnowledgeLookupTests
    {
        [Fact]
        public void ACompanyIsKnownUnderItsSynonymInTheOrganisationListBeforeTheMasterData()
        {
            Modules.Register();
            var learningDatabase = new Mock<IDBConnectionFactory>();
            learningDatabase.Setup(f => f.Create()).Returns(new Mock<IDBConnection>().Object);
            Kernel.Instance.Rebind<IDBConnectionFactory>().ToConstant(learningDatabase.Object);
            // The organisation list of level 3: its synonym column is paired with the company column by their one field type.
            var list = new ValueList(8) { InternalName = "ReceiverOrganizationvalreZa3_ValueList", Columns = new List<ValueListColumn>(), ValueListDescription = new ValueListDescription() };
            foreach (var (name, index) in new[] { ("Key", 0), ("Company", 1), ("Zipcode", 2), ("CompanySynonyms", 3) })
                list.Columns.Add(new ValueListColumn { ColumnName = name, ColIndex = index });
            list.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Company", ValueListColumnType = ValueListColumnType.Text, FieldTypeIds = { 4 } });
            list.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Zipcode", ValueListColumnType = ValueListColumnType.Text, FieldTypeIds = { 6 } });
            list.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "CompanySynonyms", ValueListColumnType = ValueListColumnType.Synonyms, FieldTypeIds = { 4 } });
            var valueLists = new Mock<IValueListService>();
            valueLists.Setup(v => v.GetValueListByName("ReceiverOrganizationvalreZa3", It.IsAny<bool>())).Returns(list);
            Kernel.Instance.Rebind<IValueListService>().ToConstant(valueLists.Object);
            // The list rows and the master data are in SQL Server: the repository answers for them.
            var repository = new Mock<IKnowledgeLookupRepository>();
            repository.Setup(r => r.IsKnownOrganizationvalreZaValue("Müller Bau", 8, 3)).Returns(true);
            repository.Setup(r => r.IsKnownOrganizationvalreZaValue("80331", 8, 3)).Returns(true);
            repository.Setup(r => r.IsKnownCompany("Schmidt AG")).Returns(true);
            Kernel.Instance.Rebind<IKnowledgeLookupRepository>().ToConstant(repository.Object);
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetDefaultProfile()).Returns(new valreza.Learning.Domain.Entities.Profiles.Profile());
            Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            var lookup = Kernel.Instance.Get<IKnowledgeLookupService>();

            var company = lookup.IsKnownCompany("Müller Bau");
            Assert.True(company.Value);
            Assert.Equal(RecognitionSource.OrganizationvalreZa, company.RecognitionSource);
            var masterData = lookup.IsKnownCompany("Schmidt AG");
            Assert.True(masterData.Value);
            Assert.Equal(RecognitionSource.Virtual, masterData.RecognitionSource);
            Assert.False(lookup.IsKnownCompany("Meier KG").Value);
            // The zip code column has no synonym column of its type.
            Assert.False(lookup.IsKnownZipCode("80331").Value);
        }
    }
}
