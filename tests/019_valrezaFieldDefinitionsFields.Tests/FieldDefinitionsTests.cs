/*
 * Tests the field-definition catalogue. They find every FieldDefinition subclass by reflection,
 * create each one with its parameterless constructor and check that the string lookup
 * GetFieldDefinition returns a definition with the same internal name. Further tests spot-check
 * one field's categories and rule membership, the mapping from lookup-table names to BusinessRule
 * values, and round trips between table definitions and their line types.
 */
using System;
using System.Linq;
using valreza.FieldDefinitions;
using Xunit;

namespace valreza.FieldDefinitions.Tests
{
    public class FieldDefinitionsTests
    {
        [Fact]
        public void TheCatalogueHoldsEveryDefinitionOnceUnderItsInternalName()
        {
            var definitionTypes = typeof(FieldDefinition).Assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(FieldDefinition))).ToList();
            // Guards the loop below, which would pass without checking anything if the reflection
            // found no definitions.
            Assert.True(definitionTypes.Count > 500);
            foreach (var definitionType in definitionTypes)
            {
                var internalName = ((FieldDefinition)Activator.CreateInstance(definitionType)).InternalName;
                // Looking up the upper-cased name must return the same internal name, so the
                // lookup is expected to ignore case. The ?. turns a miss into a comparison with
                // null, which fails rather than throwing.
                Assert.Equal(internalName, internalName.ToUpperInvariant().GetFieldDefinition()?.InternalName);
            }
            // Only SupplierRefId stands twice (HelperField.SenderNumber and DocumentField.SenderNumber).
            var twice = definitionTypes.Select(type => ((FieldDefinition)Activator.CreateInstance(type)).InternalName)
                .GroupBy(name => name, StringComparer.OrdinalIgnoreCase).Where(group => group.Count() > 1).Select(group => group.Key);
            // Grouping ignores case, as the lookup does, so any further duplicate name fails here.
            Assert.Equal(new[] { "SupplierRefId" }, twice);
        }

        [Fact]
        public void AKnownFieldCarriesItsDefinitionAndIsFoundByItsRules()
        {
            var taxRateKey = "TaxRateKey1".GetFieldDefinition();
            Assert.Equal(MainCategory.RuleField, taxRateKey.MainCategory);
            Assert.Equal("Buchen", taxRateKey.TaskCategory);
            Assert.False(taxRateKey.IsLineItemField);
            Assert.Equal(new[] { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift" }, taxRateKey.Doctypes);
            // The Accounting rule lists this field for its then part and, by the next line, not
            // for its when part.
            Assert.Contains(taxRateKey, "Accounting".GetBusinessRule().GetFieldDefinitionsForThenRule());
            Assert.DoesNotContain(taxRateKey, BusinessRule.Accounting.GetFieldDefinitionsForWhenRule());
            Assert.Contains(taxRateKey, FieldDefinitionHelper.GetHeadDataFieldDefinitions());
            // An unknown name yields MainCategory.Invalid rather than an exception.
            Assert.Equal(MainCategory.Invalid, "NoSuchField".GetMainCategory());
            // Constants of the document properties resolve to the doctype names the other definitions write out.
            Assert.Equal("Dokumenteneigenschaften", "Barcode".GetFieldDefinition().FieldCategory);
            Assert.Contains("AdditionalCharge1".GetFieldDefinition(), TableLineType.InvoiceData.GetFieldDefinitionsForTableLineType());
        }

        [Fact]
        public void BusinessRulesMapFromLookupTableNames()
        {
            Assert.Equal(BusinessRule.Distribution, "ApprovalWorkflow".GetBusinessRule());
            Assert.Equal(BusinessRule.DocumentCategorization, "Doctype".GetBusinessRule());
            // Rule names are matched with their exact case, unlike field names: "accounting" gives
            // None, and null gives None without throwing.
            Assert.Equal(BusinessRule.None, "accounting".GetBusinessRule());
            Assert.Equal(BusinessRule.None, ((string)null).GetBusinessRule());
        }

        [Fact]
        public void TheNineTablesMapTheirLineTypesBackAndForth()
        {
            var tables = TableDefinitionHelper.GetAllTableDefinitions();
            Assert.Equal(9, tables.Select(table => table.InternalName).Distinct().Count());
            foreach (var table in tables)
            {
                // The lookup by internal name must return the same table type, not necessarily the
                // same instance.
                Assert.Same(table.GetType(), table.InternalName.GetTableDefinition().GetType());
                // Each line type is turned into its internal name and back within its own table.
                foreach (var tableLineType in table.TableLineTypes)
                    Assert.Equal(tableLineType, tableLineType.GetLineItemTypeInternalName().GetTableLineType(table.InternalName));
            }
        }
    }
}
