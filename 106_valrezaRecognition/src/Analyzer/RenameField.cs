/*
 * Analyzer step that renames a recognized field on the current page. Analyze passes the configured
 * Fieldname and NewFieldName to RenameResult for this page and always reports success.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;

namespace valreza.Recognition.Analyzer
{
	public class RenameField : AnalyzerBase
	{
		#region Fields (2)

		private string fieldName ;
		private string newFieldName;

		#endregion Fields


		#region Properties (2)

		// Public Properties (2) 

		[SerializeToScript]
		[ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.FieldnameConfiguration), "", "", "Please select the field name:", 0)]
		public string Fieldname
		{
			get { return fieldName; }
			set {
				fieldName = value; 
			}
		}
		
		/// <summary>
		/// Both names are set from the script through SerializeToScript properties and reach
		/// RenameResult without any null or empty check.
		/// </summary>
		[SerializeToScript]
		[ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.FieldnameConfiguration), "", "", "Please select the new field name:", 1)]
		public string NewFieldName
		{
			get { return newFieldName; }
			set {
				newFieldName = value; 
			}
		}
		#endregion Properties


		#region Methods (2)

		// Public Methods (2) 

		public override bool Analyze()
		{
			_results.RenameResult(fieldName, newFieldName, Page);
			return true;
		}

		public override string ToString()
		{
			return "Rename field";
		}


		#endregion Methods


		
	}
}
