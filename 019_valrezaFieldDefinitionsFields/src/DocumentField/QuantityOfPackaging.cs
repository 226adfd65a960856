/*
 * Defines the packaging-quantity position field with empty rule, line-type and doc-type lists. It
 * is trainable only, being neither configurable, completable nor allowed to be mandatory. The
 * members are constants with no shared state.
 */
using valreza.Translation;
using System;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField {
    public class QuantityOfPackaging : FieldDefinition {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "QuantityOfPackaging";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Int32.MaxValue matches PackageUnit, so an ascending sort puts both after every lower
        /// Order. Their order relative to each other depends on the sort.
        /// </summary>
        public override int Order => Int32.MaxValue;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        /// <summary>
        /// The empty doc-type list differs from PackageUnit only in syntax, not in content.
        /// </summary>
        public override IList<string> Doctypes => new List<string> { };
    }
}
