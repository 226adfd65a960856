/*
 * Supplies fixed metadata for the OriginalImportDirectoryName DocumentProperty field. All four
 * capability flags are false, and its rule, table line and document type lists are all empty. It
 * matches OriginalImportDirectoryPath except for InternalName.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentProperty
{
    public class OriginalImportDirectoryName : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentProperty;
        public override string FieldCategory => "Dokumenteneigenschaften";
        public override string TaskCategory => "Global";
        public override string InternalName => "OriginalImportDirectoryName";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order is int.MaxValue, tied with the other DocumentProperty definitions, so it sorts
        /// after every smaller Order.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };
        /// <summary>
        /// Returns an empty list, unlike FileName and ImportBatchNumber.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { };
    }
}
