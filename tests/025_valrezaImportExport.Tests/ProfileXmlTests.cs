/*
 * Round-trip tests for the XML import and export of lookup tables, special-format field types,
 * fields with value lists and profiles. Each test builds one domain object in memory and adds it
 * to the matching exporter. It saves the exporter's root element to a temp file with a unique
 * name, then reads that file back with the matching importer. Finally it checks that the chosen
 * properties came back unchanged. The tests share no state, so they can run in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.ImportExport.DocumentContainerExport;
using valreza.ImportExport.DocumentContainerExport.XMLExport;
using valreza.ImportExport.DocumentContainerExport.XMLImport;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

namespace valreza.ImportExport.Tests
{
    public class ProfileXmlTests
    {
        [Fact]
        public void LookupTablesSurviveTheXmlExportAndImport()
        {
            // Prio is a fractional decimal (1.5m), so the check at the end needs the value to come
            // back unrounded, not just its integer part.
            var lookup = new LookupTable { Id = 7, Name = "Kostenstelle nach Absender", InternalName = "CostCentreBySender", Prio = 1.5m, UseForAutoTraining = true };
            lookup.Fields.Add(new FieldForLookup { Id = 11, Name = "Absender" });
            // The virtual field goes into VirtualFields, not Fields, so the last assertion checks
            // that the IsVirtual flag survives in that second collection.
            lookup.VirtualFields.Add(new FieldForLookup { Id = 12, Name = "Kostenstelle", IsVirtual = true });
            var export = new XmlLookupExport();
            export.AddLookup(lookup);
            // The "N" format gives 32 hex digits without hyphens, so every run writes to a fresh
            // file and never reads one left by an earlier test.
            var file = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N") + ".xml");
            export.GetRootElement().Save(file);

            // Assert.Single fails if the importer yields no lookup or more than one, and otherwise
            // returns that one element for the checks below.
            var imported = Assert.Single(new XmlLookupImport().ExtractLookup(file));

            Assert.Equal("CostCentreBySender", imported.InternalName);
            Assert.Equal(1.5m, imported.Prio);
            Assert.True(imported.UseForAutoTraining);
            Assert.Equal("Absender", imported.Fields.Single().Name);
            Assert.True(imported.VirtualFields.Single().IsVirtual);
        }
        [Fact]
        public void SpecialFormatsOfAFieldTypeSurviveTheXmlExportAndImport()
        {
            // The time has no fractional seconds, so the exact DateTime equality at the end holds
            // as long as date and time come back to the second.
            var changed = new DateTime(2024, 5, 17, 8, 30, 0);
            var fieldType = new SpecialFormatFieldType { Name = "IBAN", InternalName = "Iban",
                Category = new FieldTypeCategory { DisplayName = "Sonderformat", Category = FieldTypeCategory.FieldTypeCategoryEnum.SpecialFormat } };
            fieldType.AssignedSpecialFormats.Add(new SpecialFormat { Name = "IBAN DE", InternalName = "IbanDe", Revision = 3, LastChangeOn = changed, RegexList = new RegexList { Name = "IBAN" } });
            var export = new XmlFieldtypeExport();
            export.AddFieldtype(fieldType);
            var file = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N") + ".xml");
            export.GetRootElement().Save(file);

            // The importer hands back field types as their base type, so the cast to
            // SpecialFormatFieldType throws and fails the test if another subtype is rebuilt.
            var format = Assert.Single(((SpecialFormatFieldType)Assert.Single(new XmlFieldtypeImport().ExtractFieldtype(file))).AssignedSpecialFormats);

            Assert.Equal("IbanDe", format.InternalName);
            Assert.Equal(3, format.Revision);
            Assert.Equal(changed, format.LastChangeOn);
        }
        [Fact]
        public void ValueListsOfAFieldSurviveTheXmlExportAndImport()
        {
            // The value type is set to ValueList to match the value list attached below.
            var field = new Field { Name = "Kostenstelle", InternalName = "CostCentre", ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList) };
            field.ValueLists = new List<IValueList> { new ValueList { Id = 5, InternalName = "CostCentres", Name = "Kostenstellen",
                ValueListDescription = new valreza.Learning.Domain.ValueObjects.ValueLists.ValueListDescription() } };
            var export = new XmlFieldExport();
            export.AddField(field);
            var file = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N") + ".xml");
            export.GetRootElement().Save(file);

            var imported = Assert.Single(new XmlFieldImport().ExtractFields(file));

            Assert.Equal("CostCentres", Assert.Single(imported.ValueLists).InternalName);
        }
        [Fact]
        public void ProfilesSurviveTheXmlExportAndImport()
        {
            var profile = new valreza.Learning.Domain.Entities.Profiles.Profile { Id = 4, Name = "Eingangsrechnungen", DisplayName = "Eingangsrechnungen (Mandant 100)" };
            profile.DarkProcessingData = new valreza.CaptureThis.Common.Profiles.DarkProcessingData();
            var export = new valreza.ImportExport.DocumentContainerExport.XmlProfileExport();
            export.AddProfile(profile);
            var file = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N") + ".xml");
            export.GetRootElement().Save(file);

            var imported = Assert.Single(new XmlProfilImport().ExtractProfiles(file));

            Assert.Equal("Eingangsrechnungen", imported.Name);
            Assert.Equal("Eingangsrechnungen (Mandant 100)", imported.DisplayName);
        }
    }
}
