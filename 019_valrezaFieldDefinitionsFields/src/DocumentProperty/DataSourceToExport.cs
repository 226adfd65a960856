/*
 * Declares the fixed metadata of the DataSourceToExport field, a global, head-data document
 * property with empty business rule, table line type and doctype lists.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.DocumentProperty
{
	public class DataSourceToExport : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.DocumentProperty;
		public override string FieldCategory => CaptureThisConstant.DocumentProperties;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "DataSourceToExport";
		/// <summary>
		/// Configurable is true here, while Trainable, Completable and CanBeMandatory stay false.
		/// DocumentFormat is the only other field in these files with Configurable set to true.
		/// </summary>
		public override bool Configurable => true;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		public override IList<string> Doctypes => new List<string>();
	}
}
