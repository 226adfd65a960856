/*
 * Base for line-item validators: it carries the Structures list of column configurations and a
 * Validate(table) that does nothing until a subclass overrides it, as ColumnAmountValidator and
 * RegexValidator do.
 */
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using System;
using System.Collections.Generic;

namespace valreza.Recognition.LineItems
{
	[Serializable]
	public abstract class LineItemValidatorBase : RecognitionObjectBase, ILineItemValidator
	{
		private List<LineItemStructureConfiguration> structures;

		public List<LineItemStructureConfiguration> Structures
		{
			get
			{
				return this.structures;
			}
			set
			{
				this.structures = value;
			}
		}

		protected LineItemValidatorBase()
		{
		}

		public virtual void Validate(valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable table)
		{
		}
	}
}
