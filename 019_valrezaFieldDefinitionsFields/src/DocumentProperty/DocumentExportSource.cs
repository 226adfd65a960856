/*
 * Declares the fixed metadata of the DocumentExportSource field: a global, head-data document
 * property with Configurable, Trainable, Completable and CanBeMandatory false and empty business
 * rule, table line type and doctype lists.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Constants;

namespace valreza.FieldDefinitions.Fields.DocumentProperty
{
	public class DocumentExportSource : FieldDefinition
	{
		public override MainCategory MainCategory => MainCategory.DocumentProperty;
		public override string FieldCategory => CaptureThisConstant.DocumentProperties;
		public override string TaskCategory => CaptureThisConstant.Global;
		public override string InternalName => "DocumentExportSource";
		/// <summary>
		/// Not configurable, unlike DataSourceToExport, whose other settings match this class.
		/// </summary>
		public override bool Configurable => false;
		public override bool Trainable => false;
		public override bool Completable => false;
		public override bool CanBeMandatory => false;
		public override int Order => int.MaxValue;
		public override bool IsHeadDataField => true;
		public override bool IsClassificationField => false;

		public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
		public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

		public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

		/// <summary>
		/// Empty doctype list, newly built on every read.
		/// </summary>
		public override IList<string> Doctypes => new List<string>();
	}
}
