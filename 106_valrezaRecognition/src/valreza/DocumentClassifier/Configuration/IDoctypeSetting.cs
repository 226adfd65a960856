namespace valreza.DocumentClassifier.Configuration
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using valreza.AF.Common.PageOcr;
	using valreza.CaptureThis.Common.Classification;

	/// <summary>
	/// Per-doctype rule applied to single pages. Process returns whether the page matched.
	/// </summary>
	public interface IDoctypeSetting : ICloneable 
	{
		bool Process(SinglePageResultReader singlePage);
		/// <summary>
		/// Whether a match marks the result valid.
		/// </summary>
		bool SetToValid
		{
			get; set;
		}
		IClassificationDocType Doctype
		{
			get; set;
		}
		Guid Identifier
		{
			get; set;
		}
		/// <summary>
		/// Doctypes this setting supports.
		/// </summary>
		List<DoctypeWrapper> AttachedToDoctypes
		{
			get; set;
		}
		/// <summary>
		/// Doctypes this setting argues against.
		/// </summary>
		List<DoctypeWrapper> AttachedToBadDoctypes
		{
			get; set;
		}
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name
		{
			get; set;
		}
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="DoctypeSettings"/> is initialized.
		/// </summary>
		/// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
		bool Initialized
		{
			get; set;
		}
		/// <summary>
		/// Gets or sets the region.
		/// </summary>
		/// <value>The region.</value>
		Rectangle Region
		{
			// Page area the setting examines.
			get; set;
		}
	}
}
