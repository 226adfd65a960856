/*
 * An attribute that holds one category string; it may be applied several times to any kind of
 * target and is inherited.
 */
namespace valreza.CaptureThis.Common.Tools
{
	using System;
	using System.Runtime.InteropServices;

	[Serializable, AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = true), ComVisible(true)]
	public class ProductManagementCategoryAttribute : Attribute
	{
		public string Category { get; set; }

		public ProductManagementCategoryAttribute(string productManagementCategory)
		{
			Category = productManagementCategory;
		}
	}
}
